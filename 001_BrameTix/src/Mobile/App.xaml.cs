/*
 * Boots the Xamarin.Forms app: the constructor registers the component license, makes the Android
 * window resize for the soft keyboard, gives ServiceStack JSON clients a plain HttpClientHandler,
 * and roots a navigation stack at the registration list with the notification JSON it was passed.
 * That NavigationPage is kept in a static field behind App.NavigationPage. OnStart starts App
 * Center analytics and crash reporting, OnResume asks a BaseContentPage root to reload branch
 * info, and app links with a non-blank id query value are handed to the container's Navigator.
 */
using Autofac;
using BrameTix.Mobile.Models;
using BrameTix.Mobile.Helpers;
using BrameTix.Mobile.Views.Registration;
using System;
using BrameTix.Mobile.Views.Base;
using System.Collections.Specialized;
using System.Web;
using Syncfusion.Licensing;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace BrameTix.Mobile
{
    using HttpClient = System.Net.Http.HttpClient;
    using HttpClientHandler = System.Net.Http.HttpClientHandler;
    using HttpMessageHandler = System.Net.Http.HttpMessageHandler;
    
    public partial class App : Xamarin.Forms.Application
    {
        public static NavigationPage mainNavigationPage;

        public static NavigationPage NavigationPage
        {
            get
            {
                return mainNavigationPage;
            }
        }

        public App (string notificationMessageJson)
        {
            SyncfusionLicenseProvider.RegisterLicense("YOUR-SYNCFUSION-LICENSE-KEY");
            Xamarin.Forms.PlatformConfiguration.AndroidSpecific.Application.SetWindowSoftInputModeAdjust(this, WindowSoftInputModeAdjust.Resize);

            ServiceStack.JsonHttpClient.GlobalHttpMessageHandlerFactory = () => new HttpClientHandler();

            logger.Information("Starting User App.");
            InitializeComponent();
            MainPage = new NavigationPage(new RegistrationListPage(notificationMessageJson));
            MainPage.SetValue(NavigationPage.BarTextColorProperty, Color.White);
            // Assigned only after MainPage is built, so App.NavigationPage returns null until this
            // constructor finishes.
            mainNavigationPage = (NavigationPage) MainPage;
        }

        private static Serilog.ILogger logger = Serilog.Log.ForContext<App>();

        protected override void OnStart ()
        {
            base.OnStart();
            AppCenter.Start("ios=null;android=null;",
                typeof(Analytics), typeof(Crashes));
        }

        protected override void OnResume ()
        {
            base.OnResume();

            // Skipped when MainPage is no longer a NavigationPage or its root is not a
            // BaseContentPage.
            if (MainPage is NavigationPage navigationPage && navigationPage.RootPage is BaseContentPage rootPage)
            {
                rootPage.LoadBranchInfo();
            }
        }

        protected override void OnSleep ()
        {
        }

        protected override void OnAppLinkRequestReceived(Uri uri)
        {
            base.OnAppLinkRequestReceived(uri);

            if (uri == null || string.IsNullOrWhiteSpace(uri.Query))
            {
                return;
            }

            // Example: a query of ?id=42&x=1 gives values["id"] == "42"; with no id it gives null,
            // which the next check rejects.
            NameValueCollection values = HttpUtility.ParseQueryString(uri.Query);

            if (string.IsNullOrWhiteSpace(values["id"]))
            {
                return;
            }

            Bootstrapper.Container.Resolve<Navigator>().Register(values["id"]);
        }
    }
}
