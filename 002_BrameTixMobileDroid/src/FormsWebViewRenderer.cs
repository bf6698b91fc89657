using System.ComponentModel;
using Android.Content;
using Android.Webkit;
using BrameTix.Mobile.Controls;
using BrameTix.Mobile.Controls.Events.Inbound;
using BrameTix.Mobile.Droid;
using BrameTix.Mobile.Droid.Extras;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(FormsWebView), typeof(FormsWebViewRenderer))]

namespace BrameTix.Mobile.Droid
{
    /// <summary>
    /// Joins FormsWebView to the Android WebView: Uri changes load the page, and a navigation the
    /// user makes is cancelled when a NavigationStarted handler sets Cancel.
    /// </summary>
    public class FormsWebViewRenderer : ViewRenderer<FormsWebView, Android.Webkit.WebView>
    {
        public FormsWebViewRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// Called from MainActivity so the renderer's assembly is loaded before Forms looks for it.
        /// </summary>
        public static void Init()
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<FormsWebView> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement == null)
            {
                return;
            }

            if (Control == null)
            {
                var webView = new Android.Webkit.WebView(Context);
                webView.Settings.JavaScriptEnabled = true;
                webView.SetWebViewClient(new FormsWebViewClient(this));
                webView.SetWebChromeClient(new FormsWebViewChromeClient(e.NewElement, this, new Android.Widget.ProgressBar(Context)));
                SetNativeControl(webView);
            }

            LoadUri();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Uri following the page shown (OnPageStarted) loads nothing.
            if (e.PropertyName == FormsWebView.UriProperty.PropertyName && Element.Uri != Control.Url)
            {
                LoadUri();
            }
        }

        void LoadUri()
        {
            if (!string.IsNullOrEmpty(Element?.Uri))
            {
                Control.LoadUrl(Element.Uri);
            }
        }

        class FormsWebViewClient : WebViewClient
        {
            readonly FormsWebViewRenderer renderer;

            public FormsWebViewClient(FormsWebViewRenderer renderer)
            {
                this.renderer = renderer;
            }

            public override bool ShouldOverrideUrlLoading(Android.Webkit.WebView view, IWebResourceRequest request)
            {
                // Returning true cancels the navigation.
                var element = renderer.Element;
                var result = (NavigationRequestedDelegate)element.InvokeEvent(WebViewEventType.NavigationRequested,
                    new NavigationRequestedDelegate(element, request.Url.ToString()));
                return result.Cancel;
            }

            /// <summary>
            /// The element's Uri follows the page the web view shows, so setting Uri back to an
            /// earlier page (history, back) loads it again.
            /// </summary>
            public override void OnPageStarted(Android.Webkit.WebView view, string url, Android.Graphics.Bitmap favicon)
            {
                renderer.Element.Uri = url;
            }
        }
    }
}
