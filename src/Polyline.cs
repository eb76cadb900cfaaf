/*
 * Draws a stroked polyline through nullable x,y pairs onto a WPF canvas or into PDF content, with
 * no fill. Both renderers first strip missing pairs from the ends with TrimPoints and require at
 * least two points. They optionally repeat the first pair to close the line, then walk the pairs,
 * splitting the line at any missing or NaN coordinate unless NullHandling is "connect". Runs with
 * fewer than two points are dropped.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace brivaBex.Export
{
    public class Polyline : Shape
    {
        /// <summary>
        /// Flat nullable coordinates: a null or NaN in either value of a pair marks that point as
        /// missing.
        /// </summary>
        private List<double?> _Pts;
        public List<double?> Pts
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

        /// <summary>
        /// Only the exact string "connect" joins across missing points; any other value, including
        /// null, breaks the line there.
        /// </summary>
        private string _NullHandling;
        public string NullHandling
        {
            get { return _NullHandling; }
            set { _NullHandling = value; }
        }

        public Polyline()
        {
        }

        public override void Render(Canvas canvas, Geometry clip, bool shadow)
        {
            if (!Visible)
                return;

            List<double?> pts = TrimPoints(Pts);
            // Four values is two points, the minimum for a visible segment.
            if (pts.Count < 4)
                return;

            if (Closed)
            {
                // The first pair of Pts is repeated at the end so the last segment returns to the
                // start.
                pts.Add(Pts[0]);
                pts.Add(Pts[1]);
            }

            bool breakOnNull = (NullHandling != "connect");
            PointCollection polyLinePts = new PointCollection();
            System.Windows.Shapes.Polyline line = new System.Windows.Shapes.Polyline();
            canvas.Children.Add(line);

            // Example: (0,0) (1,1) (null,5) (2,2) (3,3) yields two lines, (0,0)-(1,1) and
            // (2,2)-(3,3), when breaking, or one line through all four real points when
            // connecting.
            for (int n = 0; n < pts.Count; n += 2)
            {
                double? x = pts[n];
                double? y = pts[n + 1];
                if (!x.HasValue || !y.HasValue || double.IsNaN(x.Value) || double.IsNaN(y.Value))
                {
                    //MIssing data
                    if (breakOnNull)
                    {
                        // The finished run is kept only with at least two points, and options are
                        // applied to it only after its points are set.
                        if (polyLinePts.Count > 1)
                        {
                            line.Points = polyLinePts;
                            SetShapeOptions(line, clip, shadow);
                        }

                        //Start a new polyline path
                        line = new System.Windows.Shapes.Polyline();
                        // A fresh WPF polyline is added for the next run; it stays on the canvas
                        // even if no points follow.
                        canvas.Children.Add(line);

                        polyLinePts = new PointCollection();
                    }
                    continue;
                }

                polyLinePts.Add(new System.Windows.Point(x.Value, y.Value));
            }

            if (polyLinePts.Count > 1)
            {
                line.Points = polyLinePts;
                SetShapeOptions(line, clip, shadow);
            }
        }

        public override void Render(PdfFileWriter.PdfContents contents)
        {
            if (!Visible)
                return;

            // Only a stroke is drawn, so no stroke options means nothing to emit.
            if (!SetPdfStrokeOptions(contents))
                return;

            List<double?> pts = TrimPoints(Pts);
            if (pts.Count < 4)
                return;

            if (Closed)
            {
                pts.Add(Pts[0]);
                pts.Add(Pts[1]);
            }

            bool breakOnNull = (NullHandling != "connect");
            List<System.Drawing.PointF> dpts = new List<System.Drawing.PointF>();
            for (int n = 0; n < pts.Count; n += 2)
            {
                double? x = pts[n];
                double? y = pts[n + 1];
                if (!x.HasValue || !y.HasValue || double.IsNaN(x.Value) || double.IsNaN(y.Value))
                {
                    //MIssing data
                    if (breakOnNull)
                    {
                        // Each run becomes its own stroke, so no segment is drawn across the gap.
                        if (dpts.Count > 1)
                            contents.DrawPolygon(dpts.ToArray(), PdfFileWriter.PaintOp.Stroke);

                        //Start a new polyline path
                        dpts = new List<System.Drawing.PointF>();
                    }
                    continue;
                }

                dpts.Add(new System.Drawing.PointF((float)x.Value, (float)y.Value));
            }

            if (dpts.Count > 1)
                contents.DrawPolygon(dpts.ToArray(), PdfFileWriter.PaintOp.Stroke);
        }

        /// <summary>
        /// Works on a copy, so Pts is unchanged. Pairs with a null x or y are removed from the
        /// front, then from the back; NaN values are not trimmed and are skipped later instead.
        /// Example: {null,null, 1,2, 3,4, null,7} becomes {1,2, 3,4}.
        /// </summary>
        private List<double?> TrimPoints(List<double?> pts)
        {
            List<double?> newPts = new List<double?>(pts);

            int count = newPts.Count;
            // count > 1 keeps a full pair available for RemoveRange and stops the loop once the
            // list is empty.
            while (count > 1 && (!newPts[0].HasValue || !newPts[1].HasValue))
            {
                newPts.RemoveRange(0, 2);
                count = newPts.Count;
            }

            while (count > 1 && (!newPts[count - 2].HasValue || !newPts[count - 1].HasValue))
            {
                newPts.RemoveRange(count - 2, 2);
                count = newPts.Count;
            }
            return newPts;
        }
    }
}
