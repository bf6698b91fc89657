// Stand-in for ZXing.Net.Mobile.Forms' ZXingBarcodeImageView (package not served here): an image of
// a barcode; its value is encoded with ZXing.Net into Matrix (the modules the image shows).
using Xamarin.Forms;
using ZXing.Common;

namespace ZXing.Net.Mobile.Forms
{
	public class ZXingBarcodeImageView : Image
	{
		public static readonly BindableProperty BarcodeFormatProperty =
			BindableProperty.Create(nameof(BarcodeFormat), typeof(BarcodeFormat), typeof(ZXingBarcodeImageView),
				BarcodeFormat.QR_CODE, propertyChanged: (b, o, n) => ((ZXingBarcodeImageView)b).Encode());

		public static readonly BindableProperty BarcodeValueProperty =
			BindableProperty.Create(nameof(BarcodeValue), typeof(string), typeof(ZXingBarcodeImageView),
				null, propertyChanged: (b, o, n) => ((ZXingBarcodeImageView)b).Encode());

		public static readonly BindableProperty BarcodeOptionsProperty =
			BindableProperty.Create(nameof(BarcodeOptions), typeof(EncodingOptions), typeof(ZXingBarcodeImageView),
				null, propertyChanged: (b, o, n) => ((ZXingBarcodeImageView)b).Encode());

		public BarcodeFormat BarcodeFormat
		{
			get => (BarcodeFormat)GetValue(BarcodeFormatProperty);
			set => SetValue(BarcodeFormatProperty, value);
		}

		public string BarcodeValue
		{
			get => (string)GetValue(BarcodeValueProperty);
			set => SetValue(BarcodeValueProperty, value);
		}

		public EncodingOptions BarcodeOptions
		{
			get => (EncodingOptions)GetValue(BarcodeOptionsProperty);
			set => SetValue(BarcodeOptionsProperty, value);
		}

		/// <summary>
		/// The encoded barcode; null while there is no value.
		/// </summary>
		public BitMatrix Matrix { get; private set; }

		private void Encode()
		{
			if (string.IsNullOrEmpty(BarcodeValue))
			{
				Matrix = null;
				return;
			}

			var writer = new BarcodeWriterGeneric
			{
				Format = BarcodeFormat,
				Options = BarcodeOptions ?? new EncodingOptions(),
			};
			Matrix = writer.Encode(BarcodeValue);
		}
	}
}
