/*
 * Lets a user add a club either by scanning a QR code or by entering a phone number with a
 * calling-code prefix. The constructor fills the calling-code picker and adds a live scanner only
 * when camera permission was granted. A scanned code goes to Navigator.Register on the main
 * thread. The button either registers the phone number and moves on to SMS verification, or
 * switches environment and loads a branch customization when the entry starts with an hourly code.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BrameTix.Mobile.Helpers;
using BrameTix.Mobile.Validators;
using BrameTix.Mobile.Views.Base;
using PhoneNumbers;
using Serilog;
using UXDivers.Artina.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing;



namespace BrameTix.Mobile.Views.Registration
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddClubPage : BaseContentPage
    {
        private PhoneNumberUtil phoneNumberUtil;
        private RegistrationListPage listPage;
        private ZXing.Net.Mobile.Forms.ZXingScannerView scanner;
        

        public IList<string> CountryCodes { get; set; }

        public AddClubPage(RegistrationListPage listPage, bool cameraPermissionGranted)
        {
            this.listPage = listPage;
            InitializeComponent();

            phoneNumberUtil = PhoneNumberUtil.GetInstance();
            // Codes are sorted as strings, so "+1" precedes "+20" and "+200" precedes "+21".
            var codes = phoneNumberUtil.GetSupportedCallingCodes().Select(c => $"+{c}")
                .OrderBy(c => c).ToList();
            // Each of these three is removed and reinserted at index 0, and every later insert
            // pushes the earlier ones down, so the list starts +44, +61, +27.
            codes.Remove("+44");
            codes.Remove("+61");
            codes.Remove("+27");
            codes.Insert(0, "+27");
            codes.Insert(0, "+61");
            codes.Insert(0, "+44");
            countryPicker.ItemsSource = codes;
            // Picks the code for the device's region, such as "+61" for AU.
            countryPicker.SelectedItem = $"+{phoneNumberUtil.GetCountryCodeForRegion(RegionInfo.CurrentRegion.TwoLetterISORegionName)}";

            if (cameraPermissionGranted)
            {
                qrLabel.IsVisible = true;
                scanner = new ZXing.Net.Mobile.Forms.ZXingScannerView();
                scanner.SetValue(Grid.RowProperty, 4);
                scanner.Margin = new Thickness(0, 0, 0, 10);
                scanner.HorizontalOptions =
                    LayoutOptions.FillAndExpand;
                scanner.VerticalOptions =
                    LayoutOptions.FillAndExpand;
                scanner.IsScanning = true;
                scanner.OnScanResult += ZXingScannerView_OnOnScanResult;
                grid.Children.Add(scanner);
            }
            else
            {
                qrLabel.IsVisible = false;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Disabled again every time the page appears.
            VerifyButton.IsEnabled = false;
        }

        private void OnCloseButtonClicked(object sender, EventArgs args)
        {
            Navigator.Pop();
        }
        
        private async void ZXingScannerView_OnOnScanResult(Result r)
        {
            // Results arrive on the scanner's thread, several in quick succession: only the one that
            // takes the scanner registers.
            if (r != null && !string.IsNullOrWhiteSpace(r.Text) && System.Threading.Interlocked.Exchange(ref scanner, null) is ZXing.Net.Mobile.Forms.ZXingScannerView current)
            {
                // Stops and unsubscribes the scanner that was taken. The field is now null, so
                // results still in flight fail the exchange and are dropped.
                current.IsScanning = false;
                current.OnScanResult -= ZXingScannerView_OnOnScanResult;
                // Registration navigates, so it is marshalled to the UI thread.
                Device.BeginInvokeOnMainThread(() => { RegisterQrCode(r.Text); });
            }
        }

        private async void RegisterQrCode(string code)
        {
            var registration = await Navigator.Register(code);
            // A null registration leaves the user on this page.
            if (registration != null)
            {
                await Navigator.NavigateToRegistrationPage();
            }
        }

        private async void Button_OnClicked(object sender, EventArgs e)
        {
            // Day, month, four-digit year and hour, then a literal "00", so the code changes every
            // hour.
            var specialCode = DateTime.Now.ToString("ddMMyyyyHH00");
            // The entry needs the code, one environment digit and at least one more character,
            // such as the code followed by "215" for UAT and branch 15.
            if (numberEntry.Text.StartsWith(specialCode) && numberEntry.Text.Length > specialCode.Length + 1)
            {
                var envCode = numberEntry.Text.Substring(specialCode.Length, 1);
                // "1" selects PRD, "2" selects UAT, and any other character selects DEV.
                GlobalSettings.CurrentEnvironment = envCode == "1" ? "PRD" : (envCode == "2" ? "UAT" : "DEV");
                try
                {
                    // int.Parse throws on a non-numeric remainder, and the catch below shows that
                    // as an alert.
                    await UIHelper.LoadBranchCustomizationAsync(int.Parse(numberEntry.Text.Substring(specialCode.Length + 1)));
                    Navigator.Pop();
                }
                catch (Exception ex)
                {
                    await UIHelper.ShowAlert(ex.Message, "Failed to load club.");
                }
            }
            else if (await Navigator.RegisterPhoneNumber((string)countryPicker.SelectedItem, numberEntry.Text))
            {
                // Replaces this page with SMS verification for the same code and number.
                await Navigator.PopAndPush(new VerifySmsCodePage((string)countryPicker.SelectedItem, numberEntry.Text));
            }
            else
            {
                await UIHelper.ShowAlert("We couldn't find any clubs for this phone number. Please contact your club.", "No Clubs found.", null);
            }
        }
    }
}
