// Stand-in for ZXing.Net.Mobile.Forms' ZXingScannerView (package not served here): a camera view that,
// while IsScanning, raises OnScanResult on a background thread for each code the camera sees (see
// Camera: the host presents the code).
using Xamarin.Forms;
using ZXing.Mobile;

namespace ZXing.Net.Mobile.Forms
{
	public class ZXingScannerView : View
	{
		public delegate void ScanResultDelegate(Result result);

		public static readonly BindableProperty IsScanningProperty =
			BindableProperty.Create(nameof(IsScanning), typeof(bool), typeof(ZXingScannerView), false);

		public ZXingScannerView()
		{
			Camera.Track(this);
		}

		public event ScanResultDelegate OnScanResult;

		public bool IsScanning
		{
			get => (bool)GetValue(IsScanningProperty);
			set => SetValue(IsScanningProperty, value);
		}

		public MobileBarcodeScanningOptions Options { get; set; } = new MobileBarcodeScanningOptions();

		public bool IsTorchOn { get; private set; }

		public void ToggleTorch()
		{
			IsTorchOn = !IsTorchOn;
		}

		/// <summary>
		/// The stand-in camera holds every presented code in focus, so there is nothing to refocus.
		/// </summary>
		public void AutoFocus()
		{
		}

		internal void RaiseScanResult(Result result)
		{
			OnScanResult?.Invoke(result);
		}
	}
}
