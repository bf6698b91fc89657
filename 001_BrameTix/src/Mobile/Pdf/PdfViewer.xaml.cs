/*
 * Shows a PDF read from a file path in a viewer control with its toolbar off, and pops back on a
 * right swipe. The constructor opens the file and hands the stream to the view model. Destroy
 * unloads the control, then disposes that stream, then forces a garbage collection.
 */
using System;
using System.IO;
using System.Linq;
using BrameTix.Mobile.ViewModel.Pdf;
using BrameTix.Mobile.Views.Base;
using Xamarin.Essentials;
using Xamarin.Forms;
using FileSystem = Xamarin.Essentials.FileSystem;

namespace BrameTix.Mobile.Pdf
{
    public partial class PdfViewer
    {
        private Stream documentStream;

        public PdfViewer(string path)
        {
            InitializeComponent();

            // hide toolbar
            this.pdfViewerControl.Toolbar.Enabled = false;

            // load pdf from file path
            this.documentStream = File.Open(path, FileMode.Open, FileAccess.Read);

            base.BindingContext = new PdfViewerViewModel
            {
                DocumentName = "Report",
                PdfDocumentStream = this.documentStream
            };
        }

        public override void Destroy()
        {
            this.pdfViewerControl.Unload();
            this.documentStream?.Dispose();
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        private void OnSwiped(object sender, SwipedEventArgs e)
        {
            switch (e.Direction)
            {
                case SwipeDirection.Right:
                    Navigator.Pop();
                    break;
            }
        }
    }
}
