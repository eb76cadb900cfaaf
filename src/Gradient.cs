/*
 * Base description of a gradient fill whose end points are fractions of the owning shape's
 * bounding box, defaulting to (0,0) to (1,1), top left to bottom right. Subclasses override
 * CreateBrush for WPF and CreatePdfShading for PDF; these base versions give a transparent brush
 * and no shading. Shape and ColorStops must be set before either conversion or the helpers below.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Windows;
using System.Windows.Media;
using PdfFileWriter;

namespace brivaBex.Export
{
    public class Gradient
    {
        /// <summary>
        /// Back-reference used for color parsing, the bounding box and the PDF document.
        /// </summary>
        private Shape shape;
        private double x0;
        private double y0;
        private double x1;
        private double y1;
        private List<ColorStop> colorStops;

        public Gradient()
        {
            X1 = 1;
            Y1 = 1;
        }

        public Shape Shape
        {
            get { return shape; }
            set { shape = value; }
        }

        public double X0
        {
            get { return x0; }
            set { x0 = value; }
        }

        public double Y0
        {
            get { return y0; }
            set { y0 = value; }
        }

        public double X1
        {
            get { return x1; }
            set { x1 = value; }
        }

        public double Y1
        {
            get { return y1; }
            set { y1 = value; }
        }

        public List<ColorStop> ColorStops
        {
            get { return colorStops; }
            set { colorStops = value; }
        }

        public virtual Brush CreateBrush()
        {
            return Brushes.Transparent;
        }

        public GradientStopCollection GetGradientStops()
        {
            GradientStopCollection gradientStops = new GradientStopCollection();

            // One WPF stop per color stop, in the same order, with offsets passed through
            // unchanged.
            for (int i = 0; i < ColorStops.Count; i++)
            {
                ColorStop colorStop = ColorStops[i];

                GradientStop gradientStop = new GradientStop(
                    Shape.CreateColor(colorStop.Color),
                    colorStop.Offset);

                gradientStops.Add(gradientStop);
            }

            return gradientStops;
        }

        public System.Drawing.Color[] GetShadingColors()
        {
            List<System.Drawing.Color> colors = new List<System.Drawing.Color>();

            // Only the colors are kept; offsets are not passed on to the PDF shading function.
            for (int i = 0; i < ColorStops.Count; i++)
            {
                ColorStop colorStop = ColorStops[i];

                colors.Add(Shape.CreateDColor(colorStop.Color));
            }

            return colors.ToArray();
        }

        public virtual PdfObject CreatePdfShading()
        {
            return null;
        }
    }
}
