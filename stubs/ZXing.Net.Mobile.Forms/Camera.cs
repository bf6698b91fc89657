// Stand-in for the phone's camera as ZXing.Net.Mobile uses it (there is no camera here): the host
// holds a QR code in front of it. The code is rendered with ZXing.Net and each live scanner decodes
// that picture with its own options, raising OnScanResult on a thread-pool thread as the real
// scanner does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using ZXing.Common;

namespace ZXing.Net.Mobile.Forms
{
	public static class Camera
	{
		private static readonly List<WeakReference<ZXingScannerView>> views = new List<WeakReference<ZXingScannerView>>();

		internal static void Track(ZXingScannerView view)
		{
			lock (views)
			{
				views.Add(new WeakReference<ZXingScannerView>(view));
			}
		}

		/// <summary>
		/// Shows a QR code holding the text to every scanner view that is scanning and is on screen;
		/// returns how many read it, once their OnScanResult handlers have returned.
		/// </summary>
		public static int Present(string text)
		{
			var options = new EncodingOptions { Width = 400, Height = 400, Margin = 4 };
			options.Hints[EncodeHintType.CHARACTER_SET] = "UTF-8";
			var picture = new BarcodeWriterPixelData { Format = BarcodeFormat.QR_CODE, Options = options }.Write(text);

			var scans = new List<Task>();
			foreach (var view in LiveViews())
			{
				var result = Decode(picture.Pixels, picture.Width, picture.Height, view.Options);
				if (result != null)
				{
					scans.Add(Task.Run(() => view.RaiseScanResult(result)));
				}
			}

			Task.WhenAll(scans).GetAwaiter().GetResult();
			return scans.Count;
		}

		private static List<ZXingScannerView> LiveViews()
		{
			lock (views)
			{
				views.RemoveAll(w => !w.TryGetTarget(out _));
				return views
					.Select(w => w.TryGetTarget(out var v) ? v : null)
					.Where(v => v != null && v.IsScanning && IsOnScreen(v))
					.ToList();
			}
		}

		/// <summary>
		/// Only a view on the page on top of the app's MainPage (through navigation and flyout
		/// pages) has its camera preview on screen.
		/// </summary>
		private static bool IsOnScreen(Element element)
		{
			var e = element.Parent;
			while (e != null && !(e is Page))
			{
				e = e.Parent;
			}

			var top = Application.Current?.MainPage;
			while (true)
			{
				if (top is FlyoutPage flyout && flyout.Detail != null)
				{
					top = flyout.Detail;
				}
				else if (top is IPageContainer<Page> container && container.CurrentPage != null)
				{
					top = container.CurrentPage;
				}
				else
				{
					return e != null && e == top;
				}
			}
		}

		private static Result Decode(byte[] pixels, int width, int height, ZXing.Mobile.MobileBarcodeScanningOptions scanning)
		{
			scanning = scanning ?? new ZXing.Mobile.MobileBarcodeScanningOptions();
			var reader = new BarcodeReaderGeneric
			{
				AutoRotate = scanning.AutoRotate ?? false,
				TryInverted = scanning.TryInverted,
			};
			reader.Options.TryHarder = scanning.TryHarder ?? false;
			// The picture is a clean, straight rendering of the code.
			reader.Options.PureBarcode = true;
			if (scanning.PossibleFormats != null && scanning.PossibleFormats.Count > 0)
			{
				reader.Options.PossibleFormats = scanning.PossibleFormats;
			}

			return reader.Decode(new RGBLuminanceSource(pixels, width, height, RGBLuminanceSource.BitmapFormat.BGRA32));
		}
	}
}
