// Stand-in for ZXing.Net.Mobile's MobileBarcodeScanningOptions (package not served here): what a
// scanner looks for; the camera stand-in decodes with these settings.
using System.Collections.Generic;

namespace ZXing.Mobile
{
	public class MobileBarcodeScanningOptions
	{
		/// <summary>
		/// The formats to look for; empty or null looks for every format.
		/// </summary>
		public List<BarcodeFormat> PossibleFormats { get; set; } = new List<BarcodeFormat>();

		public bool? TryHarder { get; set; }

		public bool TryInverted { get; set; }

		public bool? AutoRotate { get; set; }

		public bool? UseFrontCameraIfAvailable { get; set; }
	}
}
