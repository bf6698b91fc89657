/*
 * Opens a full-screen QR scanner on top of the given page and returns the decoded text, or null
 * when the user cancels. Scan pushes a ZXingScannerPage with cancel and torch buttons laid over
 * it, then waits on a loop that refocuses the camera every three seconds. A scan result, the
 * cancel button and leaving by back all cancel one shared token, which ends that loop. Scan then
 * pops the scanner if it is still on the stack and returns the text captured by the result
 * handler.
 */
using Xamarin.Forms;
using ZXing;
using ZXing.Mobile;
using ZXing.Net.Mobile.Forms;

namespace BrameTix.Mobile.Utility
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Autofac;
    using BrameTix.Mobile.Controls;
    using BrameTix.Mobile.Models;

    public class ScanQr
    {
        private readonly Page _page;

        public ScanQr(Page page)
        {
            _page = page;
        }

        public async Task<string> Scan()
        {
            try
            {
                // Restricting formats to QR codes and enabling TryHarder and TryInverted trades
                // decode speed for finding codes that are harder to read, including light-on-dark
                // ones.
                var options = new MobileBarcodeScanningOptions
                {
                    AutoRotate = true,
                    UseFrontCameraIfAvailable = false,
                    TryHarder = true,
                    TryInverted = true,
                    PossibleFormats = new List<BarcodeFormat>()
                    {
                        BarcodeFormat.QR_CODE
                    }
                };

                // A scan result, the cancel button or leaving the page by the back button cancels
                // this source. That ends the autofocus loop, after which the page is popped if it is
                // still shown.
                var cts = new CancellationTokenSource();
                // The scan handler writes this before it cancels the token, so it is set by the
                // time the focus loop ends; it stays null on cancel or back.
                ZXing.Result result = null;

                var scannerPage = new ZXingScannerPage(options, new Grid { InputTransparent = true });
                
                // The overlay buttons are added to this Grid, and the cast throws if the page
                // content is not a Grid.
                var grid = (Grid)scannerPage.Content;

                NavigationPage.SetHasNavigationBar(scannerPage, false);
                scannerPage.OnScanResult += (scanResult) =>
                {
                    result = scanResult;
                    cts.Cancel();
                };
                scannerPage.Disappearing += (sender, args) =>
                {
                    // Disappearing also fires when another page is pushed over the scanner, so
                    // only a scanner that has left the stack, as after the back button, ends the
                    // scan.
                    if (!_page.Navigation.NavigationStack.Contains(scannerPage)) cts.Cancel();
                };

                var cancelButton = new Button
                {
                    FontFamily = (OnPlatform<string>)Application.Current.Resources["FontAwesomeFontFamily"],
                    Text = '\uF410'.ToString(),
                    FontSize = 36,
                    WidthRequest = 75,
                    HeightRequest = 75,
                    TextColor = Color.White,
                    BackgroundColor = Color.Black.MultiplyAlpha(0.3),
                    VerticalOptions = LayoutOptions.End,
                    HorizontalOptions = LayoutOptions.End,
                    CornerRadius = 0,
                    Command = new Command(() =>
                    {
                        cts.Cancel();
                    }),
                    Margin = 10,
                };

                var flashButton = new ToggleButton
                {
                    FontFamily = (OnPlatform<string>)Application.Current.Resources["FontAwesomeFontFamily"],
                    Text = '\uF0EB'.ToString(),
                    FontSize = 36,
                    WidthRequest = 75,
                    HeightRequest = 75,
                    TextColor = Color.White,
                    BackgroundColor = Color.Black.MultiplyAlpha(0.3),
                    VerticalOptions = LayoutOptions.End,
                    HorizontalOptions = LayoutOptions.Start,
                    Margin = 10,
                    CornerRadius = 0,
                    BindingContext = new object()
                };

                flashButton.Command = new Command(() =>
                {
                    scannerPage.ToggleTorch();
                    // The button tracks the torch state itself by flipping IsToggled on each
                    // press, starting from off.
                    flashButton.IsToggled = !flashButton.IsToggled;
                });

                grid.Children.Add(cancelButton);
                grid.Children.Add(flashButton);

                await _page.Navigation.PushAsync(scannerPage);

                var token = cts.Token;

                // Calls AutoFocus every 3000 ms until the token is cancelled; cancelling
                // interrupts the pending Delay, and its TaskCanceledException is swallowed so the
                // loop exits through its condition.
                async Task AutoFocus()
                {
                    while (!token.IsCancellationRequested)
                    {
                        try
                        {
                            await Task.Delay(3000, token); // In Milliseconds, here we set focusing peroid time
                            scannerPage.AutoFocus();
                            
                        }
                        catch (TaskCanceledException)
                        {
                            // Do nothing,at this time this auto focus loop will stop and return to the task
                        }
                    }
                }

                // Awaiting the loop is what keeps Scan suspended until one of the three cancel
                // paths fires.
                await Task.Run(AutoFocus);

                // After a scan or the cancel button the scanner is still on the stack and is
                // popped here; after back it is already gone.
                if (_page.Navigation.NavigationStack.Contains(scannerPage))
                    await _page.Navigation.PopAsync();

                return result?.Text;
            }
            catch (Exception ex)
            {
                // Errors go to the app's handler and are then rethrown to the caller.
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }
    }
}
