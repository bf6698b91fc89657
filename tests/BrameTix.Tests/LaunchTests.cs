extern alias Server;

using System;
using System.Linq;
using Acr.UserDialogs;
using Android;
using BrameTix.Mobile;
using BrameTix.Mobile.Droid;
using BrameTix.Mobile.Models;
using BrameTix.Mobile.Views.Registration;
using Microsoft.AppCenter;
using Syncfusion.ListView.XForms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using StandInServer = Server::BrameTix.Server.StandInServer;

namespace BrameTix.Tests
{
    /// <summary>
    /// Starts the app as Android's launcher does; its package name (B1) makes pages load the club's
    /// app info from the stand-in server.
    /// </summary>
    public class LaunchTests
    {
        static readonly StandInServer Server = StandInServer.StartAsync().GetAwaiter().GetResult();

        public LaunchTests()
        {
            Environment.SetEnvironmentVariable("BRAMETIX_API_URL", Server.Url);
            Environment.SetEnvironmentVariable("BRAMETIX_SITE_URL", Server.Url);
            Environment.SetEnvironmentVariable("BRAMETIX_SNS_URL", Server.Url);
            Phone.WaitIdle();
            Phone.Crashes.Clear();
            Device.Reset();
            // The phone looks for the MainLauncher activity among the loaded assemblies.
            Assert.NotNull(typeof(SplashActivity).Assembly);
            Device.Launch();
            Assert.True(Phone.WaitIdle());
            // The club's app info loads behind a loading dialog, off the main thread.
            for (var i = 0; i < 100 && UserDialogs.Shown.Any(d => d.IsShowing); i++)
            {
                Phone.WaitIdle();
            }
        }

        [Fact]
        public void LaunchShowsTheRegistrationList()
        {
            Assert.IsType<MainActivity>(Device.CurrentActivity);
            var page = Assert.IsType<RegistrationListPage>(Screen.Page);
            Assert.Same(App.NavigationPage, Xamarin.Forms.Application.Current.MainPage);
            Assert.Same(App.NavigationPage, page.Parent);
            Assert.Same(Settings.RegistrationList, ((SfListView)page.FindByName("listView")).ItemsSource);
            Assert.True(AppCenter.Configured);
            Assert.Empty(Phone.Crashes);
        }

        [Fact]
        public void BackOnTheRootPageLeavesTheApp()
        {
            var activity = Device.CurrentActivity;
            Device.Back();
            Assert.True(Phone.WaitIdle());
            Assert.True(activity.IsFinishing);
            Assert.Null(Device.CurrentActivity);
        }
    }
}
