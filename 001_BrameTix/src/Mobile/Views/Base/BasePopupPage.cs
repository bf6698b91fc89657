/*
 * Base for popup pages that gives them the shared themed background color dynamically.
 */
namespace BrameTix.Mobile.Views.Base
{
    using Rg.Plugins.Popup.Pages;

    using Xamarin.Forms;

    public class BasePopupPage : PopupPage
    {
        protected BasePopupPage()
        {
            this.SetDynamicResource(BackgroundColorProperty, "BackgroundColor");
        }
    }
}
