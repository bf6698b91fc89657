using BrameTix.Mobile.Controls.Events.Inbound;
using System;
using System.Runtime.InteropServices;

namespace BrameTix.Mobile.Controls.Events.Outbound
{
    /// <summary>
    /// This is the type used to bridge between the WebViewRenderers (platform specific) and WebView (forms declaration)
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public class WebViewControlEventAbstraction
    {
        [FieldOffset(0)]
        public WebViewControlEventStub Source;

        [FieldOffset(0)]
        public WebViewControlDelegate Target;
    }

    public class WebViewControlEventStub
    {
    }
}

namespace BrameTix.Mobile.Controls.Events.Inbound
{
    public class NavigationRequestedDelegate : WebViewDelegate
    {
        /// <summary>
        /// Starts false until something sets it.
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// The Uri of the resource attempting to be loaded
        /// </summary>
        public string Uri { get; set; }

        /// <summary>
        /// Designated Constructor
        /// </summary>
        /// <param name="element">The WebView Forms element sending the event</param>
        /// <param name="uri">The URI</param>
        public NavigationRequestedDelegate(FormsWebView element, string uri) : base(element) => Uri = uri;
    }

    public class WebViewDelegate
    {
        public FormsWebView Sender { get; set; }

        /// <summary>
        /// Nested type, so it is referred to as WebViewDelegate.WebViewControlChangedDelegate.
        /// </summary>
        public delegate void WebViewControlChangedDelegate(object sender, FormsWebView element, object control);

        /// <summary>
        /// Protected, so only derived event types can be created. Sender is set here, though its
        /// setter stays public.
        /// </summary>
        protected WebViewDelegate(FormsWebView sender) => Sender = sender;
    }

    /// <summary>
    /// Explicit numbers, so the order of members does not affect their values.
    /// </summary>
    public enum WebViewEventType
    {
        NavigationRequested = 0,
        NavigationCompleted = 1,
        JavascriptCallback = 2
    }
}
