/*
 * Hosts a web view page that keeps its own stack of visited URLs and decides, for each navigation
 * the web view starts, whether to let it load, open it in the system browser or close the page.
 * The constructor hooks NavigationStarted and then calls SetUrl to load the target URL without
 * recording history. In-site links pass through the handler into SetUrl with navigate false, so
 * they are recorded while the web view loads them itself. OnBackButtonPressed pops that stack, and
 * GoBack falls back to Navigator.Pop when the stack is empty or the call is forced.
 */
using BrameTix.Mobile.Controls;
using BrameTix.Mobile.Controls.Events.Inbound;
using BrameTix.Mobile.Helpers;
using BrameTix.Mobile.Models;
using BrameTix.Mobile.Repositories;
using BrameTix.Mobile.ViewModel.Browser;
using BrameTix.Mobile.Views.Base;
using Griesoft.Xamarin.RatingGateway;
using Serilog;
using System;
using System.Collections.Generic;
using Autofac;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;

namespace BrameTix.Mobile
{
    public partial class BrowserPage : BaseContentPage
    {
        private string _currentUrl;
        UserContext userContext;

        public BrowserPage (string targetUrl)
        {
            InitializeComponent ();
            userContext = Bootstrapper.Container.Resolve<UserContext> ();

            BgStack.IsVisible = userContext.IsUser;
            NavigationPage.SetHasNavigationBar (this, false);
            
            BindingContext = new BrowserViewModel (targetUrl);
            
            WebView.NavigationStarted += WebView_OnNavigationStarted;
            
            SetUrl (targetUrl, false, true);
        }

        /// <summary>
        /// The checks run in a fixed order: a Terms.mvc link goes to the system browser even when
        /// it is on the site, and a cmgoback link is handled before any host comparison.
        /// </summary>
        private NavigationRequestedDelegate WebView_OnNavigationStarted (NavigationRequestedDelegate eventobj)
        {
            string url = eventobj?.Uri;
            string siteUrl = Repository.GetSiteUrl ();
            
            // A missing event or empty URL is passed back without being cancelled.
            if (eventobj == null || string.IsNullOrWhiteSpace (url))
            {
                return eventobj;
            }

            if (url.Contains ("Terms.mvc"))
            {
                UIHelper.OpenBrowser (new Uri (eventobj?.Uri));
                eventobj.Cancel = true;
                return eventobj;
            }
            
            // A cmgoback URL is a signal to leave the page, so it is always cancelled rather than
            // loaded.
            if (url.Contains ("//cmgoback"))
            {
                
                var memberTag = "//cmgoback/register-member/";

                if (url.Contains (memberTag))
                {
                    var loc = url.IndexOf (memberTag) + memberTag.Length;
                    string memberId = url.Substring (loc);
                    
                    // The page is only left after Navigator.Register completes, so a failed
                    // registration leaves the user on the page.
                    Device.BeginInvokeOnMainThread (async () =>
                    {
                        await UIHelper.Execute ("Registering", async () =>
                        {
                            await Navigator.Register (memberId);
                            GoBack (true);
                        });
                    });
                }
                else
                {
                    GoBack (true);    
                }
                
                eventobj.Cancel = true;
                return eventobj;
            }
            
            // About:blank and fragment links within the site load without being added to history.
            if (CheckUriForSpecialRef (url))
            {
                return eventobj;
            }

            if (!CheckUriForSiteUrl (url))
            {
                Log.ForContext<BrowserPage> ().Information ("Navigating to external {Url} siteUrl is " + siteUrl, eventobj?.Uri, siteUrl);
                try
                {
                    UIHelper.OpenBrowser (new Uri (eventobj?.Uri));
                }
                catch (Exception ex)
                {
                    Log.ForContext<BrowserPage> ().Error (ex, "Failed to navigate to external {Url}", eventobj?.Uri);
                }
                // The navigation is cancelled even when opening the system browser failed, so an
                // external page never loads inside the web view.
                eventobj.Cancel = true;
                return eventobj;
            }

            Log.ForContext<BrowserPage> ().Information ("Navigating to {Url}", eventobj?.Uri);
            
            // Navigate is false because the web view is already loading this URL; setting Uri
            // again would start a second navigation.
            SetUrl (eventobj?.Uri, true, false);
            
            return eventobj;
        }

        public void SetUrl (string url, bool storeHistory = true, bool navigate = true)
        {
            // Repeating the current URL does nothing, so reloads never push duplicate history
            // entries.
            if (_currentUrl == url)
            {
                return;
            }

            // The first URL loaded, when _currentUrl is still empty, is never pushed.
            if (storeHistory && !string.IsNullOrWhiteSpace (_currentUrl))
            {
                _history.Push (_currentUrl);
            }
            
            _currentUrl = url;
            
            if (navigate)
            {
                Browser.Uri = url;
                RatingGateway.Current?.Evaluate ("PageHits");    
            }
        }

        public FormsWebView Browser
        {
            get { return WebView; }
        }

        private Stack<string> _history = new Stack<string> ();

        protected override bool OnBackButtonPressed ()
        {
            if (_history.Count > 0)
            {
                // Loads the popped URL with storeHistory false, so going back does not push the
                // page being left.
                SetUrl (_history.Pop (), false);
                return true;
            }

            return base.OnBackButtonPressed ();
        }
        
        protected void GoBack (bool force = false)
        {
            if (force)
            {
                // Clearing history makes OnBackButtonPressed defer to the base page, and force
                // then calls Navigator.Pop anyway.
                _history.Clear();
            }

            if (!OnBackButtonPressed () || force)
            {
                Navigator.Pop ();
            }
        }

        private bool CheckUriForSpecialRef (string uri)
        {
            if (string.IsNullOrWhiteSpace (uri))
            {
                return true;
            }

            return uri == "about:blank" ||
                    uri == "#" ||
                    ((uri.EndsWith ("#") ||
                    uri.Contains ("#")) && CheckUriForSiteUrl (uri));
        }

        private bool CheckUriForSiteUrl (string uri)
        {
            var siteUri = Repository.GetSiteUrl ();

            if (uri.IndexOf ("://") < 0 || siteUri.IndexOf ("://") < 0)
            {
                return false;
            }

            siteUri = siteUri.Substring (siteUri.IndexOf ("://"));
            var uriSubstring = uri.Substring (uri.IndexOf ("://"));

            return (uriSubstring.StartsWith (siteUri) && (uriSubstring.Length == siteUri.Length || siteUri.EndsWith ("/") || "/?#".IndexOf (uriSubstring[siteUri.Length]) >= 0))
                || (Uri.TryCreate (uri, UriKind.Absolute, out var parsedUri) && (parsedUri.Host == "appsite.example" || parsedUri.Host.EndsWith (".appsite.example")));
        }
    }
}
