/*
 * Draws an axis-aligned rectangle with optional rounded corners onto a WPF canvas or into PDF
 * content, filling before stroking, and reports its box as bounds.
 */
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows;

namespace brivaBex.Export
{
    public class Rectangle : Shape
    {
        /// <summary>
        /// X and Y are the top-left corner, passed unchanged into the Rect and the PDF calls.
        /// </summary>
        private double _X;
        public double X
        {
            get { return _X; }
            set { _X = value; }
        }

        private double _Y;
        public double Y
        {
            get { return _Y; }
            set { _Y = value; }
        }

        private double _Width;
        public double Width
        {
            get { return _Width; }
            set { _Width = value; }
        }

        private double _Height;
        public double Height
        {
            get { return _Height; }
            set { _Height = value; }
        }

        private double _CornerRadius;
        public double CornerRadius
        {
            get { return _CornerRadius; }
            set { _CornerRadius = value; }
        }

        public Rectangle()
        {
        }

        public override void Render(Canvas canvas, Geometry clip, bool shadow)
        {
            if (!Visible)
                return;

            Path path = CreatePath();
            canvas.Children.Add(path);

            SetShapeOptions(path, clip, shadow);
            if (FillStyle != null)
                path.Fill = CreateBrush(FillStyle);
        }

        private Path CreatePath()
        {
            Path path = new Path();
            // CornerRadius is used as both the x and y corner radius; Rect throws
            // ArgumentException for a negative Width or Height.
            RectangleGeometry rectangleGeometry = new RectangleGeometry(new Rect(X, Y, Width, Height),
                CornerRadius, CornerRadius);
            path.Data = rectangleGeometry;

            return path;

        }

        public override void Render(PdfFileWriter.PdfContents contents)
        {
            if (!Visible)
                return;

            FillContext fillContext = SetPdfFillOptions(contents, FillStyle);
            if (fillContext != null)
            {
                contents.SaveGraphicsState();
                // In PDF, corner radii below 1 draw square corners; e.g. CornerRadius 0.5 is
                // slightly rounded on the canvas but square here.
                if (CornerRadius >= 1)
                {
                    contents.DrawRoundedRectangle(X, Y, Width, Height, CornerRadius, fillContext.PaintOp);
                }
                else
                {
                    contents.DrawRectangle(X, Y, Width, Height, fillContext.PaintOp);
                }
                // Shading is painted after the outline inside the saved state, so any clip it
                // relies on ends at RestoreGraphicsState.
                fillContext.DrawShading(contents);

                contents.RestoreGraphicsState();
            }

            if (SetPdfStrokeOptions(contents))
            {
                // The stroke repeats the same radius test so its outline matches the fill.
                if (CornerRadius >= 1)
                {
                    contents.DrawRoundedRectangle(X, Y, Width, Height, CornerRadius, PdfFileWriter.PaintOp.Stroke);
                }
                else
                {
                    contents.DrawRectangle(X, Y, Width, Height, PdfFileWriter.PaintOp.Stroke);
                }
            }
        }

        /// <summary>
        /// Corner rounding is ignored; the box is the full X, Y, Width, Height rectangle.
        /// </summary>
        public override Rect GetBBox()
        {
            return new Rect(X, Y, Width, Height);
        }
    }
}
