using System.IO;

namespace BrameTix.Mobile.ViewModel.Pdf
{
    public class PdfViewerViewModel
    {
        public string DocumentName { get; set; }

        public Stream PdfDocumentStream { get; set; }
    }
}
