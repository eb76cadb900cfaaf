/*
 * Draws a pie slice, or a ring segment when InnerRadius is set, onto a WPF canvas or into PDF
 * content. The centre is (X, Y), and the angles come from StartAngle and EndAngle inherited from
 * Arc. The canvas path treats them as radians through Math.Cos and Math.Sin, while the PDF path
 * converts them to degrees. OuterRadius, when set, replaces Radius for the outer edge. Both paths
 * trace the outer arc, then either the inner arc in reverse or a line to the centre.
 */
using System.Drawing;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace brivaBex.Export
{
    public class PieSlice : Arc
    {
        /// <summary>
        /// When null the slice is a wedge meeting at the centre; when set the slice is a band
        /// between the two radii.
        /// </summary>
        private double? _InnerRadius;
        public double? InnerRadius
        {
            get { return _InnerRadius; }
            set { _InnerRadius = value; }
        }

        private double? _OuterRadius;
        public double? OuterRadius
        {
            get { return _OuterRadius; }
            set { _OuterRadius = value; }
        }

        public PieSlice()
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
            PathGeometry pathGeometry = new PathGeometry();
            path.Data = pathGeometry;

            PathFigure pathFigure = new PathFigure();
            pathGeometry.Figures.Add(pathFigure);

            double startAngle = StartAngle;
            double endAngle = EndAngle;
            double radius = OuterRadius.HasValue ? OuterRadius.Value : Radius;

            double pointX;
            double pointY;

            // Sweeps at or above maxDiff are capped: start 0 and end 7 gives endAngle =
            // 6.2830603071795865, and all end points below use that capped angle.
            double maxDiff = 6.2830603071795865;
            if (endAngle - startAngle >= maxDiff)
               endAngle = startAngle + maxDiff;

            if (InnerRadius.HasValue)
            {
                double innerRadius = InnerRadius.Value;

                // The figure starts on the inner circle at endAngle and arcs counterclockwise back
                // to startAngle, the reverse of the outer arc, so the two arcs bound one closed
                // band.
                pointX = X + System.Math.Cos(endAngle) * innerRadius;
                pointY = Y + System.Math.Sin(endAngle) * innerRadius;
                pathFigure.StartPoint = new System.Windows.Point(pointX, pointY);

                pointX = X + System.Math.Cos(startAngle) * innerRadius;
                pointY = Y + System.Math.Sin(startAngle) * innerRadius;

                ArcSegment arcSegment = new ArcSegment();
                arcSegment.Point = new System.Windows.Point(pointX, pointY);
                arcSegment.Size = new System.Windows.Size(innerRadius, innerRadius);
                arcSegment.RotationAngle = endAngle - startAngle;
                // IsLargeArc picks the longer of the two possible arcs once the sweep reaches pi
                // radians; e.g. a sweep of 4 radians is large, 3 is not.
                arcSegment.IsLargeArc = (endAngle - startAngle >= System.Math.PI);
                arcSegment.SweepDirection = SweepDirection.Counterclockwise;
                pathFigure.Segments.Add(arcSegment);
            }
            else
            {
                // Without an inner radius the figure starts at the centre, giving a wedge.
                pathFigure.StartPoint = new System.Windows.Point(X, Y);
            }

            // Example: X = Y = 100, radius 50, start 0, end pi/2 gives an outer arc from (150,
            // 100) to about (100, 150).
            pointX = X + System.Math.Cos(startAngle) * radius;
            pointY = Y + System.Math.Sin(startAngle) * radius;
            LineSegment lineSegment = new LineSegment();
            lineSegment.Point = new System.Windows.Point(pointX, pointY);
            pathFigure.Segments.Add(lineSegment);

            pointX = X + System.Math.Cos(endAngle) * radius;
            pointY = Y + System.Math.Sin(endAngle) * radius;
            ArcSegment arcSegment2 = new ArcSegment();
            arcSegment2.Point = new System.Windows.Point(pointX, pointY);
            arcSegment2.Size = new System.Windows.Size(radius, radius);
            arcSegment2.RotationAngle = endAngle - startAngle;
            arcSegment2.IsLargeArc = (endAngle - startAngle >= System.Math.PI);
            arcSegment2.SweepDirection = SweepDirection.Clockwise;
            pathFigure.Segments.Add(arcSegment2);

            // Closing the figure adds the edge from the outer end point back to the start point,
            // which is either the inner end point or the centre.
            pathFigure.IsClosed = true;

            return path;

        }

        public override void Render(PdfFileWriter.PdfContents contents)
        {
            if (!Visible)
                return;

            FillContext fillContext = SetPdfFillOptions(contents, FillStyle);
            if (fillContext != null)
            {
                //Fill or clip first
                contents.SaveGraphicsState();

                DrawFigure(contents, fillContext.PaintOp);
                fillContext.DrawShading(contents);

                contents.RestoreGraphicsState();
            }

            if (SetPdfStrokeOptions(contents))
            {
                DrawFigure(contents, PdfFileWriter.PaintOp.Stroke);
            }
        }

        private void DrawFigure(PdfFileWriter.PdfContents contents, PdfFileWriter.PaintOp paintOp)
        {
            // Both angles are converted with RadianToDegree before the sweep is taken, so sweep is
            // in the same unit passed to AppendPartialArc and keeps the sign of EndAngle -
            // StartAngle.
            double startAngle = (RadianToDegree(StartAngle));
            double endAngle = RadianToDegree(EndAngle);
            double sweep = (endAngle - startAngle);

            double radius = OuterRadius.HasValue ? OuterRadius.Value : Radius;
            // A negative radius is clamped to 0. The arc is given as the box of its circle: centre
            // (100,100) and radius 50 give x = y = 50 and width = height = 100.
            double arcRadius = System.Math.Max(0, radius);
            double diam = 2d * arcRadius;
            double x = X - arcRadius;
            double y = Y - arcRadius;
            AppendPartialArc(contents, x, y, diam, diam,
                startAngle, sweep, PathStart.MoveTo1st, System.Windows.Media.Matrix.Identity);

            if (InnerRadius.HasValue)
            {
                arcRadius = System.Math.Max(0, InnerRadius.Value);
                diam = 2d * arcRadius;

                x = X - arcRadius;
                y = Y - arcRadius;

                // The inner arc starts at endAngle and runs back by -sweep, and is joined to the
                // outer arc through the LineTo1st start mode.
                AppendPartialArc(contents, x, y, diam, diam,
                    endAngle, -sweep, PathStart.LineTo1st, System.Windows.Media.Matrix.Identity);
            }
            else
            {
                // Without an inner radius the outline runs from the outer arc's end straight to
                // the centre.
                contents.LineTo(X, Y);
            }

            // The paint operator is set only once both edges are in the path.
            contents.SetPaintOp(paintOp);
        }
    }
}
