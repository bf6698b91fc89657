/*
 * Base for the app's content pages. The constructor applies the themed background, iOS safe-area
 * and large-title settings, resolves a Navigator from the Autofac container and sets the
 * navigation bar from HasNavigationBar. Each time a page appears it runs LoadBranchInfo, which
 * calls the Loading hook, starts loading branch customization with a callback and then calls the
 * parameterless Loaded hook. Pages without a branch id get only the Loaded hook.
 */
namespace BrameTix.Mobile.Views.Base
{
    using System;

    using Autofac;

    using BrameTix.Interfaces.Models.Branch;
    using BrameTix.Mobile.Helpers;
    using BrameTix.Mobile.Models;

    using Plugin.Fingerprint;

    using Xamarin.Forms;
    using Xamarin.Forms.PlatformConfiguration;
    using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

    using NavigationPage = Xamarin.Forms.NavigationPage;
    using Page = Xamarin.Forms.Page;

    /// <summary>
    ///     Base Content Page to support all default operations that are common for all
    ///     ContentPages.
    /// </summary>
    public class BaseContentPage : ContentPage
    {
        protected virtual bool HasNavigationBar => false;

        protected Navigator Navigator { get; }

        protected BaseContentPage()
        {
            this.SetDynamicResource(BackgroundColorProperty, "BackgroundColor");
            // Bootstrapper.Container must already be built before any derived page is constructed,
            // or Resolve fails.
            this.Navigator = Bootstrapper.Container.Resolve<Navigator>();
            this.On<iOS>().SetUseSafeArea(true);
            this.On<iOS>().SetLargeTitleDisplay(LargeTitleDisplayMode.Always);
            // This reads the virtual HasNavigationBar during base construction, so an override
            // must not depend on fields set in the derived constructor.
            this.InitializePage();
        }

        private void InitializePage()
        {
            NavigationPage.SetHasNavigationBar(this, this.HasNavigationBar);
        }

        public void LoadBranchInfo()
        {
            if (!GlobalSettings.GetAppBranchId().HasValue)
            {
                this.OnBranchInfoLoaded();
                return;
            }
            try
            {
                this.OnBranchInfoLoading();
                UIHelper.LoadBranchCustomizationAsync(this, this.OnBranchInfoLoaded);
            }
            catch (Exception)
            { }
            finally
            {
                this.OnBranchInfoLoaded();
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            this.LoadBranchInfo();
        }

        protected virtual void OnBranchInfoLoading() { }

        protected virtual void OnBranchInfoLoaded() { }

        protected virtual void OnBranchInfoLoaded(BranchAppInfo info) { }

        protected NavigationPage NavigationPage => App.NavigationPage;

        protected bool IsPageInNavigationStack<TPage>(INavigation navigation)
            where TPage : Page
        {
            // Looks only at the page directly under the top one: for a stack of Home, List and
            // Detail it tests List, and a stack of one page or fewer gives false.
            if (navigation.NavigationStack.Count > 1 && navigation.NavigationStack[^2] is TPage) return true;
            return false;
        }

        public virtual void Destroy() { }
    }
}
