/*
 * Code-behind for a menu item view that only loads its XAML layout and adds no behavior.
 */
using Xamarin.Forms;

namespace BrameTix.Mobile.Navigation.Templates
{
    public partial class MainMenuItemTemplate : ContentView
    {
        public MainMenuItemTemplate()
        {
            InitializeComponent();
        }
    }
}
