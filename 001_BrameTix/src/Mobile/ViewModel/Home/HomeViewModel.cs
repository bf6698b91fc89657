/*
 * Exposes the site URL, read once from the repository at construction, both as a string and as a
 * UrlWebViewSource for WebView binding.
 */
namespace BrameTix.Mobile.ViewModel.Home
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    using BrameTix.Mobile.Repositories;

    using Xamarin.Forms;

    public class HomeViewModel : INotifyPropertyChanged
    {
        private string _url;
        private UrlWebViewSource _urlSource;

        public event PropertyChangedEventHandler PropertyChanged;

        public HomeViewModel() { 
            // This runs before any handler can subscribe, so bindings pick up the starting URL by
            // reading the properties, not from the change events.
            this.Url = Repository.GetSiteUrl();
        }

        public string Url
        {
            get => this._url;
            set
            {
                // Every assignment rebuilds the source and raises UrlSource and then Url, even
                // when the value is unchanged.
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

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
