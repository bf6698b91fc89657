using Xamarin.Forms;

namespace BrameTix.Mobile
{
    /// <summary>
    /// Definition of a dark theme to be contained in a resource dictionary.
    /// </summary>
    public partial class DarkTheme : ResourceDictionary
    {
        public DarkTheme()
        {
            // Loads the XAML-declared resources; before this call the dictionary is empty.
            this.InitializeComponent();
        }
    }
}
