extern alias Server;

using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using Android;
using Android.Content;
using BrameTix.Mobile.Helpers;
using BrameTix.Mobile.Models;
using Plugin.Settings;
using Xamarin.Forms;
using Xunit;
using Device = Android.Device;
using StandInServer = Server::BrameTix.Server.StandInServer;

namespace BrameTix.Tests
{
    /// <summary>
    /// The installed app on the phone stand-in, talking to the stand-in server that the settings
    /// point at; tests start it as Android's launcher does and act as a person's taps would.
    /// </summary>
    public static class PhoneApp
    {
        public static readonly StandInServer Server = StandInServer.StartAsync().GetAwaiter().GetResult();

        static PhoneApp()
        {
            Environment.SetEnvironmentVariable("BRAMETIX_API_URL", Server.Url);
            Environment.SetEnvironmentVariable("BRAMETIX_SITE_URL", Server.Url);
            Environment.SetEnvironmentVariable("BRAMETIX_SNS_URL", Server.Url);
            // The phone looks for the app's activities among the loaded assemblies.
            Assert.NotNull(typeof(BrameTix.Mobile.Droid.SplashActivity).Assembly);
        }

        /// <summary>
        /// A cold start: the previous run is gone, and unless keepData the app's data is cleared
        /// first, as on a new install.
        /// </summary>
        public static void Launch(Intent intent = null, bool keepData = false)
        {
            Phone.WaitIdle();
            Device.Reset();
            if (!keepData && File.Exists(CrossSettings.FilePath))
            {
                File.Delete(CrossSettings.FilePath);
            }

            // A new process: the app's static state starts empty.
            typeof(Settings).GetField("_registrationList", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(GlobalSettings).GetProperty(nameof(GlobalSettings.BranchAppInfo)).SetValue(null, null);
            GlobalSettings.CurrentEnvironment = "";
            ((System.Collections.IList)Rg.Plugins.Popup.Services.PopupNavigation.Instance.GetType().GetField("stack", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Rg.Plugins.Popup.Services.PopupNavigation.Instance)).Clear();
            lock (Phone.Crashes) Phone.Crashes.Clear();

            if (intent == null) Device.Launch();
            else Device.Launch(intent);
            Idle();
        }

        /// <summary>
        /// Waits until the app has done what the last action set off, and checks it did not crash.
        /// </summary>
        public static void Idle()
        {
            Assert.True(Phone.WaitIdle(), "the app did not settle");
            lock (Phone.Crashes) Assert.Empty(Phone.Crashes);
        }

        /// <summary>
        /// Runs an action on the main thread (a tap) and waits for what it set off.
        /// </summary>
        public static void Do(Action action)
        {
            Phone.Post(action);
            Idle();
        }

        public static T Find<T>(Element element, string name) where T : class =>
            Host.OnMain(() => (T)element.FindByName(name));

        public static void Tap(Button button) => Do(() => button.SendClicked());

        /// <summary>
        /// The phone's back button.
        /// </summary>
        public static void Back()
        {
            Device.Back();
            Idle();
        }

        /// <summary>
        /// Every element below this one; read it on the main thread.
        /// </summary>
        public static IEnumerable<Element> Descendants(Element element) =>
            element.LogicalChildren.SelectMany(c => new[] { c }.Concat(Descendants(c)));
    }
}
