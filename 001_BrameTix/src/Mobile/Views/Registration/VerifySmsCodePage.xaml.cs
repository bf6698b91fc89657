/*
 * Collects a six-digit SMS code from the user and sends it to Navigator.VerifyPhoneNumberCode
 * along with the Code and Number the page was built with. The verify button is enabled only while
 * the entry holds a six-character integer. If verification succeeds, the page pops; if it fails,
 * an alert is shown and the page stays open.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrameTix.Mobile.Views.Registration
{
    using System;
    using System.Threading.Tasks;
    using Base;
    using Helpers;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VerifySmsCodePage : BaseContentPage
    {
        public string Code { get; }
        public string Number { get; }

        public VerifySmsCodePage(string code, string number)
        {
            Code = code;
            Number = number;
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Device.BeginInvokeOnMainThread(async () =>
            {
                // Focus waits 250 ms on the main thread instead of being set directly inside
                // OnAppearing.
                await Task.Delay(250);
                codeEntry.Focus();
            });
        }

        private async void VerifyButton_OnClicked(
            object sender,
            EventArgs e)
        {
            // int.Parse is reached only after the text check enabled the button, and a leading
            // zero is lost: "012345" becomes 12345.
            var success = await Navigator.VerifyPhoneNumberCode(
                Code, 
                Number, 
                int.Parse(codeEntry.Text));

            if (!success)
            {
                await UIHelper.ShowAlert("We failed to validate the code supplied. Please try again",
                    "Failed to validate code.");
                return;
            }
           
            Navigator.Pop();
        }

        private void CodeEntry_OnTextChanged(
            object sender, 
            TextChangedEventArgs e)
        {
            // "123456" enables the button, while "12345a" and "12345" do not.
            VerifyButton.IsEnabled = !string.IsNullOrWhiteSpace(e.NewTextValue) 
                                     && e.NewTextValue.Length == 6
                                     && int.TryParse(e.NewTextValue, out _);
        }       
        
        private async void OnCloseButtonClicked(
            object sender, 
            EventArgs args)
        {
            // Closing pops the page without verifying anything.
            Navigator.Pop();
        }
    }
}
