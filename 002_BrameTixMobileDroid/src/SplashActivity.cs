/*
 * A launcher activity that shows the splash theme and then starts MainActivity. NoHistory keeps it
 * off the back stack, so Back does not return to it.
 */
using Android.App;
using Android.OS;

namespace BrameTix.Mobile.Droid
{
    [Activity(Label = "Sample Club Company",
        Theme = "@style/Theme.Splash",
        Icon = "@drawable/icon",
        MainLauncher = true,
        NoHistory = true)]
    public class SplashActivity : Activity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            StartActivity(typeof(MainActivity));
        }
    }
}
