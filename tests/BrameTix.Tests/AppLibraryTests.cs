/*
 * Tests the mobile app library after a single shared start-up done in the static constructor.
 * Tests that build Xamarin.Forms objects run that work in a lambda passed to Host.OnMain and use
 * the value it returns. Tests that change process-wide state (stored registrations,
 * Phone.PackageName, environment variables) put it back afterwards, in a finally block or with
 * explicit removals, so later tests see what they expect.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using Android;
using BrameTix.Interfaces.Models.Branch;
using BrameTix.Interfaces.Models.Member;
using BrameTix.Interfaces.Models.Security;
using BrameTix.Interfaces.Models.UI;
using BrameTix.Mobile;
using BrameTix.Mobile.Controls;
using BrameTix.Mobile.Helpers;
using BrameTix.Mobile.Models;
using BrameTix.Mobile.Navigation;
using BrameTix.Mobile.Pdf;
using BrameTix.Mobile.Security;
using BrameTix.Mobile.Validators;
using BrameTix.Mobile.Views.Registration;
using BrameTix.Mobile.Views.Security;
using Xamarin.Forms;
using Xunit;

namespace BrameTix.Tests
{
    /// <summary>
    /// The app library set up as MainActivity does it: Forms.Init, Bootstrapper.Run and new App(null).
    /// </summary>
    public class AppLibraryTests
    {
        /// <summary>
        /// A static constructor runs once, before any test in this class first touches it, so
        /// Forms.Init and Bootstrapper.Run are not repeated for each test.
        /// </summary>
        static AppLibraryTests()
        {
            Forms.Init(null, null);
            Bootstrapper.Run(typeof(App).Assembly);
        }

        [Fact]
        public void EveryPageAndPopupOpens()
        {
            // The lambda returns 0 only because Host.OnMain hands back the lambda's value; this
            // test has nothing to return.
            Host.OnMain(() =>
            {
                var app = new App(null);
                Application.Current = app;
                // The new App's navigation root is the registration list, which both AddClubPage
                // instances below are given.
                var list = (RegistrationListPage)App.NavigationPage.RootPage;
                var pdfPath = Path.Combine(Phone.DataDirectory, "open.pdf");
                // The file exists, with a PDF header, before PdfViewer is built from its path.
                File.WriteAllText(pdfPath, "%PDF-1.4\n%%EOF\n");
                // The nested item ("Bookings" holding "Today") gives RootPage a submenu as well as
                // a top-level entry.
                var menu = new HeaderMenu { HeaderMenuItems = { new HeaderMenuItem { Name = "Bookings", Url = "/Bookings", HeaderMenuItems = { new HeaderMenuItem { Name = "Today", Url = "/Today" } } } } };
                var root = new RootPage(menu);
                var home = new HomePage();
                var pages = new Page[]
                {
                    list, new AddClubPage(list, true), new AddClubPage(list, false), new VerifySmsCodePage("+44", "7700900123"),
                    home, new BrowserPage("http://127.0.0.1/join"), root, new MainMenuPage(root, new NavigationService(root.Navigation, (p, a) => { }), home, new UserContext()),
                    new LoginPage(), new PdfViewer(pdfPath), new SettingsPage(), new CustomNavBarPage(), new SetupPinPage(), new ShowQrCodePage("Jane Smith", "100001"), new InAppBrowserCode(),
                };
                // The real check is that every constructor in the array returned without throwing.
                Assert.All(pages, p => Assert.NotNull(p));
                Assert.NotEmpty(new DarkTheme().Keys);
                ((PdfViewer)pages[9]).Destroy();
                return 0;
            });
        }

        [Fact]
        public void SettingsKeepDedupeAndRemoveRegistrationsAcrossAReload()
        {
            var branch = new Branch { BranchId = 1, PublicKey = Guid.NewGuid(), Name = "Riverside" };
            var member = new Member { MemberId = 7, MemberKey = Guid.NewGuid(), FullName = "Jane Smith" };
            var user = new User { UserId = 3, Name = "Admin" };
            // Stored registrations left by earlier runs are removed first so the list assertions
            // below start from empty.
            foreach (var r in Settings.RegistrationList.ToList()) Settings.RemoveRegistration(r.Key);

            var first = Settings.AddRegistration("PRD", branch, null, member);
            Settings.AddRegistration("PRD", branch, user);
            // The same member is added a second time, yet after the reload the list still holds
            // only two entries.
            Settings.AddRegistration("PRD", branch, null, member);
            // Reload clears the cached list, so the assertion reads what was actually stored.
            Reload();

            Assert.Equal(new[] { "Admin", "Jane Smith" }, Settings.RegistrationList.Select(r => r.Name));
            // first.Key belongs to the member's registration, so only the user's entry should
            // remain.
            Settings.RemoveRegistration(first.Key);
            Reload();
            Assert.Equal("Admin", Settings.RegistrationList.Single().Name);
            Assert.Equal(branch.PublicKey, Settings.RegistrationList.Single().Branch.PublicKey);
            // Removes the last entry so no registration outlives the test.
            Settings.RemoveRegistration(Settings.RegistrationList.Single().Key);
        }

        /// <summary>
        /// Drops the cached list, as a new start of the app does, so the stored JSON is read again.
        /// </summary>
        private static void Reload() =>
            typeof(Settings).GetField("_registrationList", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

        [Fact]
        public void RegistrationTokensRoundTripAndOtherTextIsRejected()
        {
            var token = "U|5ACE102D-AF60-42B3-BCAB-4CD7CFE5D9AC|1|2020-01-01|DEV".Encrypt();

            Assert.Equal("U|5ACE102D-AF60-42B3-BCAB-4CD7CFE5D9AC|1|2020-01-01|DEV", token.Decrypt());
            // The token uses only letters, digits, '_' and '-'.
            Assert.Matches("^[A-Za-z0-9_-]+$", token);
            // Text that was never encrypted must fail to decrypt; any exception type is accepted.
            Assert.ThrowsAny<Exception>(() => "U|5ACE102D|1".Decrypt());
            // Character 5 is replaced by 'B' if it was 'A' and by 'A' otherwise, so exactly one
            // character always changes.
            var tampered = token.Substring(0, 5) + (token[5] == 'A' ? 'B' : 'A') + token.Substring(6);
            // A one-character change must raise CryptographicException rather than decrypt to
            // different text.
            Assert.Throws<CryptographicException>(() => tampered.Decrypt());
        }

        [Theory]
        [InlineData("com.brametix.members.B42", 42)]
        [InlineData("com.brametix.members.42", 42)]
        [InlineData("com.brametix.mobile", -2)]
        [InlineData("com.brametix.myclub", -1)]
        [InlineData("com.brametix.other", null)]
        public void BranchIdComesFromThePackageName(string packageName, int? branchId)
        {
            // Phone.PackageName is shared state, so it is saved here and restored in the finally
            // block.
            var installed = Phone.PackageName;
            Phone.PackageName = packageName;
            try
            {
                Assert.Equal(branchId, GlobalSettings.GetAppBranchId());
            }
            finally
            {
                Phone.PackageName = installed;
            }
        }

        [Fact]
        public void EnvironmentUrlsFollowTheSettingAndUnknownEnvironmentsThrow()
        {
            // Both variables are saved and restored, so other tests see the values they started
            // with.
            var api = Environment.GetEnvironmentVariable("BRAMETIX_API_URL");
            var site = Environment.GetEnvironmentVariable("BRAMETIX_SITE_URL");
            try
            {
                // With both variables unset, the built-in URLs for each environment apply.
                Environment.SetEnvironmentVariable("BRAMETIX_API_URL", null);
                Environment.SetEnvironmentVariable("BRAMETIX_SITE_URL", null);
                Assert.Equal("https://api.membersportal.example", GlobalSettings.GetApiUrl("PRD"));
                Assert.Equal("https://uat.membersportal.example", GlobalSettings.GetSiteUrl("UAT"));
                // Once set, the variables win whatever environment name is asked for: "DEV" and
                // "PRD" both get the local URLs.
                Environment.SetEnvironmentVariable("BRAMETIX_API_URL", "http://127.0.0.1:5080");
                Environment.SetEnvironmentVariable("BRAMETIX_SITE_URL", "http://127.0.0.1:5081");
                Assert.Equal("http://127.0.0.1:5080", GlobalSettings.GetApiUrl("DEV"));
                Assert.Equal("http://127.0.0.1:5081", GlobalSettings.GetSiteUrl("PRD"));
                // Names are matched case-sensitively, so "prd" throws just as the unknown "TEST"
                // does.
                Assert.Throws<NotImplementedException>(() => GlobalSettings.GetApiUrl("prd"));
                Assert.Throws<NotImplementedException>(() => GlobalSettings.GetSiteUrl("TEST"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("BRAMETIX_API_URL", api);
                Environment.SetEnvironmentVariable("BRAMETIX_SITE_URL", site);
            }
        }

        [Fact]
        public void ToggleButtonSwapsItsOwnColoursWhenToggled()
        {
            var (plain, flash) = Host.OnMain(() =>
            {
                // Without colours of its own: toggled shows white on black.
                var plainButton = new ToggleButton { BindingContext = new object(), IsToggled = true };
                // A new binding context while toggled keeps the button's own pair.
                var flashButton = new ToggleButton { TextColor = Color.White, BackgroundColor = Color.Black.MultiplyAlpha(0.3), BindingContext = new object() };
                // The order matters: toggle on, swap the binding context while toggled, then
                // toggle off; the button must end with the colours it was given.
                flashButton.IsToggled = true;
                flashButton.BindingContext = new object();
                flashButton.IsToggled = false;
                return ((plainButton.TextColor, plainButton.BackgroundColor), (flashButton.TextColor, flashButton.BackgroundColor));
            });

            Assert.Equal((Color.White, Color.Black), plain);
            Assert.Equal((Color.White, Color.Black.MultiplyAlpha(0.3)), flash);
        }

        [Theory]
        [InlineData("+44", "7911123456", true)]
        [InlineData("+44", "12345", false)]
        [InlineData("+44", "", false)]
        [InlineData(null, "7700900123", false)]
        public void PhoneValidatorsJudgeTheCodeAndNumberTogether(string code, string number, bool valid)
        {
            var (numberValid, pickerValid) = Host.OnMain(() =>
            {
                var picker = new Picker { ItemsSource = new[] { "+44", "+61" } };
                var entry = new Entry();
                // The validators are wired crosswise: the number's validator reads the picker and
                // the picker's validator reads the entry, so both must reach the same verdict.
                var numberValidator = new PhoneNumberValidator { PhoneCodePicker = picker };
                var pickerValidator = new PhoneNumberPickerValidator { PhoneNumberEntry = entry };
                entry.Behaviors.Add(numberValidator);
                picker.Behaviors.Add(pickerValidator);
                // The picker is set before the entry's text, so both validators see the code when
                // the number changes; a null code makes even a well-formed number invalid.
                picker.SelectedItem = code;
                entry.Text = number;
                return (numberValidator.IsValid, pickerValidator.IsValid);
            });

            Assert.Equal(valid, numberValid);
            Assert.Equal(valid, pickerValid);
        }
    }
}
