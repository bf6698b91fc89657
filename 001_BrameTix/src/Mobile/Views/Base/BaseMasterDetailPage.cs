/*
 * Base master-detail page that applies the same themed background, iOS safe-area and large-title
 * settings as the content page base, without the navigation setup.
 */
namespace BrameTix.Mobile.Views.Base
{
    using Xamarin.Forms;
    using Xamarin.Forms.PlatformConfiguration;
    using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

    public class BaseMasterDetailPage : Xamarin.Forms.MasterDetailPage
    {
        public BaseMasterDetailPage()
        {
            this.SetDynamicResource(BackgroundColorProperty, "BackgroundColor");
            this.On<iOS>().SetUseSafeArea(true);
            this.On<iOS>().SetLargeTitleDisplay(LargeTitleDisplayMode.Always);
        }
    }
}
