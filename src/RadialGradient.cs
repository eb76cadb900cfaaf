/*
 * Radial variant of LinearGradient: (X0,Y0) is the gradient origin or start circle center, (X1,Y1)
 * the center, and R0 and R1 radii as fractions of the shape size, with R1 defaulting to 1.
 */
using System.Web;
using System.Windows;
using System.Windows.Media;
using PdfFileWriter;

namespace brivaBex.Export
{
    public class RadialGradient : LinearGradient
    {
        private double r0;
        private double r1;

        public RadialGradient()
        {
            R1 = 1;
        }

        public double R0
        {
            get { return r0; }
            set { r0 = value; }
        }

        public double R1
        {
            get { return r1; }
            set { r1 = value; }
        }

        public override Brush CreateBrush()
        {
            RadialGradientBrush brush = new RadialGradientBrush();
            brush.GradientOrigin = new Point(X0, Y0);
            brush.Center = new Point(X1, Y1);

            // R1 of 1 gives 0.5 relative units, half the box in each direction; R0 is not used by
            // the brush.
            brush.RadiusX = 0.5 * R1;
            brush.RadiusY = 0.5 * R1;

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
            PdfRadialShading pdfShading = new PdfRadialShading(Shape.PdfDocument, rect.X, rect.Y, rect.Width, rect.Height, pdfFunction);            
            // Keeps the end colors beyond both circles.
            pdfShading.ExtendShading(true, true);

            double cx0 = rect.X + X0 * rect.Width;
            double cy0 = rect.Y + Y0 * rect.Height;
            // Both radii scale by width only: width 200, height 100 and R1 of 1 give cr1 100,
            // while the centers map from X and Y as in the linear case.
            double cr0 = R0 * rect.Width/2;
            double cx1 = rect.X + X1 * rect.Width;
            double cy1 = rect.Y + Y1 * rect.Height;
            double cr1 = R1 * rect.Width / 2;

            pdfShading.SetCircles(cx0, cy0, cr0, cx1, cy1, cr1);

            return pdfShading;
        }
    }
}
