/*
 * Drives the mobile app through a person's taps and typing, on the server that PhoneApp.Server
 * exposes, to check the club's branding, adding a registration by phone number and SMS code, by QR
 * scan or by the debug button, and opening, swiping and deleting registrations. Each test begins
 * with Start, which relaunches the app and requires the registration list as the first page. The
 * helpers below the tests find controls by name, act on the UI thread through PhoneApp.Do or
 * Host.OnMain, and read back the shown texts, the device's screen log and Settings. Server and
 * package changes are put back in finally blocks so later tests see the defaults.
 */
extern alias Server;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android;
using BrameTix.Mobile;
using BrameTix.Mobile.Helpers;
using BrameTix.Mobile.Models;
using BrameTix.Mobile.Security;
using BrameTix.Mobile.Utility;
using BrameTix.Mobile.Views.Registration;
using BrameTix.Mobile.Views.Security;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xunit;
using ZXing.Net.Mobile.Forms;
using Device = Android.Device;
using Screen = Xamarin.Forms.Platform.Android.Screen;

namespace BrameTix.Tests
{
    /// <summary>
    /// Jobs 2 to 6: the club's look, adding a registration by phone or QR code, opening one and
    /// swiping one, from the app's start on the stand-in server.
    /// </summary>
    public class RegistrationJobTests
    {
        const string CameraPermission = "android.permission.CAMERA";

        /// <summary>
        /// Shortcut to the server held by PhoneApp, used to read SMS codes, make registration
        /// tokens and inspect sessions and endpoints.
        /// </summary>
        static Server::BrameTix.Server.StandInServer Server => PhoneApp.Server;

        [Theory]
        [InlineData("com.brametix.members.B1", "Add Member", "Welcome to Riverside", "Join Now", "#1E88E5")]
        [InlineData("com.brametix.members.B2", "Add Player", "Hilltop Tennis", "Register with Hilltop", "#2E7D32")]
        [InlineData("com.brametix.members.mobile", "Add User", "Choose a user / club", null, "#37474F")]
        public void ClubLookComesFromThePackagesBranch(string package, string add, string title, string secondary, string brand)
        {
            // The package name picks the club's branch, so the current one is saved here and
            // restored in finally even if an assertion fails.
            var manifest = Phone.PackageName;
            Phone.PackageName = package;
            try
            {
                Start();
                var texts = Screen.Texts;
                // The last text starting with "Add " is the add button's label for this branch,
                // such as "Add Player" for B2.
                Assert.Equal(add, texts.Last(t => t.StartsWith("Add ")));
                Assert.Contains(title, texts);
                // A null secondary means the branch shows no text starting with Join or Register
                // at all, as for the generic mobile package.
                Assert.Equal(secondary != null ? new[] { secondary } : new string[0],
                    texts.Where(t => t.StartsWith("Join") || t.StartsWith("Register")));
                // The resource is read on the main thread and must equal the branch's hex colour
                // parsed by Color.FromHex.
                Assert.Equal(Color.FromHex(brand), Host.OnMain(() => Application.Current.Resources["BrandColor"]));

                // The look is loaded once, and every page's appearing applies it.
                Tap("AddButton");
                Assert.IsType<AddClubPage>(Screen.Page);
                // Device.Screen is a running log, so exactly one "Loading: Loading Club" entry
                // after two pages proves the look was loaded only once.
                Assert.Equal(1, Device.Screen.Count(s => s == "Loading: Loading Club"));
            }
            finally
            {
                Phone.PackageName = manifest;
            }
        }

        [Fact]
        public void AddByPhoneStoresTheMembersRegistration()
        {
            Start();
            // The log length is noted so the alert check at the end looks only at entries written
            // during this test.
            var before = Device.Screen.Count;
            Tap("AddButton");
            Assert.Contains(CameraPermission, Device.PermissionsAsked);
            var page = Assert.IsType<AddClubPage>(Screen.Page);
            var picker = PhoneApp.Find<Picker>(page, "countryPicker");
            var codes = Host.OnMain(() => picker.ItemsSource.Cast<string>().ToList());
            // The first three codes must come in this order, while +31 only has to be somewhere in
            // the list.
            Assert.Equal(new[] { "+44", "+61", "+27" }, codes.Take(3));
            Assert.Contains("+31", codes);
            PhoneApp.Do(() => picker.SelectedItem = "+44");

            // A short number leaves Verify disabled; the full number with a leading 0 and a space
            // enables it.
            Assert.False(Type(page, "numberEntry", "79111"));
            Assert.True(Type(page, "numberEntry", "07911 123456"));
            Tap("VerifyButton");

            var verify = Assert.IsType<VerifySmsCodePage>(Screen.Page);
            // The outbox key is +447911123456, the picked +44 joined to the typed digits without
            // the leading 0 and the space.
            var code = Server.SmsOutbox["+447911123456"];
            // Substring(1) drops the code's first digit, so one digit short must keep Verify
            // disabled.
            Assert.False(Type(verify, "codeEntry", code.Substring(1)));
            Assert.True(Type(verify, "codeEntry", code));
            Tap("VerifyButton");

            Assert.IsType<RegistrationListPage>(Screen.Page);
            var registration = Assert.Single(Settings.RegistrationList);
            Assert.Equal(("Jane Smith", "Riverside Sports Club"), (registration.Name, registration.Branch.Name));
            Assert.DoesNotContain(Device.Screen.Skip(before), s => s.StartsWith("Alert"));
            // Relaunching with kept data checks the registration was stored, not just held in
            // memory.
            PhoneApp.Launch(keepData: true);
            Assert.Equal(registration.Key, Assert.Single(Settings.RegistrationList).Key);
        }

        [Theory]
        [InlineData("7911 123999", null, "Alert: No Clubs found.")]
        [InlineData("7911 123457", "000000", "Alert: Failed to validate code.")]
        public void AddByPhoneAlertsAnUnknownNumberOrAWrongCode(string number, string code, string alert)
        {
            Start();
            Tap("AddButton");
            var page = Screen.Page;
            var picker = PhoneApp.Find<Picker>(page, "countryPicker");
            PhoneApp.Do(() => picker.SelectedItem = "+44");
            Assert.True(Type(page, "numberEntry", number));
            Tap("VerifyButton");
            // Only the wrong-code case reaches the SMS page; page is reassigned so the later
            // checks look at the page that raised the alert.
            if (code != null)
            {
                page = Assert.IsType<VerifySmsCodePage>(Screen.Page);
                Assert.True(Type(page, "codeEntry", code));
                Tap("VerifyButton");
            }

            Assert.Contains(Device.Screen, s => s.StartsWith(alert));
            // After either alert the app stays on the same page and stores nothing.
            Assert.Same(page, Screen.Page);
            Assert.Empty(Settings.RegistrationList);

            // The close label shows the theme's close icon, and a tap on it leaves the page.
            var close = Host.OnMain(() => PhoneApp.Descendants(page).OfType<Label>().Single(l => l.Text == "\uf00d"));
            PhoneApp.Do(() => ((TapGestureRecognizer)close.GestureRecognizers[0]).SendTapped(close));
            Assert.NotSame(page, Screen.Page);
        }

        [Fact]
        public void DatedDebugCodeSwitchesEnvironmentAndLoadsThatClubsLook()
        {
            Start();
            Tap("AddButton");
            var page = Screen.Page;
            // The number is the current day, month, year and hour with 00 minutes, followed by 22;
            // no country is picked first.
            Assert.True(Type(page, "numberEntry", DateTime.Now.ToString("ddMMyyyyHH00") + "22"));
            Tap("VerifyButton");

            Assert.Equal("UAT", GlobalSettings.CurrentEnvironment);
            Assert.IsType<RegistrationListPage>(Screen.Page);
            Assert.Contains("Add Player", Screen.Texts);
        }

        [Fact]
        public void AddByQrRegistersTheScannedToken()
        {
            Start();
            AddByQr(Server.RegistrationToken(Server.Member(1)));

            Assert.IsType<RegistrationListPage>(Screen.Page);
            Assert.Equal("Jane Smith", Assert.Single(Settings.RegistrationList).Name);

            // Refused, the camera gives AddClubPage no scanner.
            Start();
            // The refusal is set after Start relaunches the app, so it applies to the camera
            // request that AddButton makes.
            Device.PermissionAnswers[CameraPermission] = false;
            Tap("AddButton");
            Assert.IsType<AddClubPage>(Screen.Page);
            Assert.DoesNotContain("or scan the QR code from your club.", Screen.Texts);
        }

        [Fact]
        public void LoginPageScanRegistersTheScannedToken()
        {
            Start();
            var login = Host.OnMain(() => new LoginPage());
            PhoneApp.Do(() => App.NavigationPage.PushAsync(login));
            var scan = Buttons(login).First(b => b.Text == "Scan");
            // The click is posted and the scanner page awaited with WaitFor.
            Phone.Post(() => scan.SendClicked());
            WaitFor(() => Screen.Page as ZXingScannerPage);

            // Presenting the token must report 1, as in AddByQr; Idle then lets the app finish
            // registering before the checks.
            Assert.Equal(1, Camera.Present(Server.RegistrationToken(Server.User(3))));
            PhoneApp.Idle();

            Assert.Same(login, Screen.Page);
            Assert.Equal("Morgan Manager", Assert.Single(Settings.RegistrationList).Name);

            // Leaving the scanner with the back button ends the scan with nothing scanned.
            Task<string> scanning = null;
            // The scan task is captured inside the posted call so the test can wait on it after
            // pressing Back.
            Phone.Post(() => scanning = new ScanQr(login).Scan());
            WaitFor(() => Screen.Page as ZXingScannerPage);
            PhoneApp.Back();
            // Up to five seconds are allowed for Back to end the scan, and its result must be
            // null.
            Assert.True(scanning.Wait(5000));
            Assert.Null(scanning.Result);
            Assert.Same(login, Screen.Page);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void DebugButtonRegistersItsFixedUserWhenEnabled(bool enabled)
        {
            Start();
            // User 1 is re-enabled in finally so a failing tap cannot leave it disabled for other
            // tests.
            Server.User(1).Enabled = enabled;
            try
            {
                Tap("DebugButton");
            }
            finally
            {
                Server.User(1).Enabled = true;
            }

            // A disabled user must leave the list empty; an enabled one gives a single DEV
            // registration for Alex Admin.
            Assert.Equal(enabled ? new[] { ("Alex Admin", "DEV") } : new (string, string)[0],
                Settings.RegistrationList.Select(r => (r.Name, r.Environment)));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void OpeningARegistrationSignsInAndShowsTheClub(bool user)
        {
            Start();
            Device.NewPushToken("fcm-token-" + user);
            // WaitFor needs a reference type, so an empty ARN is turned into null to keep polling
            // until the endpoint is set.
            WaitFor(() => string.IsNullOrEmpty(Settings.SnsEndpointArn) ? null : Settings.SnsEndpointArn);
            if (user) Tap("DebugButton");
            else AddByQr(Server.RegistrationToken(Server.Member(1)));
            var registration = Settings.RegistrationList.Single();

            var list = List();
            PhoneApp.Do(() => list.Tap(registration));

            // Opening the registration writes its key into the endpoint's CustomUserData
            // attribute.
            Assert.Equal(registration.Key, Server.SnsEndpoints[Settings.SnsEndpointArn].Attributes["CustomUserData"]);
            Assert.Contains("android.permission.READ_CALENDAR", Device.PermissionsAsked);
            Assert.Contains("android.permission.WRITE_CALENDAR", Device.PermissionsAsked);
            var signedIn = Server.FindSession(Settings.SessionId);
            // A user sign-in sets only UserId 1 and a member sign-in sets only MemberId 1.
            Assert.Equal(user ? 1 : (int?)null, signedIn.UserId);
            Assert.Equal(user ? null : (int?)1, signedIn.MemberId);
            Assert.Contains(Server.RegisteredEndpoints, e => e.Endpoint == Settings.SnsEndpointArn && (user ? e.UserId == 1 : e.MemberId == 1));
            var shown = Screen.ShownPages;
            if (user)
            {
                var root = Assert.Single(shown.OfType<RootPage>());
                Assert.Equal(new[] { "Members", "Bookings", "Reports" }, root.HeaderMenu.HeaderMenuItems.Select(i => i.Name));
            }
            else
            {
                Assert.Single(shown.OfType<HomePage>());
                Assert.Empty(shown.OfType<RootPage>());
            }
        }

        [Theory]
        [InlineData(1, "Jane Smith", "100001")]
        [InlineData(2, "No Card Registered", null)]
        public void SwipeRightShowsTheCardPopup(int memberId, string name, string card)
        {
            Start();
            AddByQr(Server.RegistrationToken(Server.Member(memberId)));

            TapSwipe(Settings.RegistrationList.Single(), SwipeDirection.Right);

            Assert.IsType<ShowQrCodePage>(Screen.Page);
            // Null entries are filtered out, so member 2 must show exactly one text, "No Card
            // Registered", and member 1 its name and card number.
            Assert.Equal(new[] { name, card }.Where(t => t != null), Screen.Texts);
        }

        [Fact]
        public void SwipeLeftDeletesTheRegistration()
        {
            Start();
            AddByQr(Server.RegistrationToken(Server.Member(1)));
            AddByQr(Server.RegistrationToken(Server.Member(2)));
            var jane = Settings.RegistrationList.Single(r => r.Name == "Jane Smith");

            TapSwipe(jane, SwipeDirection.Left);

            // The list view itself must hold only John Brown, before the relaunch checks the
            // stored list as well.
            Assert.Equal("John Brown", Assert.Single(List().Items.Cast<BrameTix.Interfaces.Models.App.Registration>()).Name);
            PhoneApp.Launch(keepData: true);
            Assert.Equal("John Brown", Assert.Single(Settings.RegistrationList).Name);
        }

        // ---- a person's hands ----

        static void Start()
        {
            PhoneApp.Launch();
            Assert.IsType<RegistrationListPage>(Screen.Page);
        }

        static void Tap(string name)
        {
            PhoneApp.Tap(PhoneApp.Find<Button>(Screen.Page, name));
        }

        /// <summary>
        /// Types into an entry key by key and says whether the page's Verify button is then enabled.
        /// </summary>
        static bool Type(Page page, string entry, string text)
        {
            var box = PhoneApp.Find<Entry>(page, entry);
            PhoneApp.Do(() =>
            {
                // Each prefix is set in turn, so "abc" becomes "a", "ab", then "abc", as if typed
                // key by key; empty text sets nothing.
                for (var i = 1; i <= text.Length; i++) box.Text = text.Substring(0, i);
            });
            var verify = PhoneApp.Find<Button>(page, "VerifyButton");
            // Verify's IsEnabled is read on the main thread after all typing has been applied.
            return Host.OnMain(() => verify.IsEnabled);
        }

        static void AddByQr(string token)
        {
            Tap("AddButton");
            Assert.IsType<AddClubPage>(Screen.Page);
            // The token is presented to the camera while AddClubPage is shown, and Idle waits for
            // the registration to finish.
            Assert.Equal(1, Camera.Present(token));
            PhoneApp.Idle();
        }

        static SfListView List() => PhoneApp.Find<SfListView>(Screen.Page, "listView");

        /// <summary>
        /// Swipes a list item and taps the icon the swipe uncovers.
        /// </summary>
        static void TapSwipe(object item, SwipeDirection direction)
        {
            var list = List();
            // Swipe returns the view it uncovered, which is searched on the main thread.
            var view = Host.OnMain(() => list.Swipe(item, direction));
            // Single requires exactly one descendant view with gesture recognizers, taken to be
            // the icon; none or several make it throw.
            var icon = Host.OnMain(() => PhoneApp.Descendants(view).OfType<View>().Single(v => v.GestureRecognizers.Any()));
            PhoneApp.Do(() => icon.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(icon));
        }

        static IEnumerable<Button> Buttons(Element element) => Host.OnMain(() => PhoneApp.Descendants(element).OfType<Button>().ToList());

        static T WaitFor<T>(Func<T> read) where T : class
        {
            // Polls up to 300 times with 50 ms pauses, about fifteen seconds, and returns the
            // first non-null value.
            for (var i = 0; i < 300; i++)
            {
                var value = read();
                if (value != null) return value;
                Thread.Sleep(50);
            }

            // Reaching here means the read stayed null for every attempt.
            throw new TimeoutException("waited in vain");
        }
    }
}
