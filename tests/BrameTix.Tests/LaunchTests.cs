/*
 * Cold-starts the app before each test, because xUnit builds a new instance of the test class for
 * every test. The tests then check the first screen and the back button on it. MainActivity shows
 * the registration list as the navigation page's root, bound to the stored registrations, with
 * AppCenter configured and no crash recorded. On that root page, back finishes the activity.
 */
using Android;
using BrameTix.Mobile;
using BrameTix.Mobile.Droid;
using BrameTix.Mobile.Models;
using BrameTix.Mobile.Views.Registration;
using Microsoft.AppCenter;
using Syncfusion.ListView.XForms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace BrameTix.Tests
{
    /// <summary>
    /// Starts the app as Android's launcher does; its package name (B1) makes pages load the club's
    /// app info from the stand-in server.
    /// </summary>
    public class LaunchTests
    {
        public LaunchTests()
        {
            PhoneApp.Launch();
        }

        [Fact]
        public void LaunchShowsTheRegistrationList()
        {
            Assert.IsType<MainActivity>(Device.CurrentActivity);
            var page = Assert.IsType<RegistrationListPage>(Screen.Page);
            Assert.Same(App.NavigationPage, Xamarin.Forms.Application.Current.MainPage);
            Assert.Same(App.NavigationPage, page.Parent);
            // The list view must be bound to the same collection the app stores registrations in,
            // not to a copy.
            Assert.Same(Settings.RegistrationList, ((SfListView)page.FindByName("listView")).ItemsSource);
            Assert.True(AppCenter.Configured);
            Assert.Empty(Phone.Crashes);
        }

        [Fact]
        public void BackOnTheRootPageLeavesTheApp()
        {
            var activity = Device.CurrentActivity;
            Device.Back();
            // The app has to settle before the activity is checked, because finishing happens
            // after the back press is handled. Once it has finished, no activity is current.
            Assert.True(Phone.WaitIdle());
            Assert.True(activity.IsFinishing);
            Assert.Null(Device.CurrentActivity);
        }
    }
}
