/*
 * Draws a curve through flat x,y pairs in Pts, open or closed, onto a WPF canvas or into PDF
 * content. Both paths start at the first pair and hand Pts to the shared curve helpers, passing
 * Closed so the figure is closed when asked. Fill is applied only to closed curves; an open curve
 * is only stroked. Fewer than two values in Pts draws nothing and gives an empty bounding box.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows;

namespace brivaBex.Export
{
    public class Curve : Shape
    {
        private List<double> _Pts;
        public List<double> Pts
        {
            get { return _Pts; }
            set { _Pts = value; }
        }

        private bool _Closed;
        public bool Closed
        {
            get { return _Closed; }
            set { _Closed = value; }
        }

        public Curve()
        {
        }

        public override void Render(Canvas canvas, Geometry clip, bool shadow)
        {
            if (!Visible)
                return;

            // At least one x,y pair is required because CreatePath reads Pts[0] and Pts[1].
            if (Pts.Count < 2)
                return;

            Path path = CreatePath();
            canvas.Children.Add(path);

            SetShapeOptions(path, clip, shadow);
            // An open curve is never filled, even when FillStyle is set.
            if (Closed && FillStyle != null)
                path.Fill = CreateBrush(FillStyle);
        }

        private Path CreatePath()
        {
            Path path = new Path();
            PathGeometry pathGeometry = new PathGeometry();
            path.Data = pathGeometry;

            PathFigure pathFigure = new PathFigure();
            pathGeometry.Figures.Add(pathFigure);
            pathFigure.StartPoint = new System.Windows.Point(Pts[0], Pts[1]);

            AddCurveSegments(pathFigure.Segments, Pts, Closed);

            return path;
        }

        public override void Render(PdfFileWriter.PdfContents contents)
        {
            if (!Visible)
                return;

            if (Pts.Count < 2)
                return;

            // Open curves use Stroke, which leaves the gap between the last and first points
            // undrawn; closed curves fill first and then use CloseStroke.
            if (!Closed)
            {
                if (SetPdfStrokeOptions(contents))
                {
                    DrawFigure(contents, PdfFileWriter.PaintOp.Stroke);
                }
            }
            else
            {
                FillContext fillContext = SetPdfFillOptions(contents, FillStyle);
                if (fillContext != null)
                {
                    //Fill or clip first
                    contents.SaveGraphicsState();

                    // Drawn inside the saved state so a clip set by the fill operator ends at
                    // RestoreGraphicsState, before the stroke.
                    DrawFigure(contents, fillContext.PaintOp);
                    fillContext.DrawShading(contents);

                    contents.RestoreGraphicsState();
                }

                if (SetPdfStrokeOptions(contents))
                {
                    DrawFigure(contents, PdfFileWriter.PaintOp.CloseStroke);
                }
            }
        }

        private void DrawFigure(PdfFileWriter.PdfContents contents, PdfFileWriter.PaintOp paintOp)
        {
            // No count check here: both Render callers return early when Pts has fewer than two
            // values.
            contents.MoveTo(Pts[0], Pts[1]);
            RenderCurve(contents, Pts, Closed);
            contents.SetPaintOp(paintOp);
        }

        public override Rect GetBBox()
        {
            if (Pts.Count < 2)
                return Rect.Empty;
            // Bounds come from the points in Pts alone, as converted by GetDPoints.
            List<System.Drawing.PointF> dpts = GetDPoints(Pts);

            return CalculateBounds(dpts);
        }
    }
}
