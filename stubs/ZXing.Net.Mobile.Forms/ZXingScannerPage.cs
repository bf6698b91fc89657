// Stand-in for ZXing.Net.Mobile.Forms' ZXingScannerPage (package not served here): a page whose
// Content is a Grid holding a scanner view and the caller's overlay; it scans while it is shown.
using Xamarin.Forms;
using ZXing.Mobile;

namespace ZXing.Net.Mobile.Forms
{
	public class ZXingScannerPage : ContentPage
	{
		private readonly ZXingScannerView scanner;

		public ZXingScannerPage(MobileBarcodeScanningOptions options = null, View customOverlay = null)
		{
			scanner = new ZXingScannerView
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Options = options ?? new MobileBarcodeScanningOptions(),
			};
			scanner.OnScanResult += result => OnScanResult?.Invoke(result);

			var grid = new Grid
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
			};
			grid.Children.Add(scanner);
			if (customOverlay != null)
			{
				grid.Children.Add(customOverlay);
			}

			Content = grid;
		}

		public event ZXingScannerView.ScanResultDelegate OnScanResult;

		public void ToggleTorch()
		{
			scanner.ToggleTorch();
		}

		public void AutoFocus()
		{
			scanner.AutoFocus();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			scanner.IsScanning = true;
		}

		protected override void OnDisappearing()
		{
			scanner.IsScanning = false;
			base.OnDisappearing();
		}
	}
}
