using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace BrameTix.Mobile.Navigation
{
    /// <summary>
    /// Navigation for the menu: pushed pages go to the launch action, which shows them in the
    /// detail area; everything else is the navigation it was given.
    /// </summary>
    public class NavigationService : INavigation
    {
        private readonly INavigation navigation;
        private readonly Action<Page, bool> launch;

        public NavigationService(INavigation navigation, Action<Page, bool> launch)
        {
            this.navigation = navigation;
            this.launch = launch;
        }

        /// <summary>
        /// Runs the action on the main thread; the task ends once it has run there.
        /// </summary>
        public static Task BeginInvokeOnMainThreadAsync(Action action) => Device.InvokeOnMainThreadAsync(action);

        public IReadOnlyList<Page> ModalStack => navigation.ModalStack;

        public IReadOnlyList<Page> NavigationStack => navigation.NavigationStack;

        /// <summary>
        /// Pushes animate unless asked otherwise.
        /// </summary>
        public Task PushAsync(Page page) => PushAsync(page, true);

        /// <summary>
        /// The wrapped navigation never sees pushed pages, so NavigationStack does not hold them
        /// and PopAsync does not remove them.
        /// </summary>
        public Task PushAsync(Page page, bool animated)
        {
            launch(page, animated);
            // Done at once; the task does not wait for the page to show.
            return Task.CompletedTask;
        }

        public Task<Page> PopAsync() => navigation.PopAsync();

        public Task<Page> PopAsync(bool animated) => navigation.PopAsync(animated);

        public Task PopToRootAsync() => navigation.PopToRootAsync();

        public Task PopToRootAsync(bool animated) => navigation.PopToRootAsync(animated);

        public Task PushModalAsync(Page page) => navigation.PushModalAsync(page);

        public Task PushModalAsync(Page page, bool animated) => navigation.PushModalAsync(page, animated);

        public Task<Page> PopModalAsync() => navigation.PopModalAsync();

        public Task<Page> PopModalAsync(bool animated) => navigation.PopModalAsync(animated);

        public void InsertPageBefore(Page page, Page before) => navigation.InsertPageBefore(page, before);

        public void RemovePage(Page page) => navigation.RemovePage(page);
    }
}
