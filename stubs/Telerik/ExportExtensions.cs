// Stands in for Telerik UI for WPF's image export: renders the element as WPF laid it out and
// encodes the picture into the stream.
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Telerik.Windows.Media.Imaging
{
    public static class ExportExtensions
    {
        public static void ExportToImage(this FrameworkElement element, Stream stream, double dpiX, double dpiY, BitmapEncoder encoder)
        {
            var bitmap = new RenderTargetBitmap(
                Math.Max(1, (int)Math.Ceiling(element.ActualWidth * dpiX / 96)),
                Math.Max(1, (int)Math.Ceiling(element.ActualHeight * dpiY / 96)),
                dpiX, dpiY, PixelFormats.Pbgra32);
            bitmap.Render(element);
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            encoder.Save(stream);
        }
    }
}
