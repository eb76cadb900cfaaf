/*
 * Draws a filled area between a run of points and a straight baseline, both onto a WPF canvas and
 * into PDF content. Pts holds flat x,y pairs. Each drawing path traces the points, straight or as
 * a curve when IsCurve is set, then adds two corners on the baseline at CrossPos (under the last
 * point, then under the first) and closes the shape. Vertical puts the baseline at x = CrossPos
 * instead of y = CrossPos. The PDF path fills before it strokes, and GetBBox measures the same
 * closed outline, baseline corners included.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows;

namespace brivaBex.Export
{
    public class Area : Shape
    {
        /// <summary>
        /// Flat coordinate list read as x,y pairs: Pts[0], Pts[1] is the first point and Pts[Count
        /// - 2], Pts[Count - 1] the last.
        /// </summary>
        private List<double> _Pts;
        public List<double> Pts
        {
            get { return _Pts; }
            set { _Pts = value; }
        }

        /// <summary>
        /// Baseline coordinate: a y value when Vertical is false, an x value when it is true.
        /// </summary>
        private double _CrossPos;
        public double CrossPos
        {
            get { return _CrossPos; }
            set { _CrossPos = value; }
        }

        private bool _Vertical;
        public bool Vertical
        {
            get { return _Vertical; }
            set { _Vertical = value; }
        }

        private bool _IsCurve;
        public bool IsCurve
        {
            get { return _IsCurve; }
            set { _IsCurve = value; }
        }

        public Area()
        {
        }

        /// <summary>
        /// Nothing here checks Pts.Count, so Pts must hold at least one pair before rendering; the
        /// curve case returns after adding its own Path and never reaches the polygon code.
        /// </summary>
        public override void Render(Canvas canvas, Geometry clip, bool shadow)
        {
            if (!Visible)
                return;

            if (IsCurve)
            {
                Path pathGeometry = CreatePath();
                canvas.Children.Add(pathGeometry);
                SetShapeOptions(pathGeometry, clip, shadow);
                if (FillStyle != null)
                    pathGeometry.Fill = CreateBrush(FillStyle);

                return;
            }

            System.Windows.Shapes.Polygon polygon = new System.Windows.Shapes.Polygon();
            canvas.Children.Add(polygon);
            SetShapeOptions(polygon, clip, shadow);

            PointCollection pts = GetPoints(Pts);
            // Example, horizontal: Pts = {10,50, 20,30, 30,40} with CrossPos = 100 appends
            // (30,100) then (10,100), so the polygon runs along the points, drops to the baseline
            // and returns under the first point.
            if (Vertical)
            {
                // Vertical: the corners sit at x = CrossPos, level with the last point's y and
                // then the first point's y.
                pts.Add(new System.Windows.Point(CrossPos, Pts[Pts.Count - 1]));
                pts.Add(new System.Windows.Point(CrossPos, Pts[1]));
            }
            else
            {
                pts.Add(new System.Windows.Point(Pts[Pts.Count - 2], CrossPos));
                pts.Add(new System.Windows.Point(Pts[0], CrossPos));
            }

            polygon.Points = pts;

            if (FillStyle != null)
                polygon.Fill = CreateBrush(FillStyle);
        }

        private Path CreatePath()
        {
            Path path = new Path();
            PathGeometry pathGeometry = new PathGeometry();
            path.Data = pathGeometry;

            PathFigure pathFigure = new PathFigure();
            pathGeometry.Figures.Add(pathFigure);
            // The figure starts at the first pair; AddCurveSegments is passed false so the curve
            // stays open and the two baseline lines below finish the outline.
            pathFigure.StartPoint = new System.Windows.Point(Pts[0], Pts[1]);

            AddCurveSegments(pathFigure.Segments, Pts, false);

            LineSegment lineSegment;
            if (Vertical)
            {
                lineSegment = new LineSegment();
                lineSegment.Point = new System.Windows.Point(CrossPos, Pts[Pts.Count - 1]);
                pathFigure.Segments.Add(lineSegment);

                lineSegment = new LineSegment();
                lineSegment.Point = new System.Windows.Point(CrossPos, Pts[1]);
                pathFigure.Segments.Add(lineSegment);
            }
            else
            {
                lineSegment = new LineSegment();
                lineSegment.Point = new System.Windows.Point(Pts[Pts.Count - 2], CrossPos);
                pathFigure.Segments.Add(lineSegment);

                lineSegment = new LineSegment();
                lineSegment.Point = new System.Windows.Point(Pts[0], CrossPos);
                pathFigure.Segments.Add(lineSegment);
            }
            // IsClosed adds the final edge from the baseline corner under the first point back to
            // the start point.
            pathFigure.IsClosed = true;

            return path;
        }

        public override void Render(PdfFileWriter.PdfContents contents)
        {
            if (!Visible)
                return;

            // A null context means no fill is drawn; a non-null one supplies the paint operator
            // used for the outline.
            FillContext fillContext = SetPdfFillOptions(contents, FillStyle);
            if (fillContext != null)
            {
                //Fill or clip first
                contents.SaveGraphicsState();

                // The save/restore pair bounds any clip set by a ClipPathEor operator, so
                // DrawShading paints only inside the outline and the later stroke is not clipped.
                DrawFigure(contents, fillContext.PaintOp);
                fillContext.DrawShading(contents);

                contents.RestoreGraphicsState();
            }

            // The stroke comes after the fill so it lies on top; CloseStroke also strokes the
            // closing edge back to the first point.
            if (SetPdfStrokeOptions(contents))
            {
                DrawFigure(contents, PdfFileWriter.PaintOp.CloseStroke);
            }
        }

        private void DrawFigure(PdfFileWriter.PdfContents contents, PdfFileWriter.PaintOp paintOp)
        {
            // Fewer than two values means no complete point, so nothing is emitted for either the
            // fill or the stroke.
            if (Pts.Count < 2)
                return;

            List<System.Drawing.PointF> dpts = GetDPoints(Pts);
            if (IsCurve)
            {
                // The curve branch builds the outline with path operators and sets the paint
                // operator only after the last LineTo, since that operator ends the path.
                contents.MoveTo(Pts[0], Pts[1]);
                RenderCurve(contents, Pts, false);

                if (Vertical)
                {
                    contents.LineTo(CrossPos, Pts[Pts.Count - 1]);
                    contents.LineTo(CrossPos, Pts[1]);
                }
                else
                {
                    contents.LineTo(Pts[Pts.Count - 2], CrossPos);
                    contents.LineTo(Pts[0], CrossPos);
                }

                contents.SetPaintOp(paintOp);
            }
            else
            {
                // The straight branch appends the same two baseline corners as the canvas polygon
                // and passes the whole closed list to DrawPolygon with the caller's operator.
                if (Vertical)
                {
                    dpts.Add(new System.Drawing.PointF((float)CrossPos, (float)Pts[Pts.Count - 1]));
                    dpts.Add(new System.Drawing.PointF((float)CrossPos, (float)Pts[1]));              
                }
                else
                {
                    dpts.Add(new System.Drawing.PointF((float)Pts[Pts.Count - 2], (float)CrossPos));
                    dpts.Add(new System.Drawing.PointF((float)Pts[0], (float)CrossPos));
                }

                contents.DrawPolygon(dpts.ToArray(), paintOp);
            }
        }

        public override Rect GetBBox()
        {
            // An empty Rect signals no extent when there is no complete point.
            if (Pts.Count < 2)
                return Rect.Empty;

            List<System.Drawing.PointF> dpts = GetDPoints(Pts);

            // The baseline corners are included so the box reaches CrossPos; e.g. points with y
            // from 30 to 50 and CrossPos = 100 give a box spanning y 30 to 100.
            if (Vertical)
            {
                dpts.Add(new System.Drawing.PointF((float)CrossPos, (float)Pts[Pts.Count - 1]));
                dpts.Add(new System.Drawing.PointF((float)CrossPos, (float)Pts[1]));              
            }
            else
            {
                dpts.Add(new System.Drawing.PointF((float)Pts[Pts.Count - 2], (float)CrossPos));
                dpts.Add(new System.Drawing.PointF((float)Pts[0], (float)CrossPos));
            }

            return CalculateBounds(dpts);
        }
    }
}
