/*
 * Settings screen that builds its XAML layout and answers item taps with a fixed alert.
 */
using System;

using Xamarin.Forms;

namespace BrameTix.Mobile
{
	public partial class SettingsPage : ContentPage
	{
        public SettingsPage()
        {
            InitializeComponent();
        }
	
		public void OnItemTapped(object sender, EventArgs e)
		{
			DisplayAlert("Item Tapped", "YEAH", "OK");
		}
	}
}
