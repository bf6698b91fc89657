/*
 * Hosts the member site in a web view and turns certain navigations into native actions. The
 * constructor loads the site home address for the current session and user. Each navigation the
 * web view starts goes through WebView_OnNavigationStarted, which either cancels it in favour of
 * share, calendar, QR code, external browser, back or logout handling, passes document links to
 * CreateDownloadTask, or records it in the page's own history. SetUrl keeps that history as a
 * stack of earlier addresses, which OnBackButtonPressed and GoBack pop. Downloaded PDFs open in a
 * PdfViewer that OnAppearing destroys once this page shows again.
 */
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Net.Http;
using System.Windows.Input;
using Acr.UserDialogs;
using Autofac;
using BrameTix.Mobile.Controls;
using BrameTix.Mobile.Controls.Events.Inbound;
using BrameTix.Mobile.Helpers;
using BrameTix.Mobile.Interfaces;
using BrameTix.Mobile.Models;
using BrameTix.Mobile.Pdf;
using BrameTix.Mobile.Repositories;
using BrameTix.Mobile.ViewModel.Home;
using BrameTix.Mobile.Views.Base;
using BrameTix.Mobile.Views.Security;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrameTix.Mobile {
    public partial class HomePage : BaseContentPage
    {
        private IProgressDialog loadingDialog = null;
        /// <summary>
        /// Earlier addresses with the newest on top; SetUrl pushes onto it and OnBackButtonPressed
        /// pops from it.
        /// </summary>
        private Stack<string> _history = new Stack<string>();
        /// <summary>
        /// True while CreateDownloadTask runs, so a second document link is ignored rather than
        /// starting a parallel download.
        /// </summary>
        private bool downloading;
        private ICommand _searchCommand;
        /// <summary>
        /// Last address loaded or recorded; SetUrl compares against it to skip repeats.
        /// </summary>
        private string _currentUrl;
        private UserContext userContext;
        private Navigator navigator;
        private PdfViewer pdfViewer = null;
        private string targetUrl = null;

        public HomePage(string targetUrl = null) {
            this.InitializeComponent();
            userContext = Bootstrapper.Container.Resolve<UserContext>();
            navigator = Bootstrapper.Container.Resolve<Navigator>();
            BgStack.IsVisible = this.userContext.IsUser;
            NavigationPage.SetHasNavigationBar(this, false);
            this.BindingContext = new HomeViewModel();
            this.WebView.NavigationStarted += WebView_OnNavigationStarted;
            this.targetUrl = targetUrl;
            // _currentUrl is still null here, so this first load puts nothing on the history
            // stack.
            this.SetUrl(Repository.GetSiteHomeUrl(Settings.SessionId, Settings.UserId, targetUrl));
        }

        protected override void OnAppearing() {
            base.OnAppearing();

            // The page reappears after the user leaves a pushed PdfViewer, so the viewer is
            // released here.
            if (this.pdfViewer != null) {
                this.pdfViewer.Destroy();
                this.pdfViewer = null;
            }
		}


  #region ------- Object Overrides -------
        /// <summary>
        /// PublicationOnly lets racing threads each build a logger while only the first one built
        /// is kept.
        /// </summary>
        private static readonly System.Lazy<Serilog.ILogger> LazyAnotarLogger = new System.Lazy<Serilog.ILogger>(Serilog.Log.ForContext<HomePage>, System.Threading.LazyThreadSafetyMode.PublicationOnly);

        public FormsWebView Browser => this.WebView;

        /// <summary>
        /// The order of the checks matters: custom markers first, then other schemes, document
        /// links, in-page references, off-site addresses, and finally ordinary site pages, which
        /// are only recorded. Cancelling stops the web view from loading the address itself.
        /// </summary>
        private NavigationRequestedDelegate WebView_OnNavigationStarted(NavigationRequestedDelegate eventobj) {
            var uri = eventobj?.Uri;
            var siteUrl = Repository.GetSiteUrl();
            if (eventobj == null || string.IsNullOrWhiteSpace(uri)) {
                return eventobj;
            }
            // These prefix tests must come before the http test below, or these schemes would be
            // handed to LaunchUrl.
            if (uri.StartsWith("cmshare")) {
                UIHelper.LaunchShare(uri);
                eventobj.Cancel = true;
                return eventobj;
            }
            if (uri.StartsWith("cmcalendar")) {
                UIHelper.AddCalendar(uri);
                eventobj.Cancel = true;
                return eventobj;
            }
            // The suffix tests match their markers at the end of any address, whatever its scheme
            // or host.
            if (uri.EndsWith("cmgoback/")) {
                this.GoBack();
                eventobj.Cancel = true;
                return eventobj;
            }
            if (uri.EndsWith("cmlogout")) {
                // Forcing clears the history, so logout leaves the page instead of stepping back
                // through earlier site pages.
                this.GoBack(true);
                eventobj.Cancel = true;
                return eventobj;
            }
            if (uri.EndsWith("cmqrcode")) {
                this.Navigator.ShowPopup(new ShowQrCodePage(userContext.Member?.FullName, userContext.Member?.CardNumber));
                eventobj.Cancel = true;
                return eventobj;                
            }
            // Any other non-web scheme is handed to the platform.
            if (!uri.StartsWith("http")) {
                UIHelper.LaunchUrl(uri);
                eventobj.Cancel = true;
                return eventobj;
            }
            if (this.CheckUrlForNativeView(uri)) {
                eventobj.Cancel = true;
                return eventobj;
            }
            // Blank pages and same-site anchors load in place without adding a history entry.
            if (this.CheckUriForSpecialRef(uri)) {
                return eventobj;
            }
            // Off-site addresses open in the external browser; a malformed address only gets
            // logged, and the navigation is still cancelled.
            if (!this.CheckUriForSiteUrl(uri)) {
                LazyAnotarLogger.Value.ForContext("MethodName", "NavigationRequestedDelegate WebView_OnNavigationStarted(NavigationRequestedDelegate)").ForContext("LineNumber", 132).Information("Navigating to external {Url} siteUrl is " + siteUrl, eventobj?.Uri, siteUrl);

                try {
                    UIHelper.OpenBrowser(new System.Uri(eventobj?.Uri));
                }
                catch (System.Exception exception) {
                    LazyAnotarLogger.Value.ForContext("MethodName", "NavigationRequestedDelegate WebView_OnNavigationStarted(NavigationRequestedDelegate)").ForContext("LineNumber", 139).Error(exception, "Failed to navigate to external {Url}", eventobj?.Uri);
                }
                eventobj.Cancel = true;
                return eventobj;
            }
            LazyAnotarLogger.Value.ForContext("MethodName", "NavigationRequestedDelegate WebView_OnNavigationStarted(NavigationRequestedDelegate)").ForContext("LineNumber", 145).Information("Navigating to {Url}", eventobj?.Uri);
            // The web view is already loading this address, so it is only recorded; navigate false
            // avoids a second load while the previous address still goes on the stack.
            this.SetUrl(eventobj?.Uri, storeHistory: true, navigate: false);
            return eventobj;
        }

        /// <summary>
        /// Blank input counts as special, so callers let it through untouched.
        /// </summary>
        private bool CheckUriForSpecialRef(string uri) {
            if(string.IsNullOrWhiteSpace(uri)) {
                return true;
            }
            return uri == "about:blank" || uri == "#" || (uri.Contains("#") && this.CheckUriForSiteUrl(uri));
        }

        private bool CheckUriForSiteUrl(string uri) {
            var siteUrlwithoutProtocol = Repository.GetSiteUrl();
            if(uri.IndexOf("://") < 0 || siteUrlwithoutProtocol.IndexOf("://") < 0) {
                return false;
            }
            siteUrlwithoutProtocol = siteUrlwithoutProtocol.Substring(siteUrlwithoutProtocol.IndexOf("://"));
            var compareUri = uri.Substring(uri.IndexOf("://"));
            if (compareUri.StartsWith(siteUrlwithoutProtocol)) {
                // The boundary test stops "://site.test" from matching "://site.testing": the
                // match must end exactly, or the site URL must end in a slash, or the next
                // character must be '/', '?' or '#'.
                if (compareUri.Length == siteUrlwithoutProtocol.Length
                    || siteUrlwithoutProtocol.EndsWith("/")
                    || "/?#".IndexOf(compareUri[siteUrlwithoutProtocol.Length]) >= 0) {
                    return true;
                }
            }
            // Otherwise the address counts as on-site only if its host is one fixed host or a
            // subdomain of it.
            return System.Uri.TryCreate(uri, System.UriKind.Absolute, out var parsedUri)
                && (parsedUri.Host == "members-app.example" || parsedUri.Host.EndsWith(".members-app.example"));
        }

        private bool CheckUrlForNativeView(string url) {
            // Report printouts and file attachments are downloaded natively instead of shown in
            // the web view.
            if (url.Contains("Report.mvc/PrintReport") || url.Contains("FileAttachment.mvc/")) {
                this.CreateDownloadTask(url);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Being async void, nothing awaits it, so every failure is caught here and shown as an
        /// alert.
        /// </summary>
        public async void CreateDownloadTask(string urlToDownload) {
			if (this.downloading) {
				return;
			}
            this.downloading = true;
            IProgressDialog dialog = null;
            try {
                dialog = UserDialogs.Instance.Progress("Downloading");
                int receivedBytes = 0;
                int totalBytes = 0;
                using HttpClient client = new HttpClient(new HttpClientHandler());
                var isPdf = false;
                // The link is wrapped in the site home address with the session and user, as the
                // page load does.
                string url = Repository.GetSiteHomeUrl(Settings.SessionId, Settings.UserId, urlToDownload);
                using (var response = await client.GetAsync(url)) {
                    // An error status, such as the sign-in page of an ended session, is a failed
                    // download and not a document.
                    response.EnsureSuccessStatusCode();
                    using (var stream = await response.Content.ReadAsStreamAsync()) {
                        // The media type is upper-cased before the test, so "application/pdf"
                        // matches.
                        isPdf = response.Content.Headers.ContentType.MediaType != null ? response.Content.Headers.ContentType.MediaType.ToUpper().Contains("PDF") : false;
                        var ms = new System.IO.MemoryStream();
                        var buffer = new byte[4096];
                        totalBytes = System.Convert.ToInt32(stream.Length);
                        while (true) {
                            int bytesRead = await stream.ReadAsync(buffer, 0, buffer.Length);
                            if (bytesRead == 0) {
                                break;
                            }
                            await ms.WriteAsync(buffer, 0, bytesRead);
                            receivedBytes += bytesRead;
                            // Progress is the share of the reported length read so far: with 8192
                            // total bytes, after 4096 bytes, 100 / 8192 * 4096 gives 50.
                            dialog.PercentComplete = System.Convert.ToInt32(100 / (decimal)totalBytes * receivedBytes);
                        }
                        dialog.Hide();
                        var bytes = new byte[ms.Length];
                        var path = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "files");
                        if (!System.IO.Directory.Exists(path)) {
                            System.IO.Directory.CreateDirectory(path);
                        }
                        ms.Seek(0, System.IO.SeekOrigin.Begin);
                        await ms.ReadAsync(bytes, 0, bytes.Length);
                        // Every download uses this one file name, whatever its type, overwriting
                        // the previous document.
                        string documentPath = System.IO.Path.Combine(path, "Report.pdf");
                        await System.IO.File.WriteAllBytesAsync(documentPath, bytes);
                        if (isPdf) {
                            // Kept in the field so OnAppearing can destroy it after the user comes
                            // back.
                            this.pdfViewer = new PdfViewer(documentPath);
                            await this.Navigator.Push(this.pdfViewer);
                        }
                        else {
                            DependencyService.Resolve<INativeService>().OpenDocument(documentPath, ms);
                        }
                    }
                };
            }
            catch (System.Exception ex) {
                // The dialog may still be showing if the failure happened while reading.
                await UIHelper.ShowAlert(ex.Message, "Error downloading document.");
                dialog?.Hide();
            }
            finally {
                // Reset in every outcome, so a failed download does not block later ones.
                this.downloading = false;
                dialog?.Dispose();
            }
        }

        /// <summary>
        /// Repeating the current address does nothing, so no duplicate history entry appears.
        /// storeHistory pushes the previous address; navigate false records an address the web view
        /// is already loading.
        /// </summary>
        public void SetUrl(string url, bool storeHistory = true, bool navigate = true) {
            if (_currentUrl == url) {
                return;
            }

            if (storeHistory && !string.IsNullOrWhiteSpace(_currentUrl)) {
                _history.Push(_currentUrl);
            }

            _currentUrl = url;

            if (navigate) {
                this.Browser.Uri = url;
            }
        }

        /// <summary>
        /// Flips the search bar between shown and hidden.
        /// </summary>
        public void ToggleSearch() {
            this.SearchBar.IsVisible = !this.SearchBar.IsVisible;
        }

        protected override bool OnBackButtonPressed() {
            if (_history.Count > 0) {
                // storeHistory false keeps the address being left off the stack, so each back
                // press steps one page further back. Returning true consumes the hardware back
                // press.
                this.SetUrl(_history.Pop(), storeHistory: false);
                return true;
            }
            return base.OnBackButtonPressed();
        }

        /// <summary>
        /// Without force, the page is popped only when the history is empty. With force, the
        /// history is cleared first and the page is popped.
        /// </summary>
        protected void GoBack(bool force = false) {
            if (force) {
                _history.Clear();
            }
            // The non-short-circuit "|" makes OnBackButtonPressed run even when force is true.
            if(!this.OnBackButtonPressed() | force) {
                this.Navigator.Pop();
            }
        }
  #endregion
  }
}
