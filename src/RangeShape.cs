/*
 * Draws a filled band between two coordinate lists on the WPF canvas and in PDF. The outline runs
 * forward along Pts1, then back along Pts2 reversed, and closes, so the area between the two edges
 * is enclosed. IsCurve switches between smooth segments built by AddCurveSegments or RenderCurve
 * and a straight-edged polygon. GetBBox covers the points of both lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using PdfFileWriter;
using Drawing = System.Drawing;

namespace brivaBex.Export
{
    public class RangeShape : Shape
    {
				public RangeShape()
        {
        }

        /// <summary>
        /// Values are read in x, y pairs; Pts1[0] and Pts1[1] are the start point of the curved
        /// outline.
        /// </summary>
        List<double> _pts1;
        public List<double> Pts1
        {
            get { return _pts1; }
            set { _pts1 = value; }
        }

        List<double> _pts2;
        public List<double> Pts2
        {
            get { return _pts2; }
            set { _pts2 = value; }
        }

        bool _isCurve;
        public bool IsCurve
        {
            get { return _isCurve; }
            set { _isCurve = value; }
        }

        public override void Render(Canvas canvas, Geometry clip, bool shadow)
        {
            if (!Visible)
                return;

            if (IsCurve)
            {
                // As in the PDF, fewer than two values in Pts1 leave no start point.
                if (Pts1.Count < 2)
                    return;

                var path = CreatePath();
                canvas.Children.Add(path);
                SetShapeOptions(path, clip, shadow);
                if (FillStyle != null)
                    path.Fill = CreateBrush(FillStyle);
            }
            else
            {
                var pg = new System.Windows.Shapes.Polygon();
                canvas.Children.Add(pg);
                SetShapeOptions(pg, clip, shadow);

                var points1 = GetPoints(Pts1);
                var points2 = GetPoints(Pts2);
                // Reversing Pts2 and appending it joins the last point of Pts1 to the last point
                // of Pts2, and the polygon closes from the first point of Pts2 back to the first
                // point of Pts1.
                points2 = new PointCollection(points2.Reverse());
                for (int i = 0; i < points2.Count; i++)
                {
                    points1.Add(points2[i]);
                }

                pg.Points = points1;
                if (FillStyle != null)
                    pg.Fill = CreateBrush(FillStyle);
            }
        }

        private Path CreatePath()
        {
            var path = new Path();
            var pg = new PathGeometry();
            path.Data = pg;
            var figure = new PathFigure();
            pg.Figures.Add(figure);
            // Needs at least one pair in Pts1, which both Render methods check before this is
            // reached.
            figure.StartPoint = new Point(Pts1[0], Pts1[1]);
            AddCurveSegments(figure.Segments, Pts1, false);

            var pts = ReversePoints(Pts2);
            // This straight segment joins the end of the Pts1 curve to the first point of reversed
            // Pts2, and IsClosed then draws the closing edge back to the start.
            var segment = new LineSegment() { Point = new Point(pts[0], pts[1]) };
            figure.Segments.Add(segment);
            AddCurveSegments(figure.Segments, pts, false);

            figure.IsClosed = true;
            return path;
        }

        public override void Render(PdfContents contents)
        {
            if (!Visible)
                return;

            // Here the count check covers both the curved and straight forms.
            if (Pts1.Count < 2)
                return;

            var fc = SetPdfFillOptions(contents, FillStyle);
            if (fc != null)
            {
                contents.SaveGraphicsState();
                DrawFigure(contents, fc.PaintOp);
                fc.DrawShading(contents);
                contents.RestoreGraphicsState();
            }

            if (SetPdfStrokeOptions(contents))
            {
                DrawFigure(contents, PaintOp.CloseStroke);
            }
        }

        private void DrawFigure(PdfContents contents, PaintOp paintOp)
        {
            if (IsCurve)
            {
                contents.MoveTo(Pts1[0], Pts1[1]);
                RenderCurve(contents, Pts1, false);

                var pts = ReversePoints(Pts2);
                contents.LineTo(pts[0], pts[1]);
                RenderCurve(contents, pts, false);

                // The path is built with MoveTo, LineTo and RenderCurve and only painted here, so
                // the fill or stroke operator applies to the whole joined outline.
                contents.SetPaintOp(paintOp);
            }
            else
            {
                var pts1 = GetDPoints(Pts1);
                var ptsb = GetDPoints(ReversePoints(Pts2));
                pts1.AddRange(ptsb);
                contents.DrawPolygon(pts1.ToArray(), paintOp);
            }
        }

        public override Rect GetBBox()
        {
            if (Pts1.Count < 2)
                return Rect.Empty;

            var points1 = GetDPoints(Pts1);
            var points2 = GetDPoints(Pts2);
            // Pts2 is not reversed here, since the order of points does not change their bounds.
            points1.AddRange(points2);
            return CalculateBounds(points1);
        }
    }
}
