/*
 * Shows a name and a 300-pixel QR code built from the given code in a popup, and closes it through
 * the navigator from the Autofac container when the background is tapped.
 */
using Autofac;
using BrameTix.Mobile.Helpers;
using BrameTix.Mobile.Models;
using BrameTix.Mobile.Views.Base;
using Rg.Plugins.Popup.Enums;
using Xamarin.Forms.Xaml;
using ZXing.Common;

namespace BrameTix.Mobile.Views.Security {
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class ShowQrCodePage : BasePopupPage {
    public ShowQrCodePage(string name, string code) {
      InitializeComponent();

      // When the code is blank, "No Card Registered" replaces the name.
      BindingContext = new {
        Name = string.IsNullOrWhiteSpace(code) ? "No Card Registered" : name,
        Code = code,
        Options = new EncodingOptions {
          Width = 300,
          Height = 300,
          Margin = 5
        }
      };
    }

    protected override bool OnBackgroundClicked() {
      CloseAllPopup();

      // Returning false leaves closing to CloseAllPopup.
      return false;
    }

    private async void CloseAllPopup() {
      var navigator = Bootstrapper.Container.Resolve<Navigator>();

      await navigator.HidePopup();
    }
  }
}
