// Stand-in for Syncfusion's SfPdfViewer (package not served here): a view that loads the PDF document
// given as InputFileStream (it must start with the %PDF header) and counts its pages; Unload lets it
// go. There is no screen to draw the pages on.
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Syncfusion.Licensing;
using Xamarin.Forms;

namespace Syncfusion.SfPdfViewer.XForms
{
	public class Toolbar
	{
		public bool Enabled { get; set; } = true;
	}

	public class SfPdfViewer : View
	{
		public static readonly BindableProperty InputFileStreamProperty =
			BindableProperty.Create(nameof(InputFileStream), typeof(Stream), typeof(SfPdfViewer), null,
				propertyChanged: (b, o, n) => ((SfPdfViewer)b).Load((Stream)n));

		// A page object's dictionary: "/Type /Page" but not "/Type /Pages".
		private static readonly Regex PageObject = new Regex(@"/Type\s*/Page(?![A-Za-z])");

		public SfPdfViewer()
		{
			SyncfusionLicenseProvider.ValidateLicense("SfPdfViewer");
		}

		public Stream InputFileStream
		{
			get => (Stream)GetValue(InputFileStreamProperty);
			set => SetValue(InputFileStreamProperty, value);
		}

		public Toolbar Toolbar { get; } = new Toolbar();

		public bool IsDocumentLoaded { get; private set; }

		public int PageCount { get; private set; }

		/// <summary>
		/// Lets go of the loaded document.
		/// </summary>
		public void Unload()
		{
			IsDocumentLoaded = false;
			PageCount = 0;
		}

		private void Load(Stream stream)
		{
			Unload();
			if (stream == null)
			{
				return;
			}

			if (stream.CanSeek)
			{
				stream.Position = 0;
			}

			var bytes = new MemoryStream();
			stream.CopyTo(bytes);
			var text = Encoding.ASCII.GetString(bytes.GetBuffer(), 0, (int)bytes.Length);
			if (!text.StartsWith("%PDF-"))
			{
				return;
			}

			PageCount = PageObject.Matches(text).Count;
			IsDocumentLoaded = true;
		}
	}
}
