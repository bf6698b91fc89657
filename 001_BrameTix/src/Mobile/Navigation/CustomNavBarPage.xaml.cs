/*
 * Page that, once its XAML is loaded, hides the bar a NavigationPage would show above it.
 */
using BrameTix.Mobile.Views.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrameTix.Mobile.Navigation
{
	public partial class CustomNavBarPage : BaseContentPage
	{
		public CustomNavBarPage ()
		{
			InitializeComponent ();

			NavigationPage.SetHasNavigationBar(this, false);
		}
	}
}
