using Xamarin.Forms;

namespace BrameTix.Mobile
{
    /// <summary>
    /// The club's brand image at the top of a page.
    /// </summary>
    public partial class BrandBlock : ContentView
    {
        public BrandBlock()
        {
            InitializeComponent();
        }
    }
}
