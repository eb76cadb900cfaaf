/*
 * Linear gradient in WPF and PDF forms: the brush uses the relative points directly, while the PDF
 * shading converts them to page coordinates from the shape's bounding box.
 */
using System.Web;
using System.Windows;
using System.Windows.Media;
using PdfFileWriter;

namespace brivaBex.Export
{
    public class LinearGradient: Gradient
    {
        public LinearGradient()
        {
        }

        public override Brush CreateBrush()
        {
            LinearGradientBrush brush = new LinearGradientBrush();
            // LinearGradientBrush maps points relative to the bounding box by default, so (0,0)
            // and (1,1) are its corners.
            brush.StartPoint = new Point(X0, Y0);
            brush.EndPoint = new Point(X1, Y1);
            brush.GradientStops = GetGradientStops();

           return brush;
        }

        public override PdfObject CreatePdfShading()
        {
            Rect rect = Shape.GetBBox();

            // Skip shapes without dimensions.
            if (rect.IsEmpty)
            {
                return null;
            }
                        
            System.Drawing.Color[] colors = GetShadingColors();
            PdfShadingFunction pdfFunction = new PdfShadingFunction(Shape.PdfDocument, colors);
            PdfAxialShading pdfShading = new PdfAxialShading(Shape.PdfDocument, rect.X, rect.Y, rect.Width, rect.Height, pdfFunction);
            pdfShading.ExtendShading(true, true);

            double cx = rect.X + X0 * rect.Width;
            double cy = rect.Y + Y0 * rect.Height;
            // cdx and cdy are the offset from start to end: with rect.X 10, width 100, X0 0.25 and
            // X1 1, cx is 35 and cdx is 75.
            double cdx = X1 * rect.Width - (cx - rect.X);
            double cdy = Y1 * rect.Height - (cy - rect.Y);

            pdfShading.SetAxis(cx, cy, cdx, cdy);

            return pdfShading;
        }
    }
}
