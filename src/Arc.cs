/*
 * Describes a circular arc by centre, radius and start and end angles in radians, and draws it
 * either as a WPF Path on a canvas or as PDF path operators. The WPF route builds one ArcSegment
 * between the two end points. The PDF route converts the angles to degrees and hands them to
 * AppendPartialArc. AppendPartialArc walks the quadrants the sweep crosses, using Quadrant to
 * place the start and end, and emits one Bezier curve per quadrant piece through
 * AppendPartialArcQuadrant. Only the first piece uses the caller's start mode; later pieces
 * continue from the previous end point, so they must be emitted in sweep order.
 */
using PdfFileWriter;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Controls;

namespace brivaBex.Export
{
	/// <summary>
	/// Summary description for Arc.
	/// </summary>
	public class Arc:Shape
	{
        /// <summary>
        /// Multiplier from degrees to radians, e.g. 90 * Deg2Rad = π/2.
        /// </summary>
        private const double Deg2Rad = (System.Math.PI / 180.0);
        /// <summary>
        /// π/2, used when an ellipse angle is mapped to its curve parameter.
        /// </summary>
        private const double πHalf = 0.5 * System.Math.PI;

        public Arc()
        {
        }

        /// <summary>
        /// X co-ordinate of arc
        /// </summary>
        public double X { get; set; }

        /// <summary>
        /// Y co-ordinate of arc
        /// </summary>
        public double Y { get; set; }

        /// <summary>
        /// Radius of arc
        /// </summary>
        public double Radius { get; set; }

        /// <summary>
        /// Start Angle of the arc in radians
        /// </summary>
        public double StartAngle { get; set; }

        /// <summary>
        /// End Angle of the arc in radians
        /// </summary>
        public double EndAngle { get; set; }
                
        //*************************************************
        //WPF export
        //**********************

        /// <summary>
        /// Renders the shape.
        /// </summary>
        public override void Render(Canvas canvas, Geometry clip, bool shadow)
        {
            // A hidden arc adds nothing to the canvas.
            if (!Visible)
            {
                return;
            }
            var path = CreatePath();
            canvas.Children.Add(path);                        
            // Stroke, clip and shadow go onto the path; no fill is set, so the arc is only an
            // outline.
            SetShapeOptions(path, clip, shadow);                                    
        }

        private Path CreatePath()
        {
            var path = new System.Windows.Shapes.Path();            
            var pathGeometry = new PathGeometry();            
            path.Data = pathGeometry;

            PathFigure pathFigure = new PathFigure();            
            pathGeometry.Figures.Add(pathFigure);            
            
            // Start point on the circle: centre plus radius times (cos, sin) of StartAngle. With
            // X=100, Y=50, Radius=10 and StartAngle=0 it is (110, 50).
            double x = X + System.Math.Cos(StartAngle) * Radius;
            double y = Y + System.Math.Sin(StartAngle) * Radius;

            pathFigure.StartPoint = new System.Windows.Point(x, y);  



            // End point from EndAngle the same way; EndAngle π/2 gives (100, 60) in the example
            // above, below the centre, since y grows downward on a WPF canvas.
            x = X + System.Math.Cos(EndAngle) * Radius;
            y = Y + System.Math.Sin(EndAngle) * Radius;

            var arcSegment = new ArcSegment();          
            
            arcSegment.Point = new System.Windows.Point(x,y);
            // Equal radii make the segment part of a circle of the given radius through both
            // points.
            arcSegment.Size = new System.Windows.Size(Radius, Radius);            
            arcSegment.RotationAngle = (EndAngle - StartAngle);
            // A sweep of π or more needs the larger of the two candidate arcs through the two
            // points.
            arcSegment.IsLargeArc = ((EndAngle - StartAngle) >= System.Math.PI);
            // Clockwise on a y-down canvas is the direction in which angles grow, so the arc runs
            // from the start point towards growing angles.
            arcSegment.SweepDirection = System.Windows.Media.SweepDirection.Clockwise;

            pathFigure.Segments.Add(arcSegment);

            return path;
        }
        
        //*******************************************
        //PDF export
        //*********************************

        public override void Render(PdfContents contents)
        {
            // A hidden arc writes nothing to the PDF.
            if (!Visible)
            {
                return;
            }
            // Without a stroke style, or with zero line width, nothing is drawn, as the arc has no
            // fill here.
            if (this.SetPdfStrokeOptions(contents))
            {
                //radius, width and height
                double r = System.Math.Max(0, this.Radius);
                // The radius is clamped to 0 or more first; d is the side of the bounding square.
                double d = 2.0 * r;

                // Top-left corner of the bounding square around the centre (X, Y).
                double x = this.X - r;
                double y = this.Y - r;
                double sweepStart = RadianToDegree(this.StartAngle);
                double sweepEnd = RadianToDegree(this.EndAngle);                                                
                // Signed sweep in degrees: StartAngle 0 and EndAngle π give start 0 and sweep 180;
                // a smaller EndAngle gives a negative sweep, drawn the other way round.
                double sweep = sweepEnd - sweepStart;

                // AppendPartialArc takes the corner of the arc's bounding square.
                this.AppendPartialArc(
                    contents,
                    x, y, d, d,
                    sweepStart,
                    sweep,
                    Arc.PathStart.MoveTo1st,
                    System.Windows.Media.Matrix.Identity
                    );

                // Strokes the path built by AppendPartialArc without closing it.
                contents.SetPaintOp(PaintOp.Stroke);
            }
        }

        /// <summary>
        /// Splits a sweep into pieces that each lie inside one 90° quadrant and appends one Bezier
        /// curve per piece, scaled to the box (x, y, width, height) and passed through matrix.
        /// Angles are in degrees, and a positive sweep runs towards growing angles. Example: start
        /// 30, sweep 120 gives the pieces 30..90 and 90..150.
        /// </summary>
        internal void AppendPartialArc(PdfContents contents, double x, double y, double width, double height, double startAngle, double sweepAngle, PathStart pathStart, Matrix matrix)
        {
            // normalize sweepStart to 0 .. +360

            double sweepStart = startAngle;
            // Brings the start into 0..360: -30 becomes -30 + 1·360 = 330, and 450 becomes 450 -
            // 360 = 90. -360 becomes 360, which the border swap below may turn into 0.
            if (sweepStart < 0)
                sweepStart += (1 + System.Math.Floor(System.Math.Abs(sweepStart) / 360)) * 360;
            else if (sweepStart > 360)
                sweepStart -= System.Math.Floor(sweepStart / 360) * 360;
            System.Diagnostics.Debug.Assert(sweepStart >= 0 && sweepStart <= 360);

            // normalize sweepAngle to -360 .. +360

            double sweepAng = sweepAngle;
            // A sweep beyond a full turn is cut to one full turn in its own direction.
            if (sweepAng < -360)
                sweepAng = -360;
            else if (sweepAng > 360)
                sweepAng = 360;

            // treat 0 .. 360 specially
            //Special Case: Sweeping the angle from 0 (ZERO) degrees to -360 (MINUS THREE HUNDRED SIXTY) degrees.
            if (sweepStart == 0 && sweepAng < 0)
                sweepStart = 360;
            else if (sweepStart == 360 && sweepAng > 0)
                sweepStart = 0;

            // A sweep of at most 90° may fit in one piece; the loop below also uses this flag to
            // avoid stopping on the first pass when a long sweep ends back in its own start
            // quadrant.
            bool simple = System.Math.Abs(sweepAng) <= 90;

            // calculate end angle in {0...360} deg 
            double endAngle = sweepStart + sweepAng;
            // An end below 0 is wrapped into range, e.g. 30 - 60 = -30 becomes 330. An end above
            // 360 is left as it is, for Quadrant and AppendPartialArcQuadrant to reduce.
            if (endAngle < 0)
                endAngle += (1 + System.Math.Floor(System.Math.Abs(endAngle) / 360)) * 360;

            // this function is very limited
            bool clockwise = sweepAngle > 0;
            // Start and end use opposite border rules in Quadrant, so an angle on a border counts
            // toward the quadrant the sweep actually covers. A zero sweep counts as
            // counter-clockwise.
            int startQuadrant = Quadrant(sweepStart, true, clockwise);
            int endQuadrant = Quadrant(endAngle, false, clockwise);

            // handle simple but important special case
            if (startQuadrant == endQuadrant && simple)
                AppendPartialArcQuadrant(contents, x, y, width, height, sweepStart, endAngle, pathStart, matrix);
            else
            {
                // First step: calculate 'middle'...
                int cur = startQuadrant;
                // Walks the quadrants from the start in sweep direction: the first piece runs from
                // the start angle to the quadrant border, middle pieces cover whole quadrants, and
                // the last runs from its border to the end angle. Example: start 10, sweep 360
                // gives 10..90, 90..180, 180..270, 270..360 and then, back in quadrant 0, 0..370,
                // reduced to 0..10.
                bool first = true;
                do
                {
                    // Only the first piece uses the caller's pathStart. It ends at the quadrant's
                    // upper edge (cur·90 + 90) when clockwise and at its lower edge (cur·90)
                    // otherwise.
                    if (cur == startQuadrant && first)
                    {
                        double α = cur * 90 + (clockwise ? 90 : 0);
                        AppendPartialArcQuadrant(contents, x, y, width, height, sweepStart, α, pathStart, matrix);
                    }
                    else if (cur == endQuadrant)
                    {
                        // Last piece: starts at the border through which the sweep enters and
                        // continues from the current point with Ignore1st.
                        double α = cur * 90 + (clockwise ? 0 : 90);
                        AppendPartialArcQuadrant(contents, x, y, width, height, α, endAngle, PathStart.Ignore1st, matrix);
                    }
                    else
                    {
                        // Middle piece covering the whole quadrant in sweep direction.
                        double α = cur * 90 + (clockwise ? 0 : 90);
                        double β = cur * 90 + (clockwise ? 90 : 0);
                        AppendPartialArcQuadrant(contents, x, y, width, height, α, β, PathStart.Ignore1st, matrix);
                    }

                    // Stops after the end quadrant's piece, except on the first pass of a sweep
                    // over 90° whose end lies back in the start quadrant.
                    if (cur == endQuadrant && simple)
                        break;

                    // From the second pass on, reaching the end quadrant always ends the loop.
                    simple = true;
                    // Steps to the next quadrant with wrap-around: 3 goes to 0 when clockwise, and
                    // 0 goes to 3 otherwise.
                    if (clockwise)
                        cur = cur == 3 ? 0 : cur + 1;
                    else
                        cur = cur == 0 ? 3 : cur - 1;

                    first = false;

                } while (true);
            }
        }
        //=== Helper functions (experimental)==================
        // Gets the quadrant in the range of 0 to 3 where φ points to exactly a quadrants borders are treated specially. Case start==true means that
        // an angle of exactly 360° is treated as being in quadrant 0 (not 3). And if start==false, an of angle exactly 0 is treated as being in quadrant 3. clockwise decides whether the angle increases from 0..90 in the quadrant or decreases.
        internal int Quadrant(double φ, bool start, bool clockwise)
        {
            // Requires φ ≥ 0; the result is floor(φ/90), in which φ is first reduced if it is
            // above 360.
            System.Diagnostics.Debug.Assert((φ >= 0));
            // Only values above 360 are reduced, so 360 itself reaches the border rule as quadrant
            // 4.
            if (φ > 360) φ -= Math.Floor(φ / 360) * 360;

            int q = (int)(φ / 90);
            if (q * 90 == φ)
            {
                // A border angle moves one quadrant back (0 wraps to 3) unless it is the start of
                // a clockwise sweep or the end of a counter-clockwise one. Examples: 90 as a
                // clockwise start gives 1 and as a clockwise end gives 0; 360 as a clockwise end
                // gives 3; 0 as a counter-clockwise end stays 0.
                if (!((start && clockwise) || (!start && !clockwise)))
                    q = q == 0 ? 3 : q - 1;
            }
            else
                q = clockwise ? (int)System.Math.Floor(φ / 90) % 4 : (int)Math.Floor(φ / 90);

            return q;
        }
        /// <summary>
        /// How the first point of a quadrant piece enters the path: MoveTo1st opens a new subpath
        /// there, LineTo1st joins it to the current point with a straight line, and Ignore1st adds
        /// nothing because the previous piece already ends there.
        /// </summary>
        internal enum PathStart
        {
            MoveTo1st = 0,
            LineTo1st = 1,
            Ignore1st = 2,
        }

        // Appends a Bezier curve approximating the part of the arc that lies within a single quadrant.
        internal void AppendPartialArcQuadrant(PdfContents contents, double x, double y, double width, double height, double α, double β, PathStart pathStart, Matrix matrix)
        {
            // Expects α in 0..360 and β within 90° of α after reduction, so that the piece fits
            // one quadrant.
            System.Diagnostics.Debug.Assert(α >= 0 && α <= 360);
            System.Diagnostics.Debug.Assert((β >= 0));
            // β can exceed 360, as in the 0..370 piece of a full turn, and is brought back, e.g.
            // 370 becomes 10.
            if (β > 360) β -= System.Math.Floor(β / 360) * 360;
            System.Diagnostics.Debug.Assert((Math.Abs(α - β) <= 90));

            // Scale the x and y radius
            double xRadius = width / 2;
            double yRadius = height / 2;

            // Centre of the box; xRadius and yRadius are its half sides.
            double cx = x + xRadius;
            double cy = y + yRadius;

            bool swap = false;
            // Pieces in the lower half (both angles 180 or more) are moved back by 180°, and the
            // swap branch below mirrors every point through the centre, since cos and sin of an
            // angle plus 180° are the negatives of those of the angle. E.g. 270..360 is computed
            // as 90..180 and then mirrored.
            if (α >= 180 && β >= 180)
            {
                α -= 180;
                β -= 180;
                swap = true;
            }

            // Convert degree to radians
            if (width == height)
            {
                // With a square box the degree angles convert directly to radians; Arc.Render
                // always passes a square, so it takes this branch.
                α *= Deg2Rad;
                β *= Deg2Rad;
            }
            else
            {
                // see GDI+ documentation for explanation
                α *= Deg2Rad;
                // For an ellipse each angle becomes π/2 − atan(yRadius·cos/(xRadius·sin)). Where
                // sin is near zero, as at 0° or 180°, the radian angle is kept unchanged.
                double sinα = System.Math.Sin(α);
                if (System.Math.Abs(sinα) > 1e-10)
                    α = πHalf - System.Math.Atan(yRadius * System.Math.Cos(α) / (xRadius * sinα));
                β *= Deg2Rad;
                double sinβ = System.Math.Sin(β);
                if (System.Math.Abs(sinβ) > 1e-10)
                    β = πHalf - System.Math.Atan(yRadius * System.Math.Cos(β) / (xRadius * sinβ));
            }

            // Unit quadrant approximated by one Bezier curve
            double κ = 4.0 * (1 - System.Math.Cos((α - β) / 2)) / (3 * System.Math.Sin((β - α) / 2));

            // κ above equals 4/3·tan((β−α)/4), the tangent length that makes a cubic Bezier follow
            // a circular arc. For a 90° piece it is about 0.5523, and it turns negative when β <
            // α, which points the tangents the counter-clockwise way.
            double sinα2 = System.Math.Sin(α);
            double cosα2 = System.Math.Cos(α);
            double sinβ2 = System.Math.Sin(β);
            double cosβ2 = System.Math.Cos(β);

            Point pt;

            // Every point is the centre plus the radii times unit-circle values, and each one is
            // passed through matrix.
            if (!swap)
            {
                // Scale and move the unit quadrant 0 to the desired quadrant
                switch (pathStart)
                {
                    case Arc.PathStart.MoveTo1st:
                        pt = matrix.Transform(new Point(cx + xRadius * cosα2, cy + yRadius * sinα2));
                        contents.MoveTo(pt.X, pt.Y);
                        break;

                    case Arc.PathStart.LineTo1st:
                        pt = matrix.Transform(new Point(cx + xRadius * cosα2, cy + yRadius * sinα2));
                        contents.LineTo(pt.X, pt.Y);
                        break;

                    case Arc.PathStart.Ignore1st:
                        break;
                }
                // pt1 is the start point moved along the tangent (−sin α, cos α) by κ, pt2 is the
                // end point moved back along the tangent at β, and pt3 is the end point itself.
                Point
                  pt1 = matrix.Transform(new Point(cx + xRadius * (cosα2 - κ * sinα2), cy + yRadius * (sinα2 + κ * cosα2))),
                  pt2 = matrix.Transform(new Point(cx + xRadius * (cosβ2 + κ * sinβ2), cy + yRadius * (sinβ2 - κ * cosβ2))),
                  pt3 = matrix.Transform(new Point(cx + xRadius * cosβ2, cy + yRadius * sinβ2));

                // The curve continues from the current point, which pathStart or the previous
                // piece has already placed at the start point.
                contents.DrawBezier(pt1.X, pt1.Y, pt2.X, pt2.Y, pt3.X, pt3.Y);
            }
            else
            {
                // Scale and move the unit quadrant 0 to the desired quadrant
                switch (pathStart)
                {
                    // Same construction with every offset from the centre negated, which undoes
                    // the 180° shift made above.
                    case Arc.PathStart.MoveTo1st:
                        pt = matrix.Transform(new Point(cx - xRadius * cosα2, cy - yRadius * sinα2));
                        contents.MoveTo(pt.X, pt.Y);
                        break;

                    case Arc.PathStart.LineTo1st:
                        pt = matrix.Transform(new Point(cx - xRadius * cosα2, cy - yRadius * sinα2));
                        contents.LineTo(pt.X, pt.Y);
                        break;

                    case Arc.PathStart.Ignore1st:
                        break;
                }
                Point
                  pt1 = matrix.Transform(new Point(cx - xRadius * (cosα2 - κ * sinα2), cy - yRadius * (sinα2 + κ * cosα2))),
                  pt2 = matrix.Transform(new Point(cx - xRadius * (cosβ2 + κ * sinβ2), cy - yRadius * (sinβ2 - κ * cosβ2))),
                  pt3 = matrix.Transform(new Point(cx - xRadius * cosβ2, cy - yRadius * sinβ2));

                contents.DrawBezier(pt1.X, pt1.Y, pt2.X, pt2.Y, pt3.X, pt3.Y);
            }

        }
    }

}
