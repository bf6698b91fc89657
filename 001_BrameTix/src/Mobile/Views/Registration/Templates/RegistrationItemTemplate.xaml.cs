/*
 * Code-behind for a Xamarin.Forms view whose layout is declared in XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrameTix.Mobile.Views.Registration.Templates
{
	public partial class RegistrationItemTemplate : ContentView
	{
		public RegistrationItemTemplate()
		{
			// Loads that XAML layout into this view.
			InitializeComponent();
		}
	}
}
