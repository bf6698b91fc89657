/*
 * Code-behind for a menu group header that turns a tap gesture into a Tapped event carrying its
 * bound data.
 */
using System;
using Xamarin.Forms;

namespace BrameTix.Mobile.Navigation.Templates
{
    public partial class MainMenuGroupHeaderTemplate : ContentView
    {
        public event EventHandler<SelectedItemChangedEventArgs> Tapped;
        
        public MainMenuGroupHeaderTemplate()
        {
            InitializeComponent();
        }
        
        private void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
        {
            // The event args carry the header's BindingContext as the selected item, so
            // subscribers learn which group was tapped.
            Tapped?.Invoke(sender, new SelectedItemChangedEventArgs(BindingContext));
        }
    }
}
