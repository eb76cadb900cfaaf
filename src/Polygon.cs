/*
 * Draws a closed polygon from the coordinate list Pts, as a WPF Polygon on the canvas and as
 * filled and outlined polygon operators in PDF, and reports its bounds from the same points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using PdfFileWriter;
using Drawing = System.Drawing;

namespace brivaBex.Export
{
    public class Polygon : Shape
    {
        public Polygon()
        {
        }

        List<double> _pts;
        public List<double> Pts
        {
            get { return _pts; }
            set { _pts = value; }
        }

        public override void Render(Canvas canvas, Geometry clip, bool shadow)
        {
            if (!Visible)
                return;

            var pg = new System.Windows.Shapes.Polygon();
            canvas.Children.Add(pg);
            SetShapeOptions(pg, clip, shadow);

            var points = GetPoints(Pts);
            pg.Points = points;

            if (FillStyle != null)
                pg.Fill = CreateBrush(FillStyle);
        }

        public override void Render(PdfContents contents)
        {
            if (!Visible)
                return;

            // The points are converted once and reused for both the fill pass and the stroke pass.
            var points = GetDPoints(Pts).ToArray();

            var fc = SetPdfFillOptions(contents, FillStyle);
            if (fc != null)
            {
                // The fill runs inside its own saved graphics state, so whatever the fill pass
                // sets, such as a clip for shading, does not carry into the outline.
                contents.SaveGraphicsState();
                contents.DrawPolygon(points, fc.PaintOp);
                fc.DrawShading(contents);
                contents.RestoreGraphicsState();
            }

            if (SetPdfStrokeOptions(contents))
            {
                // CloseStroke closes the outline back to the first vertex, matching the closed WPF
                // Polygon.
                contents.DrawPolygon(points, PaintOp.CloseStroke);
            }
        }

        public override Rect GetBBox()
        {
            // Fewer than two coordinate values give Rect.Empty instead of reaching
            // CalculateBounds.
            if (Pts.Count < 2)
                return Rect.Empty;

            var points = GetDPoints(Pts);
            return CalculateBounds(points);
        }
    }
}
