using BrameTix.Mobile.Controls.Events.Inbound;
using Xamarin.Forms;

namespace BrameTix.Mobile.Controls
{
    /// <summary>
    /// A web view whose platform renderer asks NavigationStarted before each navigation the user
    /// makes; a handler sets Cancel on the request to stop it.
    /// </summary>
    public class FormsWebView : View
    {
        public delegate NavigationRequestedDelegate WebViewNavigationStartedEventHandler(NavigationRequestedDelegate eventObj);

        public delegate void WebViewNavigationCompletedEventHandler(NavigationCompletedDelegate eventObj);

        public event WebViewNavigationStartedEventHandler NavigationStarted;

        public event WebViewNavigationCompletedEventHandler NavigationCompleted;

        public static readonly BindableProperty UriProperty =
            BindableProperty.Create(nameof(Uri), typeof(string), typeof(FormsWebView));

        public string Uri
        {
            get => (string)GetValue(UriProperty);
            set => SetValue(UriProperty, value);
        }

        /// <summary>
        /// Called by the renderer; returns the event object after every handler has seen it.
        /// </summary>
        public object InvokeEvent(WebViewEventType type, WebViewDelegate eventObject)
        {
            switch (type)
            {
                case WebViewEventType.NavigationRequested:
                    var request = (NavigationRequestedDelegate)eventObject;
                    if (NavigationStarted != null)
                    {
                        foreach (WebViewNavigationStartedEventHandler handler in NavigationStarted.GetInvocationList())
                        {
                            request = handler(request) ?? request;
                        }
                    }

                    return request;
                case WebViewEventType.NavigationCompleted:
                    NavigationCompleted?.Invoke((NavigationCompletedDelegate)eventObject);
                    break;
            }

            return eventObject;
        }
    }
}
