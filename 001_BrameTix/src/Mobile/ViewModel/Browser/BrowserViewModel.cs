/*
 * Holds a URL for a WebView binding and keeps a matching UrlWebViewSource in step with it.
 */
namespace BrameTix.Mobile.ViewModel.Browser
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    using Xamarin.Forms;

    public class BrowserViewModel : INotifyPropertyChanged
    {
        private string _url;
        private UrlWebViewSource _urlSource;

        public event PropertyChangedEventHandler PropertyChanged;

        public BrowserViewModel(string url) {
            this.Url = url;
        }

        public string Url
        {
            get => this._url;
            // There is no equality check, so assigning the same URL still creates a fresh source
            // and notifies, which lets a binding reload the page; UrlSource is announced before
            // Url.
            set
            {
                this._url = value;
                this.UrlSource = new UrlWebViewSource { Url = value };
                this.OnPropertyChanged();
            }
        }

        public UrlWebViewSource UrlSource
        {
            get => this._urlSource;
            set
            {
                this._urlSource = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// CallerMemberName supplies the calling property's name when none is passed.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
