namespace BrameTix.Mobile.Controls.Events.Inbound
{
    public class NavigationCompletedDelegate : WebViewDelegate
    {
        /// <summary>
        /// The Uri the web view holds once loading ended.
        /// </summary>
        public string Uri { get; set; }

        public bool IsSuccess { get; set; }

        public NavigationCompletedDelegate(FormsWebView element, string uri, bool isSuccess) : base(element)
        {
            Uri = uri;
            IsSuccess = isSuccess;
        }
    }

    public class WebViewControlDelegate
    {
    }
}
