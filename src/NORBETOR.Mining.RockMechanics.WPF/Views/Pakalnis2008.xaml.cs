/*
 * A window that loads a PDF bundled as an application content file and shows it in the Telerik PDF
 * viewer. Pressing Escape closes the window.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Documents.Fixed;

namespace NORBETOR.Mining.RockMechanics.WPF.Views
{
    /// <summary>
    /// Interaction logic for Pakalnis2008.xaml
    /// </summary>
    public partial class Pakalnis2008 : Window
    {
        public Pakalnis2008()
        {
            InitializeComponent();

            // The relative URI is resolved as a content file of the application, not as a path on
            // disk.
            var docSource = Application.GetContentStream(new Uri("../Assets/Pakalnis 2008 Methodology towards ground support.pdf", UriKind.Relative));
            Stream stream = docSource.Stream;
            pdfViewer.DocumentSource = new PdfDocumentSource(stream);
        }

        protected void Window_KeyUp(object sender, KeyEventArgs e)
        {
            // Only Escape acts here; every other key is ignored.
            if (e.Key == Key.Escape) Close();
        }
    }
}
