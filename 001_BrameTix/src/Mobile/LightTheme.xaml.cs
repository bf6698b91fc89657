/*
 * Backs a Xamarin.Forms resource dictionary whose entries come from its paired XAML.
 */
namespace BrameTix.Mobile
{
    public partial class LightTheme : Xamarin.Forms.ResourceDictionary
    {
        public LightTheme()
        {
            // Loads the XAML-declared resources; without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
