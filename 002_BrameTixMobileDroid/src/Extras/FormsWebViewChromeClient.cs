/*
 * Drives a native progress bar from WebView load progress and tells the Forms web view when a page
 * has loaded. Each progress update goes to the bar first, and reaching 100 raises
 * NavigationCompleted on the element.
 */
using Android.Webkit;
using BrameTix.Mobile.Controls;
using BrameTix.Mobile.Controls.Events.Inbound;
using Android.OS;
using Android.Widget;

namespace BrameTix.Mobile.Droid.Extras
{
    public class FormsWebViewChromeClient : WebChromeClient
    {
        private readonly ProgressBar progressBar;
        FormsWebView Element { get; set; }
        FormsWebViewRenderer Renderer { get; set; }

        public FormsWebViewChromeClient(FormsWebView element, FormsWebViewRenderer renderer, ProgressBar progressBar)
        {
            this.Element = element;
            this.Renderer = renderer;
            this.progressBar = progressBar;
        }

        public override void OnProgressChanged(WebView view, int newProgress)
        {
            base.OnProgressChanged(view, newProgress);
            // The animated SetProgress overload exists only from API 24 (N), so older devices set
            // Progress directly, without animation.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.N)
            {
                progressBar.SetProgress(newProgress, true);
            }
            else
            {
                progressBar.Progress = newProgress;
            }

            if (newProgress == 100)
            {
                // Passes the view's current URL and true to the handlers.
                Element.InvokeEvent(WebViewEventType.NavigationCompleted, new NavigationCompletedDelegate(Element, view.Url, true));
            }
        }
    }
}
