// Stands in for Telerik UI for WPF's PDF viewer: it holds the document's stream and lays out as a
// plain control; the PDF is not drawn (a PDF renderer is not rebuilt).
using System.IO;
using System.Windows.Controls;
using Telerik.Windows.Documents.Fixed;

namespace Telerik.Windows.Documents.Fixed
{
    public class PdfDocumentSource
    {
        public PdfDocumentSource(Stream stream)
        {
            Stream = stream;
        }

        public Stream Stream { get; }
    }
}

namespace Telerik.Windows.Controls
{
    public class RadPdfViewer : Control
    {
        public PdfDocumentSource DocumentSource { get; set; }
    }
}
