/*
 * Hosts the Xamarin.Forms app on Android. OnCreate initializes Forms, logging, plugins and the
 * dependency container, then builds App with any "Notification" string extra from the launching
 * intent. Intents that reach the running single-top activity go to OnNewIntent, which resolves
 * Navigator from the Bootstrapper container and hands it the notification. Permission results are
 * forwarded to both Xamarin.Essentials and PermissionsHandler, and back presses are offered to the
 * popup stack first. The static Instance exposes the created activity to other code.
 */
using System;

using Java.Lang;

using Android.App;
using Android.Content.PM;
using Android.Runtime;
using Android.OS;
using Android.Content;
using Android.Views;

using Acr.UserDialogs;

using Autofac;
using BrameTix.Mobile.Droid.Notifications;
using BrameTix.Mobile.Helpers;
using BrameTix.Mobile.Models;

using Griesoft.Xamarin.RatingGateway;
using Griesoft.Xamarin.RatingGateway.Conditions;

using Plugin.CurrentActivity;
using Plugin.Fingerprint;

using Rg.Plugins.Popup;

using Serilog;
using Serilog.Events;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

using ZXing.Net.Mobile.Android;

using FormsApp = Xamarin.Forms.Application;
using WebView = Xamarin.Forms.WebView;

namespace BrameTix.Mobile.Droid
{
    /// <summary>
    /// The intent filter opens https links for the two listed hosts here, and SingleTop sends a new
    /// intent to OnNewIntent when this activity is already on top.
    /// </summary>
    [Activity(
        Label = "Example Club Ltd",
        Icon = "@drawable/icon",
        Theme = "@style/AppTheme",
        LaunchMode = LaunchMode.SingleTop,
        MainLauncher = false,
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize,
        WindowSoftInputMode = SoftInput.AdjustResize,
        Exported = true)]
    [IntentFilter(new[] { Intent.ActionView },
        Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable },
        DataScheme = "https",
        DataHosts = new[] { "secure.membersportal.example", "uat.membersportal.example" })]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        App appInstance;

        internal static MainActivity Instance { get; private set; }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Forms flags must be set before Forms.Init to take effect.
            Xamarin.Forms.Forms.SetFlags(new[] { "CollectionView_Experimental" });
            Xamarin.Forms.Forms.Init(this, bundle);

            Logging.ConfigureLogging(c => c.WriteTo.AndroidLog(
                restrictedToMinimumLevel: LogEventLevel.Verbose,
                outputTemplate: "[{Level}] {Message:l}{NewLine:l}{Exception:l}"));

            Instance = this;
            FormsWebViewRenderer.Init();
            Popup.Init(this);

            Xamarin.Essentials.Platform.Init(this, bundle);
            ZXing.Net.Mobile.Forms.Android.Platform.Init();

            // OnNewIntent resolves from Bootstrapper.Container, so the container must be built
            // here first.
            Bootstrapper.Run(typeof(App).Assembly);

            ToolbarResource = Resource.Layout.Toolbar;
            TabLayoutResource = Resource.Layout.Tabbar;

            UserDialogs.Init(this);
            CrossCurrentActivity.Current.Init(this, bundle);
            // The resolver reads the tracked activity each time it is called, so it depends on the
            // Init on the line above.
            CrossFingerprint.SetCurrentActivityResolver(() => CrossCurrentActivity.Current.Activity);

            RatingGateway.Initialize(
                "PageHits",
                new CountRatingCondition(0, 15),
                null,
                null
            );

            // The extra may be null when the app is opened normally; App receives it unchanged.
            string notification = Intent?.GetStringExtra("Notification");

            appInstance = new App(notification);
            LoadApplication(appInstance);

            AndroidUtils.InitChannel(ApplicationContext);
        }

        public override void OnRequestPermissionsResult(
            int requestCode,
            string[] permissions,
            [GeneratedEnum] Permission[] grantResults)
        {
            // Each result goes to both handlers, so Essentials permission requests and those made
            // through PermissionsHandler can both complete.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(
                requestCode,
                permissions,
                grantResults);

            PermissionsHandler.OnRequestPermissionsResult(
                requestCode,
                permissions,
                grantResults);
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);

            // Extras can be null, so both lookups are null-propagated; a missing, empty or
            // whitespace value causes no navigation.
            string notification = intent?.Extras?.GetString("Notification");

            if (!string.IsNullOrWhiteSpace(notification))
            {
                // Autofac's Resolve throws instead of returning null when Navigator is not
                // registered.
                var navigator = Bootstrapper.Container.Resolve<Navigator>();

                navigator?.NavigateToRegistrationJson(notification);
            }
        }

        public override void OnBackPressed()
        {
            // The default back behavior runs only through this callback, which the popup library
            // invokes when no open popup takes the press.
            Popup.SendBackPressed(() =>
            {
                base.OnBackPressed();
            });
        }
    }
}
