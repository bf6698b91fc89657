/*
 * A master-detail shell shows placeholder pages at construction, then on its first appearance
 * waits half a second and swaps in the real menu and home page on the main thread. The menu gets a
 * NavigationService wired to Launch, which replaces the detail page and closes the menu drawer.
 */
using System;
using System.Threading.Tasks;
using BrameTix.Interfaces.Models.UI;
using BrameTix.Mobile.Models;
using BrameTix.Mobile.Navigation;
using BrameTix.Mobile.Views.Base;
using Xamarin.Forms;
using Acr.UserDialogs;

namespace BrameTix.Mobile
{
	public partial class RootPage : BaseMasterDetailPage
	{
        private readonly HeaderMenu headerMenu;
        private readonly string targetUrl;

	    public RootPage(HeaderMenu headerMenu, string targetUrl = null)
	    {
	        InitializeComponent ();
			NavigationPage.SetHasNavigationBar(this, false);
            
            this.headerMenu = headerMenu;
	        this.targetUrl = targetUrl;
	        Master = new ContentPage {Title = "BrameTix"};
	        Detail = new NavigationPage(new ContentPage());
        }
	    
        public HeaderMenu HeaderMenu => headerMenu;

        private bool masterDetailLoaded;

        protected override async void OnAppearing()
	    {
            base.OnAppearing();
            if (!masterDetailLoaded)
            {
                // The continuation runs off the UI thread, so InitializeMasterDetail is marshalled
                // back to the main thread; the flag keeps later appearances from rebuilding the
                // pages.
                await Task.Delay(500).ContinueWith(t => NavigationService.BeginInvokeOnMainThreadAsync(InitializeMasterDetail));
                masterDetailLoaded = true;
            }
        }

	    void InitializeMasterDetail()
	    {
	        var homePage = new HomePage(targetUrl);
	        var userContext = DependencyService.Resolve<UserContext>();
	        // The menu receives the same HomePage instance shown in Detail, and its navigation
	        // requests go through Launch.
	        Master = new MainMenuPage(this, new NavigationService(Navigation, Launch), homePage, userContext);
	        Detail = new NavigationPage(homePage);
        }

	    private void Launch(Page page, bool animated)
	    {
	        // A CustomNavBarPage is pushed without animation onto an empty placeholder root
	        // instead of becoming the root itself.
	        if (page is CustomNavBarPage)
	        {
	            var detailNavigationPage = new NavigationPage(new ContentPage());
	            this.Detail = detailNavigationPage;
	            detailNavigationPage.PushAsync(page, false);
	        }
	        else {
	            Detail = new NavigationPage(page);
	        }
            // Closes the menu drawer after every launch.
            IsPresented = false;
        }
	}
}
