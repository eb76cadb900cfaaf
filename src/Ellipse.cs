/*
 * Draws an ellipse fitted to the box X, Y, Width, Height onto a WPF canvas or into PDF content,
 * filling before stroking, and reports that same box as its bounds.
 */
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows;

namespace brivaBex.Export
{
    public class Ellipse : Shape
    {
        /// <summary>
        /// X and Y are the top-left corner of the bounding box, not the centre, because every use
        /// passes them straight into a Width by Height box.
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

        public Ellipse()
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
            // Rect's constructor throws ArgumentException for a negative Width or Height, so both
            // must be zero or more.
            EllipseGeometry ellipseGeometry = new EllipseGeometry(new Rect(X, Y, Width, Height));
            path.Data = ellipseGeometry;

            return path;
        }

        public override void Render(PdfFileWriter.PdfContents contents)
        {
            if (!Visible)
                return;

            // With a null context the fill step is skipped and only the stroke, if enabled, is
            // drawn.
            FillContext fillContext = SetPdfFillOptions(contents, FillStyle);
            if (fillContext != null)
            {
                // The saved state confines any clip from the fill operator, so DrawShading fills
                // only the oval and the stroke that follows is not clipped.
                contents.SaveGraphicsState();
                contents.DrawOval(X, Y, Width, Height, fillContext.PaintOp);
                fillContext.DrawShading(contents);
                contents.RestoreGraphicsState();
            }

            if (SetPdfStrokeOptions(contents))
            {
                contents.DrawOval(X, Y, Width, Height, PdfFileWriter.PaintOp.CloseStroke);
            }
        }

        /// <summary>
        /// Matches the Rect used for the canvas geometry, so the same non-negative size rule
        /// applies here.
        /// </summary>
        public override Rect GetBBox()
        {
            return new Rect(X, Y, Width, Height);
        }
    }
}
