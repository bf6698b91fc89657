/*
 * Exercises the join browser, the member portal web view and the staff menu against pages served
 * by the test server. Tests launch the app and reach a BrowserPage through the Join button, or a
 * HomePage through OpenPortal. Web fetches the native Android web view behind the Forms view, and
 * Tap follows a link by its anchor id in the page's HTML, or by a URL used as given, then waits
 * for the app to settle. Results are read from the screen, the started intents, the dialogs shown,
 * the calendar plugin and the server's own records.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Acr.UserDialogs;
using Android;
using Android.Content;
using Autofac;
using BrameTix.Interfaces.Models.UI;
using BrameTix.Mobile;
using BrameTix.Mobile.Controls;
using BrameTix.Mobile.Droid;
using BrameTix.Mobile.Helpers;
using BrameTix.Mobile.Models;
using BrameTix.Mobile.Pdf;
using BrameTix.Mobile.Views.Registration;
using BrameTix.Mobile.Views.Security;
using Newtonsoft.Json;
using Plugin.Calendars;
using Plugin.Calendars.Abstractions;
using Syncfusion.ListView.XForms;
using Syncfusion.SfPdfViewer.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using Device = Android.Device;
using WebView = Android.Webkit.WebView;

namespace BrameTix.Tests
{
    /// <summary>
    /// Jobs 7-9: the join/register browser, the portal web view and the staff menu, on the
    /// stand-in site; a link tap is the phone's web view asking the app's renderer.
    /// </summary>
    public class PortalJobTests
    {
        /// <summary>
        /// The test server's base URL. Expected page URLs are built from it.
        /// </summary>
        static string Site => PhoneApp.Server.Url;

        /// <summary>
        /// Starts the app and opens the account the token registers, as the Navigator does.
        /// </summary>
        static HomePage OpenPortal(string token)
        {
            PhoneApp.Launch();
            // Register returns the new registration, which NavigateToRegistration then opens. Both
            // run in one posted lambda, so the test waits once for the whole sequence.
            PhoneApp.Do(async () =>
            {
                var navigator = Bootstrapper.Container.Resolve<Navigator>();
                await navigator.NavigateToRegistration(await navigator.Register(token));
            });
            return Assert.IsType<HomePage>(Screen.Page);
        }

        /// <summary>
        /// Member 1's registration token opens the portal used by most tests here.
        /// </summary>
        static HomePage OpenJane() => OpenPortal(PhoneApp.Server.RegistrationToken(PhoneApp.Server.Member(1)));

        /// <summary>
        /// The renderer's Control is the Android web view whose Html, Url and TapLink these tests
        /// use.
        /// </summary>
        static WebView Web(FormsWebView view) => ((FormsWebViewRenderer)Screen.GetRenderer(view)).Control;

        /// <summary>
        /// Taps the page's link with this id, or a link to this href.
        /// </summary>
        static void Tap(WebView web, string link)
        {
            // Finds an anchor written as id="..." immediately followed by href="...". For link
            // "share", the href is taken from id="share" href="...".
            var match = Regex.Match(web.Html, $"id=\"{link}\" href=\"([^\"]*)\"");
            // A link with a colon, such as a full URL or geo:51.5,-0.1, is tapped as given. Any
            // other link must match an anchor id, or the test fails with the link as its message.
            Assert.True(link.Contains(':') || match.Success, link);
            // The href is HTML-decoded so that entities such as &amp; in a query become the
            // characters the web view follows.
            web.TapLink(link.Contains(':') ? link : WebUtility.HtmlDecode(match.Groups[1].Value));
            PhoneApp.Idle();
        }

        /// <summary>
        /// Takes the newest "Alert: " entry on the phone's screen, or null if there is none. Index
        /// 1 of the split is the text between the first ": " and any second one, so "Alert: Cannot
        /// open web page." yields "Cannot open web page."
        /// </summary>
        static string LastAlert => Device.Screen.LastOrDefault(s => s.StartsWith("Alert: "))?.Split(": ")[1];

        [Fact]
        public void JoinNowRegistersTheMemberTheSiteCreated()
        {
            PhoneApp.Launch();
            PhoneApp.Tap(PhoneApp.Find<Xamarin.Forms.Button>(Screen.Page, "JoinButton"));
            var web = Web(Assert.IsType<BrowserPage>(Screen.Page).Browser);
            // Join opens the online joining page inside the app's own web view.
            Assert.Equal(Site + "/Branch.mvc/RedirectToOnlineJoining/1", web.Url);

            // Submitting the join form: the site redirects to cmgoback/register-member/{token}.
            var action = Regex.Match(web.Html, "id=\"join-form\" method=\"get\" action=\"([^\"]*)\"").Groups[1].Value;
            // The form's method is get, so its fields are added to the action as a query string.
            Tap(web, action + "?name=Sam+Green&phone=07700+900999");

            Assert.IsType<RegistrationListPage>(Screen.Page);
            // The server is searched by the international form of the number typed into the form.
            var member = PhoneApp.Server.MembersWithPhone("+447700900999", 1).Single();
            // The new registration carries the server member's key and the name entered on the
            // form.
            Assert.Contains(Settings.RegistrationList, r => r.Member?.MemberKey == member.MemberKey && r.Name == "Sam Green");
        }

        [Theory]
        [InlineData("terms", "Chrome")]
        [InlineData("website", "Chrome")]
        [InlineData("goback", null)]
        [InlineData("https://www.riverside.example/about#team", "Chrome")]
        [InlineData("https://www.riverside.example/?from=appsite.example", "Chrome")]
        public void BrowserPageLinkRules(string link, string app)
        {
            // Rows: the terms and website links, and both off-site URLs, go to an external browser
            // app and leave BrowserPage open. This includes the URL whose query only mentions
            // another host. goback starts nothing and returns to the list.
            PhoneApp.Launch();
            PhoneApp.Tap(PhoneApp.Find<Xamarin.Forms.Button>(Screen.Page, "JoinButton"));
            var web = Web(((BrowserPage)Screen.Page).Browser);
            Tap(web, link);

            // SingleOrDefault fails if several intents started. It gives null when none did, which
            // matches the goback row.
            Assert.Equal(app, Device.StartedIntents.SingleOrDefault()?.Handler.Label);
            Assert.Equal(app == null ? typeof(RegistrationListPage) : typeof(BrowserPage), Screen.Page.GetType());
            // Whichever way the link was handled, the in-app web view never leaves the join page.
            Assert.Equal(Site + "/Branch.mvc/RedirectToOnlineJoining/1", web.Url);
        }

        [Fact]
        public void BrowserPageKeepsHistoryOfOnSiteLinksButNotAnchors()
        {
            PhoneApp.Launch();
            PhoneApp.Tap(PhoneApp.Find<Xamarin.Forms.Button>(Screen.Page, "JoinButton"));
            var web = Web(((BrowserPage)Screen.Page).Browser);
            // register is an on-site link and is recorded in history. totop only adds the #top
            // anchor to that URL and is not recorded.
            Tap(web, "register");
            Tap(web, "totop");
            Assert.Equal(Site + "/Branch.mvc/RedirectToRegister/1#top", web.Url);

            // The first back skips the anchor entry and returns to the join page. The second back
            // has no history left and pops BrowserPage.
            PhoneApp.Back();
            Assert.Equal(Site + "/Branch.mvc/RedirectToOnlineJoining/1", web.Url);
            PhoneApp.Back();
            Assert.IsType<RegistrationListPage>(Screen.Page);
        }

        [Fact]
        public void PortalOpensWithTheSessionSharesShowsTheCardAndDownloads()
        {
            var home = OpenJane();
            var web = Web(home.Browser);
            // The portal page is served under the member's session, so it shows that member's
            // name.
            Assert.Contains("<p id=\"member\">Jane Smith</p>", web.Html);

            Tap(web, "share");
            // Share starts one intent. Its title is the club name, and the intent nested in
            // ExtraIntent carries the invitation text and the join URL.
            var share = Device.StartedIntents.Single().Intent;
            Assert.Equal("Riverside Sports Club", share.GetStringExtra(Intent.ExtraTitle));
            Assert.Equal("Join me at Riverside Sports Club\n" + Site + "/Branch.mvc/RedirectToOnlineJoining/1",
                ((Intent)share.Extras.Get(Intent.ExtraIntent)).GetStringExtra(Intent.ExtraText).Replace("\r", ""));

            Tap(web, "qrcode");
            Assert.IsType<ShowQrCodePage>(Screen.Page);
            // The QR page's texts are exactly the member's name followed by a number, in that
            // order.
            Assert.Equal(new[] { "Jane Smith", "100001" }, Screen.Texts);
            PhoneApp.Back();

            // A report opens in the PDF viewer page, released when HomePage shows again.
            Tap(web, "report");
            // The report opens in the app's own viewer page, with a one-page document loaded.
            var viewer = PhoneApp.Find<SfPdfViewer>(Assert.IsType<PdfViewer>(Screen.Page), "pdfViewerControl");
            Assert.Equal((true, 1), (viewer.IsDocumentLoaded, viewer.PageCount));
            // The most recent progress dialog reached 100 percent and is no longer showing.
            var progress = UserDialogs.Shown.Last(d => d.Kind == "Progress");
            Assert.Equal(("Downloading", 100, false), (progress.Title, progress.PercentComplete, progress.IsShowing));
            PhoneApp.Back();
            Assert.Same(home, Screen.Page);
            // The same viewer instance is checked after back, so its document must have been
            // unloaded.
            Assert.False(viewer.IsDocumentLoaded);

            // Another file goes to the phone's viewer, which reads it through the app's provider.
            Tap(web, "attachment-1");
            // Content and Error record what the external viewer read from the file the app handed
            // over. A null Error means the read succeeded.
            var viewed = Device.StartedIntents.Last();
            Assert.Equal("Viewer", viewed.Handler.Label);
            Assert.Null(viewed.Error);
            Assert.StartsWith("Riverside timetable\n", Encoding.UTF8.GetString(viewed.Content));
            Assert.Same(home, Screen.Page);

            // A file without an extension is offered to the viewer as any type.
            var notes = System.IO.Path.Combine(Phone.FilesDirectory, "notes");
            System.IO.File.WriteAllText(notes, "Bring a towel");
            // The file is written into the phone's files directory, and OpenDocument is called
            // with a null second argument.
            PhoneApp.Do(() => DependencyService.Resolve<BrameTix.Mobile.Interfaces.INativeService>().OpenDocument(notes, null));
            var opened = Device.StartedIntents.Last();
            Assert.Equal(("*/*", "Bring a towel"), (opened.Intent.Type, Encoding.UTF8.GetString(opened.Content)));
        }

        [Theory]
        [InlineData("website", "Chrome", null)]
        [InlineData("email", "Gmail", null)]
        [InlineData("geo:51.5,-0.1", null, "Cannot open web page.")]
        public void PortalHandsOffSiteLinksAndOtherSchemesToThePhone(string link, string app, string alert)
        {
            // Rows: website and email go to the matching phone app. A geo: link has no handler and
            // shows an alert instead. In every row, HomePage and its URL stay the same.
            var web = Web(OpenJane().Browser);
            var url = web.Url;
            Tap(web, link);

            Assert.Equal(app, Device.StartedIntents.SingleOrDefault()?.Handler.Label);
            Assert.Equal(alert, LastAlert);
            Assert.IsType<HomePage>(Screen.Page);
            // The portal web view itself never navigates for these links.
            Assert.Equal(url, web.Url);
        }

        [Fact]
        public void PortalHistoryBackGobackAndLogout()
        {
            var web = Web(OpenJane().Browser);
            var home = web.Url;

            // An anchor is not recorded: back goes to the page before it.
            Tap(web, "menu-2");
            Tap(web, "totop");
            Assert.Equal(Site + "/Member.mvc/List#top", web.Url);
            PhoneApp.Back();
            Assert.Equal(home, web.Url);

            // cmgoback walks the history too.
            Tap(web, "menu-2");
            Tap(web, "menu-4");
            // After two menu pages, goback returns to the first of them rather than the start
            // page, so it steps back exactly one entry.
            Tap(web, "goback");
            Assert.Equal(Site + "/Member.mvc/List", web.Url);
            Assert.IsType<HomePage>(Screen.Page);

            // cmlogout leaves however much history there is.
            Tap(web, "logout");
            Assert.IsType<RegistrationListPage>(Screen.Page);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ATimetableCalendarLinkAddsTheBookingToTheFirstEditableCalendar(bool phoneHasCalendar)
        {
            // Opened from the list, which asks for the calendar permissions.
            PhoneApp.Launch();
            // The calendar plugin is reset so that the Single checks below see only what this test
            // creates.
            CrossCalendars.Reset();
            PhoneApp.Do(async () => await Bootstrapper.Container.Resolve<Navigator>().Register(PhoneApp.Server.RegistrationToken(PhoneApp.Server.Member(1))));
            var list = PhoneApp.Find<SfListView>(Screen.Page, "listView");
            // The registration is opened by tapping its list row, not through OpenPortal.
            PhoneApp.Do(() => list.Tap(Settings.RegistrationList.Single()));
            var web = Web(Assert.IsType<HomePage>(Screen.Page).Browser);
            // With no calendar on the phone, the app creates one named after the app's own label.
            // Otherwise it uses the existing Personal calendar. Either way exactly one calendar
            // exists afterwards.
            if (phoneHasCalendar)
            {
                PhoneApp.Do(async () => await CrossCalendars.Current.AddOrUpdateCalendarAsync(new Calendar { AccountName = "Personal" }));
            }

            Tap(web, "menu-5");
            // calendar-2 on the timetable page carries a booking. The event gets its name and a
            // one-hour span, and the web view stays on the timetable.
            Tap(web, "calendar-2");

            var calendar = Assert.Single(CrossCalendars.Calendars);
            Assert.Equal(phoneHasCalendar ? "Personal" : Phone.AppLabel, calendar.AccountName);
            var added = Assert.Single(CrossCalendars.EventsOf(calendar.ExternalID));
            Assert.Equal(("Swimming", new DateTime(2030, 5, 8, 19, 0, 0), new DateTime(2030, 5, 8, 20, 0, 0)), (added.Name, added.Start, added.End));
            Assert.Contains(UserDialogs.Shown, d => d.Message == "Booking added to calendar.");
            Assert.Equal(Site + "/Booking.mvc/Timetable", web.Url);

            // A booking that ends before it starts is refused by the calendar.
            var booking = JsonConvert.SerializeObject(new CalendarEntry { Name = "Swimming", StartDate = added.End, EndDate = added.Start });
            Tap(web, "cmcalendar://add/?" + Convert.ToBase64String(Encoding.UTF8.GetBytes(booking)));
            Assert.Contains(UserDialogs.Shown, d => d.Message == "Failed to add booking to calendar.");
            // The refused booking adds nothing, so the calendar still holds only the first event.
            Assert.Single(CrossCalendars.EventsOf(calendar.ExternalID));
        }

        [Fact]
        public void ASecondDownloadWhileOneRunsIsIgnoredAndAFailedOneAlerts()
        {
            var home = OpenJane();
            var web = Web(home.Browser);
            var report = Regex.Match(web.Html, "id=\"report\" href=\"([^\"]*)\"").Groups[1].Value;
            // The first tap goes straight to the web view without waiting, so the second tap
            // arrives while the first download is still running.
            web.TapLink(report);
            Tap(web, report);
            // Only one progress dialog appeared and only one viewer page was pushed, so the
            // overlapping tap was dropped.
            Assert.Single(Device.Screen, s => s == "Progress: Downloading");
            Assert.Equal(new[] { "RegistrationListPage", "HomePage", "PdfViewer" },
                Host.OnMain(() => App.NavigationPage.Navigation.NavigationStack.Select(p => p.GetType().Name).ToArray()));
            PhoneApp.Back();

            // Another club's attachment is not served to this session.
            Tap(web, Site + "/FileAttachment.mvc/Download/2");
            // The refused download shows this alert and pushes no viewer, so HomePage stays on
            // top.
            Assert.Equal("Error downloading document.", LastAlert);
            Assert.Same(home, Screen.Page);

            // Once the session has ended, the site's sign-in page is not taken for the report.
            PhoneApp.Server.Sessions.TryRemove(Settings.SessionId, out _);
            // Counting the screen entries first lets the check look only at what this tap adds.
            var shown = Device.Screen.Count;
            Tap(web, report);
            Assert.Contains(Device.Screen.Skip(shown), s => s.StartsWith("Alert: Error downloading document."));
            // No intent starts, so the sign-in page was not handed to a viewer as a document.
            Assert.Empty(Device.StartedIntents);
        }

        [Fact]
        public void RootPageMenuSetsTheHomePageTitleAndUrlAndTheNavBarOpensIt()
        {
            // User 1's token opens an account whose current navigation page is a RootPage with a
            // menu in its master.
            var home = OpenPortal(PhoneApp.Server.RegistrationToken(PhoneApp.Server.User(1)));
            var root = Assert.IsType<RootPage>(Host.OnMain(() => App.NavigationPage.CurrentPage));
            var list = PhoneApp.Find<ListView>(Assert.IsType<MainMenuPage>(Host.OnMain(() => root.Master)), "menuCategories");
            var groups = (ITemplatedItemsList<Cell>)list.TemplatedItems;
            // Each menu group is rendered as "Header: item, item". The three groups must appear in
            // this order, with these items.
            Assert.Equal(new[] { "Members: Member List, Add Member", "Bookings: Timetable, Classes", "Reports: Attendance" },
                Host.OnMain(() => Enumerable.Range(0, groups.Count).Select(groups.GetGroup).Select(g =>
                    ((HeaderMenuItem)g.HeaderContent.BindingContext).Name + ": " + string.Join(", ", g.Select(c => ((HeaderMenuItem)c.BindingContext).Name))).ToArray()));
            var web = Web(home.Browser);
            // The nav bar is the first child of BgStack, a ContentView wrapping a StackLayout
            // whose children are the icons. Index 0 opens the menu, and index 2 toggles the search
            // bar.
            var bar = Host.OnMain(() => ((StackLayout)((ContentView)home.FindByName<StackLayout>("BgStack").Children[0]).Content).Children);
            void TapIcon(int index) => PhoneApp.Do(() => ((TapGestureRecognizer)bar[index].GestureRecognizers[0]).SendTapped(bar[index]));
            bool Presented() => Host.OnMain(() => root.IsPresented);

            Assert.False(Presented());
            TapIcon(0);
            Assert.True(Presented());
            // Group 1, row 0 is Timetable. Tapping it sets the page title and the web URL, and
            // closes the menu.
            PhoneApp.Do(() => list.NotifyRowTapped(1, 0));
            Assert.Equal(("Timetable", Site + "/Booking.mvc/Timetable", false), (Screen.Title, web.Url, Presented()));
            Assert.Contains("<h1 id=\"top\">Timetable</h1>", web.Html);

            TapIcon(0);
            PhoneApp.Do(() =>
            {
                // The tap goes to the header of group 2, Reports, which opens that section's index
                // page and closes the menu.
                var header = (StackLayout)((ContentView)((ViewCell)groups.GetGroup(2).HeaderContent).View).Content;
                ((TapGestureRecognizer)header.GestureRecognizers[0]).SendTapped(header);
            });
            Assert.Equal(("Reports", Site + "/Reporting.mvc/Index", false), (Screen.Title, web.Url, Presented()));

            // The search icon toggles the search bar.
            var search = PhoneApp.Find<SearchBar>(home, "SearchBar");
            // The same icon shows the search bar on the first tap and hides it on the second.
            TapIcon(2);
            Assert.True(Host.OnMain(() => search.IsVisible));
            TapIcon(2);
            Assert.False(Host.OnMain(() => search.IsVisible));
        }
    }
}
