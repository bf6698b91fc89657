/*
 * Drives the app end to end from a cold start and checks both the phone's screen and the server's
 * recorded state. The areas covered are push messages, app links, resume, back handling,
 * permissions, sign-in and sign-out, logging, AppCenter, store rating, and pages that navigation
 * never reaches. Each test launches through PhoneApp, acts with Do, Tap, Back or the Device's own
 * events, then calls Settle, or Until for work done off the main thread, before it asserts.
 * AddMember and Open reproduce a scan and a list tap, so several tests begin from a registered,
 * opened member.
 */
extern alias Server;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Acr.UserDialogs;
using Amazon.CloudWatchLogs;
using Android;
using Android.Content;
using Autofac;
using BrameTix.Interfaces.Models.App;
using BrameTix.Mobile;
using BrameTix.Mobile.Controls;
using BrameTix.Mobile.Droid;
using BrameTix.Mobile.Helpers;
using BrameTix.Mobile.Interfaces;
using BrameTix.Mobile.Models;
using BrameTix.Mobile.Navigation;
using BrameTix.Mobile.Repositories;
using BrameTix.Mobile.Security;
using BrameTix.Mobile.Views.Registration;
using BrameTix.Mobile.Views.Security;
using Firebase.Messaging;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Plugin.Fingerprint;
using Rg.Plugins.Popup.Services;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using Device = Android.Device;
using StandInServer = Server::BrameTix.Server.StandInServer;
using Notification = BrameTix.Interfaces.Models.Message.Notification;

namespace BrameTix.Tests
{
    /// <summary>
    /// Push, app links, lifecycle, sign-in screens and the remaining services (jobs 10 to 14), each
    /// from the app's start on the phone stand-in and the stand-in server.
    /// </summary>
    public class LifecycleJobTests
    {
        /// <summary>
        /// This is shared with PhoneApp, so every test talks to the one server whose URL PhoneApp's
        /// environment variables point the app at.
        /// </summary>
        static readonly StandInServer Server = PhoneApp.Server;

        // ---- job 10: push ----

        [Fact]
        public void ANewPushTokenRegistersWithSnsAndTheEndpointIsSentWhenAMemberLoads()
        {
            PhoneApp.Launch();
            // SNS registration runs off the main thread, so the test polls with Until for a stored
            // endpoint ARN rather than relying on Settle.
            Device.NewPushToken("fcm-token-10");
            Until(() => Settings.SnsEndpointArn != "");
            var endpoint = Server.SnsEndpoints[Settings.SnsEndpointArn];
            Assert.Equal("fcm-token-10", endpoint.Token);

            // The endpoint is linked to a member only when that member's registration is opened.
            // At that point the server records the endpoint against member 1, and the endpoint
            // carries the registration key as its custom user data.
            var jane = AddMember(1);
            Open(jane);

            Assert.Contains(Server.RegisteredEndpoints, e => e.Endpoint == endpoint.EndpointArn && e.MemberId == 1);
            Assert.Equal(jane.Key, endpoint.Attributes["CustomUserData"]);
        }

        /// <summary>
        /// Rows: a known key tapped while the app runs; a known key tapped after the app has been
        /// closed; an unknown key tapped while the app runs. A closed app with an unknown key is
        /// not exercised.
        /// </summary>
        [Theory]
        [InlineData(true, true)]
        [InlineData(false, true)]
        [InlineData(true, false)]
        public void TappingAPushNotificationOpensItsRegistrationAtItsTargetUrl(bool appRunning, bool knownKey)
        {
            PhoneApp.Launch();
            var jane = AddMember(1);
            // An earlier message, still in the shade: each notification opens its own message.
            foreach (var (key, target, id) in new[] { (jane.Key, "/Member.mvc/List", 6), (knownKey ? jane.Key : "PRD|unknown", "/Booking.mvc/Timetable", 7) })
            {
                // Two pushes arrive. The first always targets the member's list page with
                // MessageId 6. The second targets the timetable with MessageId 7, and its key
                // depends on knownKey. Only the last notification is tapped, so only the second
                // message decides where the app goes.
                Device.ReceivePush(new RemoteMessage("club", new Dictionary<string, string>
                {
                    ["cm_data"] = JsonConvert.SerializeObject(new Notification
                    {
                        RegistrationKey = key,
                        TargetUrl = target,
                        Subject = "Class booked",
                        Message = "See you on Monday",
                        MessageId = id
                    })
                }));
            }
            // Each push must produce its own notification in the shade rather than replace the
            // earlier one.
            Assert.Equal(2, Device.Notifications.Count);
            var shown = Device.Notifications.Last();
            Assert.Equal("Class booked", shown.Notification.Title);
            // Back on the root list closes the only activity, so the tap below has to start the
            // app again from the notification.
            if (!appRunning)
            {
                Device.Back();
                PhoneApp.Idle();
                Assert.Null(Device.CurrentActivity);
            }

            // Settle waits for the activity start, if any, and for the registration to open, and
            // fails if a loading dialog is left up.
            shown.Tap();
            Settle();

            if (knownKey)
            {
                Assert.IsType<HomePage>(Screen.Page);
                // The web view is at the second message's target URL, not the first message's,
                // which shows the tapped notification carries its own data.
                Assert.EndsWith("/Booking.mvc/Timetable", Device.WebViews.Last().Url);

                // The notification is followed once: logging out reaches the list, which stays.
                TapLink(Device.WebViews.Last(), Server.Url + "/cmlogout");
                Assert.IsType<RegistrationListPage>(Screen.Page);
            }
            else
            {
                // An unknown key must never show a HomePage, not even briefly, so the record of
                // every page shown is checked as well as the current one.
                Assert.IsType<RegistrationListPage>(Screen.Page);
                Assert.DoesNotContain(Screen.ShownPages, p => p is HomePage);
            }
        }

        // ---- job 11: app links, resume, back, permissions ----

        [Theory]
        [InlineData("/app?id={0}", 1)]
        [InlineData("/app?member={0}", 0)]
        [InlineData("/app", 0)]
        public void AnAppLinkWithAnIdRegistersThatToken(string link, int registered)
        {
            // A browser hands the link over without naming an activity.
            var url = "https://secure.membersportal.example" + string.Format(link, Server.RegistrationToken(Server.Member(2)));
            // Only a query parameter named id carries the registration token. The id row adds
            // exactly member 2, while the member= and no-query rows add nothing, yet all three
            // land in MainActivity. The intent names no component, so which activity opens depends
            // on the app's declared link handling.
            PhoneApp.Launch(new Intent(Intent.ActionView, Android.Net.Uri.Parse(url)).AddCategory(Intent.CategoryBrowsable));
            Settle();

            Assert.IsType<MainActivity>(Device.CurrentActivity);
            // Both counts matching shows that when a registration is added, the list holds nothing
            // but member 2's registration.
            Assert.Equal(registered, Settings.RegistrationList.Count);
            Assert.Equal(registered, Settings.RegistrationList.Count(r => r.Member?.MemberId == 2));
        }

        [Fact]
        public void ResumeReloadsTheClubLookOnTheRootPage()
        {
            PhoneApp.Launch();
            Settle();
            // The button text and brand colour are overwritten on the main thread so that only a
            // reload on resume can bring back the values the app applied at launch.
            var add = PhoneApp.Find<Button>(App.NavigationPage.RootPage, "AddButton");
            PhoneApp.Do(() =>
            {
                add.Text = "Add";
                Application.Current.Resources["BrandColor"] = Color.Black;
            });

            // Pause followed by Resume runs the app's resume handling, which must reapply the
            // club's look to the root page.
            Device.Pause();
            Device.Resume();
            Settle();

            // Views belong to the main thread, so their properties are read through Host.OnMain.
            Assert.Equal("Add Member", Host.OnMain(() => add.Text));
            Assert.Equal(Color.FromHex("#1E88E5"), Host.OnMain(() => Application.Current.Resources["BrandColor"]));
        }

        [Fact]
        public void BackClosesAPopupFirstThenWalksHomePageHistoryThenPops()
        {
            PhoneApp.Launch();
            Open(AddMember(1));
            var home = Assert.IsType<HomePage>(Screen.Page);
            var web = Device.WebViews.Last();
            var portal = web.Url;
            // Following one in-page link adds one history entry before the QR page is pushed,
            // which gives back three layers to unwind.
            TapLink(web, "/Booking.mvc/Timetable");
            TapLink(web, "/cmqrcode");
            Assert.IsType<ShowQrCodePage>(Screen.Page);

            // The first back removes the QR page only. The web view keeps its URL because HomePage
            // was not reloaded.
            PhoneApp.Back();
            Assert.Same(home, Screen.Page);
            Assert.EndsWith("/Booking.mvc/Timetable", web.Url);
            // The second back moves the web view one entry back in its history to the portal start
            // page, while HomePage stays on top.
            PhoneApp.Back();
            Assert.Same(home, Screen.Page);
            Assert.Equal(portal, web.Url);
            // With no web history left, back pops HomePage itself.
            PhoneApp.Back();
            Assert.IsType<RegistrationListPage>(Screen.Page);
        }

        [Fact]
        public void PermissionAnswersReachEssentialsAndZXing()
        {
            PhoneApp.Launch();
            // Only the camera is refused here. The calendar request has no set answer and comes
            // back granted, as the final assertion shows.
            Device.PermissionAnswers["android.permission.CAMERA"] = false;
            var native = DependencyService.Resolve<INativeService>();
            bool? camera = null, calendar = null;

            // Do posts the async lambda and then waits for the app to go idle, so both awaits have
            // completed before the nullable flags are read.
            PhoneApp.Do(async () =>
            {
                camera = await native.RequestCameraPermission();
                calendar = await native.RequestCalendarReadPermission();
            });

            Assert.False(camera);
            Assert.True(calendar);
        }

        // ---- job 12: sign out, session, LoginPage ----

        [Fact]
        public void LogOutEndsTheServerSessionAndClearsTheStoredOne()
        {
            PhoneApp.Launch();
            Open(AddMember(1));
            // The session id stored when the registration was opened must be live on the server
            // beforehand, so its removal afterwards can only come from LogOut.
            var session = Settings.SessionId;
            Assert.True(Server.Sessions.ContainsKey(session));
            ExecuteResult<ServiceStack.AuthenticateResponse> result = null;

            // Repository.LogOut is awaited on the main thread. Its ExecuteResult is read only
            // after Settle.
            PhoneApp.Do(async () => result = await Repository.LogOut());
            Settle();

            Assert.True(result.Success);
            Assert.False(Server.Sessions.ContainsKey(session));
            // Besides ending the server session, LogOut blanks the session id the app stores
            // locally.
            Assert.Equal("", Settings.SessionId);
        }

        [Fact]
        public void OpeningAnotherRegistrationClearsTheWebViewsCookies()
        {
            PhoneApp.Launch();
            var jane = AddMember(1);
            var john = AddMember(2);
            Open(jane);
            // Back returns to the list so the second registration can be opened from it. The extra
            // cookie plays the part of state left by the first member's browsing.
            PhoneApp.Back();
            Android.Webkit.CookieManager.Instance.SetCookie(Server.Url, "theme=dark");

            Open(john);

            // Only the new ss-id cookie remains. This shows that opening another registration
            // cleared every cookie for the site before the new session cookie was set.
            Assert.Equal("ss-id=" + Settings.SessionId, Android.Webkit.CookieManager.Instance.GetCookie(Server.Url));
        }

        [Theory]
        [InlineData("admin", "Riverside1!", "", "")]
        [InlineData("admin", "wrong", "", "Wrong password.")]
        [InlineData("nobody", "x", "Unknown user name.", "")]
        [InlineData("coach", "Coach2!", "This account is disabled.", "")]
        public void LoginSignsInOrShowsTheServersMessageUnderItsField(string userName, string password, string userNameError, string passwordError)
        {
            PhoneApp.Launch();
            // Rows: the correct password signs in with no error; a wrong password puts the
            // server's message under the Password entry; an unknown user or a disabled account
            // puts it under the Username entry.
            var login = Show(() => new LoginPage());

            var (user, pass) = (Entry(login, "Username"), Entry(login, "Password"));
            // A single tuple assignment on the main thread fills both entries before Login is
            // tapped.
            PhoneApp.Do(() => (user.Text, pass.Text) = (userName, password));
            PhoneApp.Tap(ButtonOf(login, "Login"));
            Settle();

            // A null label text counts as "", so an empty expected error matches a label that was
            // never set.
            Assert.Equal(userNameError, Host.OnMain(() => LabelUnder(login, "Username").Text ?? ""));
            Assert.Equal(passwordError, Host.OnMain(() => LabelUnder(login, "Password").Text ?? ""));
            // A server session for the stored id exists exactly when neither label shows an error,
            // for example in the admin row with the correct password.
            Assert.Equal(userNameError + passwordError == "", Server.Sessions.ContainsKey(Settings.SessionId));
        }

        [Theory]
        [InlineData(null, false)]
        [InlineData("valid", true)]
        [InlineData("stale", false)]
        public void AutoLoginAsksTheFingerprintOnlyForAValidSavedSession(string saved, bool asked)
        {
            PhoneApp.Launch();
            // "valid" creates a real server session for member 1; null stores an empty id; "stale"
            // stores a fixed id that the server did not issue.
            Settings.SessionId = saved == "valid" ? Server.NewSession(1, 1, null).Id : saved == null ? "" : "0123456789abcdef";
            // Counting from the current total isolates any prompt raised by showing LoginPage.
            var prompts = CrossFingerprint.Prompts.Count;

            Show(() => new LoginPage());
            Settle();

            // Only the valid saved session raises one extra fingerprint prompt. Empty and stale
            // ids raise none.
            Assert.Equal(asked ? prompts + 1 : prompts, CrossFingerprint.Prompts.Count);
        }

        [Fact]
        public void SignupOpensTheSignUpPageInThePhonesBrowser()
        {
            PhoneApp.Launch();
            var login = Show(() => new LoginPage());

            PhoneApp.Tap(ButtonOf(login, "Signup"));

            // Exactly one intent starts. It carries the fixed sign-up URL, and the phone's browser
            // app handles it.
            var started = Assert.Single(Device.StartedIntents);
            Assert.Equal("https://www.signup.example/pricing.php?show=all", started.Intent.Data.ToString());
            Assert.Equal("Chrome", started.Handler.Label);
        }

        // ---- job 13: logging, AppCenter, rating, calendar ----

        [Fact]
        public void TheAppsLogEventsReachTheCloudWatchLogGroup()
        {
            PhoneApp.Launch();
            Settle();
            // Join opens BrowserPage. The tapped link carries a fresh Guid, so a matching log line
            // can only come from this run.
            PhoneApp.Tap(PhoneApp.Find<Button>(App.NavigationPage.RootPage, "JoinButton"));
            var link = Server.Url + "/Branch.mvc/RedirectToRegister/1?visit=" + Guid.NewGuid();

            TapLink(Device.WebViews.Last(), link);

            // The log group is kept as a file on disk and is written off the main thread. Until
            // therefore polls until the file holds the JSON Url field with the exact link.
            var logGroup = AmazonCloudWatchLogsClient.GetLogGroupPath("UserApp");
            Until(() => File.Exists(logGroup) && File.ReadAllText(logGroup).Contains("\"Url\":\"" + link + "\""));
        }

        [Fact]
        public void StartStartsAppCenterWithAnalyticsAndCrashes()
        {
            PhoneApp.Launch();

            // AppCenter.Start must have been called with both Analytics and Crashes during launch.
            Assert.Contains(typeof(Analytics), AppCenter.StartedServices);
            Assert.Contains(typeof(Crashes), AppCenter.StartedServices);
        }

        [Fact]
        public void TheFifteenthBrowserPageHitPromptsAStoreRating()
        {
            PhoneApp.Launch();
            Settle();
            var join = PhoneApp.Find<Button>(App.NavigationPage.RootPage, "JoinButton");
            var prompts = Phone.StoreRatingPrompts;

            // The count is checked before each of the fifteen opens and stays the same for the
            // first fourteen. It rises by exactly one once the fifteenth BrowserPage has loaded.
            for (var hit = 1; hit <= 15; hit++)
            {
                Assert.Equal(prompts, Phone.StoreRatingPrompts);
                PhoneApp.Tap(join);
                Assert.IsType<BrowserPage>(Screen.Page);
                // Back closes BrowserPage, so the next Join tap opens a new one and counts as
                // another page hit.
                PhoneApp.Back();
            }

            Assert.Equal(prompts + 1, Phone.StoreRatingPrompts);
        }

        // ---- job 14: screens nothing opens ----

        [Fact]
        public void SettingsPageOpensAndItsItemTapShowsItsAlert()
        {
            PhoneApp.Launch();
            var settings = Show(() => new SettingsPage());

            // OnItemTapped is called directly with a null sender and empty arguments. The alert it
            // shows is read from the phone's screen record.
            PhoneApp.Do(() => settings.OnItemTapped(null, EventArgs.Empty));

            Assert.Contains("Alert: Item Tapped: YEAH", Device.Screen);
        }

        [Fact]
        public void CustomNavBarPageOpensAndItsIconTapsChangeNothingOutsideRootAndHomePages()
        {
            PhoneApp.Launch();
            var page = Show(() => new CustomNavBarPage());
            // Walks the page's logical tree on the main thread, as Descendants requires, and pairs
            // each Label with each of its tap recognizers.
            var icons = Host.OnMain(() => PhoneApp.Descendants(page).OfType<Label>().SelectMany(l => l.GestureRecognizers.OfType<TapGestureRecognizer>().Select(g => (l, g))).ToList());

            // Exactly two tappable icons must exist. Tapping either on a page other than RootPage
            // or HomePage must leave this page on top.
            Assert.Equal(2, icons.Count);
            foreach (var (label, tap) in icons)
            {
                PhoneApp.Do(() => tap.SendTapped(label));
            }

            Assert.Same(page, Screen.Page);
        }

        [Fact]
        public void SetupPinPageOpensAsAPopupAndABackgroundTapClosesIt()
        {
            PhoneApp.Launch();
            // The page is built on the main thread and pushed onto the popup stack, not the
            // navigation stack.
            var pin = Host.OnMain(() => new SetupPinPage());
            PhoneApp.Do(async () => await PopupNavigation.Instance.PushAsync(pin));
            Assert.Same(pin, Screen.Page);

            // A background tap must close the popup, which empties the popup stack and shows the
            // list underneath again.
            PhoneApp.Do(async () => await pin.SendBackgroundClick());

            Assert.Empty(PopupNavigation.Instance.PopupStack);
            Assert.IsType<RegistrationListPage>(Screen.Page);
        }

        [Fact]
        public void InAppBrowserCodeShowsItsUrlAndBackClosesIt()
        {
            PhoneApp.Launch();
            var browser = Host.OnMain(() => new InAppBrowserCode());
            // The page is pushed as a modal page on the app's navigation page.
            PhoneApp.Do(async () => await App.NavigationPage.Navigation.PushModalAsync(browser));

            PhoneApp.Do(() => browser.SetUrl(Server.Url + "/Terms.mvc/Branch/1"));
            // SetUrl must reach the page's only Forms WebView as a UrlWebViewSource. The cast
            // throws for any other source type.
            Assert.Equal(Server.Url + "/Terms.mvc/Branch/1", Host.OnMain(() => ((UrlWebViewSource)PhoneApp.Descendants(browser).OfType<Xamarin.Forms.WebView>().Single().Source).Url));

            // The phone stand-in shows no modal pages, so back goes to the page as Android's platform sends it.
            PhoneApp.Do(() => browser.SendBackButtonPressed());

            // Back handled by the page itself pops it, leaving the modal stack empty.
            Assert.Empty(App.NavigationPage.Navigation.ModalStack);
        }

        // ---- helpers ----

        private static Navigator Navigator => Bootstrapper.Container.Resolve<Navigator>();

        /// <summary>
        /// Waits for the app, and checks no loading dialog is left showing.
        /// </summary>
        private static void Settle()
        {
            // Idle already fails on a crash. After it, no loading dialog may still be showing.
            PhoneApp.Idle();
            Assert.Empty(UserDialogs.Showing);
        }

        /// <summary>
        /// Waits for work the app does off the main thread.
        /// </summary>
        private static void Until(Func<bool> condition)
        {
            // Polls every 50 ms for up to 20 seconds, then checks once more, so a condition that
            // turns true at the deadline still passes.
            var deadline = DateTime.UtcNow.AddSeconds(20);
            while (!condition() && DateTime.UtcNow < deadline)
            {
                Thread.Sleep(50);
            }

            Assert.True(condition());
        }

        /// <summary>
        /// Registers a member by their registration token, as a scan does.
        /// </summary>
        private static Registration AddMember(int memberId)
        {
            // The token is the one the server issues for that member, passed to Navigator.Register
            // just as a scanned code would be.
            var token = Server.RegistrationToken(Server.Member(memberId));
            PhoneApp.Do(async () => await Navigator.Register(token));
            Settle();
            // Single fails when there is no registration for the member, or more than one.
            return Settings.RegistrationList.Single(r => r.Member?.MemberId == memberId);
        }

        /// <summary>
        /// Taps the registration in the list.
        /// </summary>
        private static void Open(Registration registration)
        {
            var list = PhoneApp.Find<SfListView>(App.NavigationPage.RootPage, "listView");
            // The row is tapped on the main thread. Settle then waits for the registration to open
            // and for any loading dialog to close.
            PhoneApp.Do(() => list.Tap(registration));
            Settle();
        }

        private static void TapLink(Android.Webkit.WebView web, string href)
        {
            // The link is tapped in the native web view from the test thread. Settle waits for
            // whatever navigation it triggers.
            web.TapLink(href);
            Settle();
        }

        private static T Show<T>(Func<T> make) where T : Page
        {
            // The page is constructed on the main thread, like every other view access in these
            // tests. It must be on top after the push.
            var page = Host.OnMain(make);
            PhoneApp.Do(async () => await App.NavigationPage.PushAsync(page));
            Settle();
            Assert.Same(page, Screen.Page);
            return page;
        }

        private static Entry Entry(Page page, string placeholder) =>
            Host.OnMain(() => PhoneApp.Descendants(page).OfType<Entry>().Single(e => e.Placeholder == placeholder));

        private static Button ButtonOf(Page page, string text) =>
            Host.OnMain(() => PhoneApp.Descendants(page).OfType<Button>().Single(b => b.Text == text));

        /// <summary>
        /// The error label under the entry with this placeholder.
        /// </summary>
        private static Label LabelUnder(Page page, string placeholder)
        {
            var entry = PhoneApp.Descendants(page).OfType<Entry>().Single(e => e.Placeholder == placeholder);
            // Expects the entry's parent to be a layout holding exactly one Label. Single throws
            // otherwise. It walks the view tree, so callers run it inside Host.OnMain.
            return ((Layout<View>)entry.Parent).Children.OfType<Label>().Single();
        }
    }
}
