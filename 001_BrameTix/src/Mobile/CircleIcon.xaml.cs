/*
 * Code-behind for a content view whose XAML markup is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrameTix.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CircleIcon : ContentView
    {
        public CircleIcon()
        {
            // Builds the elements declared in the XAML, so it must run first.
            InitializeComponent();
        }
    }
}
