/*
 * Opens menu entries in the home page: the selection handlers take the chosen IMenuItem, retitle
 * the home page, load the address Repository.GetSiteUrl builds from its Url, and set IsPresented
 * false on the root page.
 */
using BrameTix.Mobile.Models;
using BrameTix.Mobile.Repositories;
using BrameTix.Mobile.ViewModel.MainMenu;
using BrameTix.Mobile.Views.Base;
using System;
using Xamarin.Forms;

namespace BrameTix.Mobile
{
	public partial class MainMenuPage : BaseContentPage
    {
        private readonly INavigation _navigation;
        private readonly HomePage _homePage;
        private readonly RootPage _rootPage;
        public MainMenuPage(RootPage rootPage, INavigation navigation, HomePage homePage, UserContext userContext)
        {
            InitializeComponent();
            _navigation = navigation;
            _homePage = homePage;
            _rootPage = rootPage;

            // Menu entries come from the root page's HeaderMenu.
            BindingContext = new MainMenuViewModel(rootPage.HeaderMenu);
        }

        public void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Reads the selection from the menuCategories control, not the event args; a null or
            // non-IMenuItem selection changes nothing.
            var menuItem = menuCategories.SelectedItem as IMenuItem;

            if (menuItem != null)
            {
                _homePage.Title = menuItem.Name;
                _homePage.SetUrl(Repository.GetSiteUrl(menuItem.Url), true, true);
                _rootPage.IsPresented = false;
            }

            // Cleared even when nothing matched, so the same item can be selected again.
            menuCategories.SelectedItem = null;
        }

        private async void OnCloseButtonClicked(object sender, EventArgs args)
        {
            await Navigation.PopAsync();
        }

        private void OnGroupTapped(object sender, SelectedItemChangedEventArgs e)
        {
            // Unlike OnItemSelected, takes the item from the event args and leaves the selection
            // in place.
            var menuItem = e.SelectedItem as IMenuItem;
            if (menuItem != null)
            {
                _homePage.Title = menuItem.Name;
                _homePage.SetUrl(Repository.GetSiteUrl(menuItem.Url), true, true);
                _rootPage.IsPresented = false;
            }
        }
	}
}
