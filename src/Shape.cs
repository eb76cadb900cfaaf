/*
 * Base for the exported shapes: it holds the canvas-style drawing settings (fill and stroke
 * styles, line width, dashes, shadow, visibility). It also holds the helpers that subclasses use
 * to turn these settings into WPF brushes, strokes and effects, or into PDF colour, dash and fill
 * state. Colours arrive as strings, either rgba(...) or text handed to the WPF or System.Drawing
 * converters; a fill may instead be a gradient JSON object. Point lists are flat x, y sequences
 * that the point and curve helpers read in pairs. Subclasses override the two Render methods and
 * GetBBox; RenderShadow draws a recoloured, offset copy before the shape itself.
 */
using System.Collections.Generic;
using System.Linq;
using PdfFileWriter;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Web.UI;
using System.Web.UI.WebControls;
using System;
using System.Drawing.Imaging;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows;
using System.Windows.Media.Effects;
using System.Windows.Controls;


namespace brivaBex.Export
{
    public class Shape
    {
        public Shape()
        {
            //default values
            Visible = true;
            // SetShapeOptions and RenderShadow skip the shadow only when ShadowColor equals this
            // exact text.
            ShadowColor = "rgba(0, 0, 0, 0)";
        }

        /// <summary>
        /// Either a colour string or a gradient JObject with a "type" field; null means no fill,
        /// and any other type draws no fill.
        /// </summary>
        public object FillStyle { get; set; }
        public string StrokeStyle { get; set; }
        public double LineWidth { get; set; }
        public bool Visible { get; set; }        
        public string ShadowColor { get; set; }        
        public double ShadowBlur { get; set; }
        public double ShadowOffsetX { get; set; }
        public double ShadowOffsetY { get; set; }
        /// <summary>
        /// Dash and gap lengths in drawing units; the WPF route divides them by LineWidth, while
        /// the PDF route uses them as given.
        /// </summary>
        public List<double> StrokeDashArray { get; set; }
        public PdfDocument PdfDocument { get; set; }
        public ExportCanvas ExportCanvas { get; set; }

        //radians to degrees**************
        public double RadianToDegree(double angle)
        {
            // E.g. π/2 gives 90.
            return angle * (180.0 / System.Math.PI);
        }
        //***********reverse points
        public List<double> ReversePoints(List<double> pts)
        {
            List<double> arr = new List<double>();
            // Reverses the order of the x, y pairs while keeping each pair intact: [1, 2, 3, 4, 5,
            // 6] gives [5, 6, 3, 4, 1, 2]. With an odd count the leading value is left out.
            for (int i = pts.Count - 2; i >= 0; i -= 2)
            {
                arr.Add(pts[i]);
                arr.Add(pts[i + 1]);
            }
            return arr;
        }
        //*****Calculate bezier control points===================
        public double[] GetBezierControlPoints(double x0, double y0, double x1, double y1, double x2, double y2, double t)
        {
            // Control points for the curve through the middle point: both lie on a line through it
            // parallel to the chord from point 0 to point 2, and tension t is split between them
            // by the ratio of the neighbouring distances. Example: (0,0), (1,0), (2,0) with t 0.4
            // gives fa = fb = 0.2 and the points (0.6, 0) and (1.4, 0).
            double d01 = System.Math.Sqrt(System.Math.Pow(x1 - x0, 2) + System.Math.Pow(y1 - y0, 2));
            double d12 = System.Math.Sqrt(System.Math.Pow(x2 - x1, 2) + System.Math.Pow(y2 - y1, 2));
            double fa = t * d01 / (d01 + d12);
            double fb = t - fa;
            double p1x = x1 + fa * (x0 - x2);
            double p1y = y1 + fa * (y0 - y2);
            double p2x = x1 - fb * (x0 - x2);
            double p2y = y1 - fb * (y0 - y2);

            // The first pair is the incoming control point on the side of point 0 and the second
            // is the outgoing one on the side of point 2; the curve builders index cp by this
            // order.
            return (new double[] { p1x, p1y, p2x, p2y });
        }

        /// <summary>
        /// Create color
        /// </summary>
        public static Color  CreateColor (string strColor)
        {
            // Lowercasing makes names and the rgba prefix case-insensitive; a null string throws
            // here.
            strColor = strColor.ToLower();
            if (strColor == "grey")
            {
                strColor = "gray";
            }
            Color color;
            // rgba(r, g, b, a) has integer channels and an alpha from 0 to 1 that is scaled to
            // 0..255 and truncated, e.g. rgba(255, 0, 0, 0.5) gives alpha 127. Alpha is parsed
            // with the invariant culture, so it needs a dot as its decimal separator.
            if (strColor.StartsWith("rgba"))
            {
                strColor = strColor.Replace("rgba", "");
                strColor = strColor.Trim(' ', '(', ')');
                string[] rgba = strColor.Split(',');
                int r = int.Parse(rgba[0].Trim());
                int g = int.Parse(rgba[1].Trim());
                int b = int.Parse(rgba[2].Trim());
                int a = (int)(255 * double.Parse(rgba[3].Trim(), System.Globalization.CultureInfo.InvariantCulture));
                color = Color.FromArgb((byte)a, (byte)r, (byte)g, (byte)b);
            }
            else
            {
                // Other text goes to the WPF ColorConverter, e.g. a named colour or a #-hex value.
                color = (Color)ColorConverter.ConvertFromString(strColor);
            }
            return color;
        }

        /// <summary>
        /// Create drawing brush from the definition.
        /// </summary>
        public Brush CreateBrush(object fillStyle)
        {
            // Stays transparent when fillStyle is null or is neither a string nor a JObject.
            Brush brush = Brushes.Transparent;
            var cstyle = fillStyle as string;
            if (cstyle != null)
            {
                Color c = CreateColor(cstyle);
                brush = new SolidColorBrush(c);
            }
            else
            {
                var jobj = fillStyle as JObject;
                if (jobj != null)
                {
                    Gradient gradient;
                    string type = jobj["type"].Value<string>().ToLower();
                    // The type is compared in lower case: only lineargradient selects
                    // LinearGradient, and every other value is read as RadialGradient.
                    if (type == "lineargradient")
                    {
                        gradient = jobj.ToObject<LinearGradient>();
                    }
                    else
                    {
                        gradient = jobj.ToObject<RadialGradient>();
                    }
                    brush = gradient.CreateBrush();
                }
            }
            
            return brush;
        }

        /// <summary>
        /// Get points
        /// </summary>
        public PointCollection GetPoints(List<double> pts)
        {
            PointCollection points = new PointCollection();
            // Reads pts as x, y pairs and needs an even count, as a trailing odd value makes pts[i
            // + 1] go out of range.
            for (int i = 0; i < pts.Count; i += 2)
            {
                points.Add(new Point(pts[i], pts[i + 1]));
            }
            return points;
        }


        /// <summary>
        /// Add path segments for curve
        /// </summary>
        public void AddCurveSegments(PathSegmentCollection segments, List<double> pts, bool closed)
        {
            // Adds segments for a smooth curve through the points with tension 0.4; n counts
            // values, two per point, and the first point itself is not added here.
            var cp = new List<double>();
            int n = pts.Count;
            double tension = 0.4;
            if (n == 4)
            {
                // Two points: a straight line to the second one.
                segments.Add(new LineSegment { Point = new Point(pts[2], pts[3]) });
            }
            else
            {
                if (closed)
                {
                    // A closed curve wraps the list in place, so the caller's list changes: the
                    // first two points are appended and the last point is put before the first.
                    // The two inserts both read pts[n - 1] because the first one shifts the list,
                    // so that index then holds the last x. Points A, B, C become C, A, B, C, A, B.
                    pts.AddRange(new double[] { pts[0], pts[1], pts[2], pts[3] });
                    pts.Insert(0, pts[n - 1]);
                    pts.Insert(0, pts[n - 1]);

                    // One triple per original point gives the incoming and outgoing control points
                    // of A, B and C in that order, 4 values per point.
                    for (int i = 0; i < n; i += 2)
                    {
                        cp.AddRange(GetBezierControlPoints(pts[i], pts[i + 1],
                            pts[i + 2], pts[i + 3],
                            pts[i + 4], pts[i + 5], tension));
                    }

                    // The first point's incoming control point is repeated at the end so the last
                    // segment can close onto it.
                    cp.Add(cp[0]);
                    cp.Add(cp[1]);
                    // Each segment uses the previous point's outgoing control, the next point's
                    // incoming control and ends at pts[i + 2]. With A, B, C this gives A→B, B→C
                    // and C→A, the last ending on the appended copy of A.
                    for (int i = 2; i < n + 2; i += 2)
                    {
                        var bezierSeg = new BezierSegment();
                        bezierSeg.Point1 = new Point(cp[2 * i - 2], cp[2 * i - 1]);
                        bezierSeg.Point2 = new Point(cp[2 * i], cp[2 * i + 1]);
                        bezierSeg.Point3 = new Point(pts[i + 2], pts[i + 3]);
                        segments.Add(bezierSeg);
                    }
                }
                else
                {
                    // An open curve gets control points only for its inner points: k points give k
                    // − 2 sets of 4 values, so at least three points are needed here.
                    for (int i = 0; i < n - 4; i += 2)
                    {
                        cp.AddRange(GetBezierControlPoints(pts[i], pts[i + 1],
                            pts[i + 2], pts[i + 3],
                            pts[i + 4], pts[i + 5], tension));
                    }
                    // The first segment is quadratic, from the first point to the second, using
                    // the second point's incoming control point.
                    var qbezier = new QuadraticBezierSegment();
                    qbezier.Point1 = new Point(cp[0], cp[1]);
                    qbezier.Point2 = new Point(pts[2], pts[3]); 
                    segments.Add(qbezier);

                    // Cubic segments between inner points; with three points there are none.
                    for (int i = 2; i < n - 5; i += 2)
                    {
                        var bezierSeg = new BezierSegment();
                        bezierSeg.Point1 = new Point(cp[2 * i - 2], cp[2 * i - 1]);
                        bezierSeg.Point2 = new Point(cp[2 * i], cp[2 * i + 1]);
                        bezierSeg.Point3 = new Point(pts[i + 2], pts[i + 3]);
                        segments.Add(bezierSeg);
                    }
                    qbezier = new QuadraticBezierSegment();
                    // cp holds 2n − 8 values, so index 2n − 10 is the last inner point's outgoing
                    // control point, used for the final quadratic to the last point.
                    qbezier.Point1 = new Point(cp[2 * n - 10], cp[2 * n - 9]);
                    qbezier.Point2 = new Point(pts[n - 2], pts[n - 1]);
                    segments.Add(qbezier);
                }
            }            
        }


        
        //*******************************************
        //WPF Export
        //*********************************

        /// <summary>
        /// Set common shape options
        /// </summary>
        public void SetShapeOptions(System.Windows.Shapes.Shape shape, System.Windows.Media.Geometry clip, bool shadow)
        {
            // A stroke needs both a style and a non-zero width; otherwise the shape gets no
            // stroke.
            if (StrokeStyle != null && LineWidth != 0)
            {
                shape.Stroke = CreateBrush(StrokeStyle);
                shape.StrokeThickness = LineWidth;
                shape.StrokeLineJoin = PenLineJoin.Round;
                if (StrokeDashArray!=null && StrokeDashArray.Count>0)
                {
                    DoubleCollection dashes = new DoubleCollection();
                    for (int i=0;i<StrokeDashArray.Count;i++)
                    {
                        // WPF dash lengths are multiples of the stroke thickness, so drawing units
                        // are divided by LineWidth: dash 10 at width 2 becomes 5.
                        double da = StrokeDashArray[i] / LineWidth;
                        dashes.Add(da);
                    }
                    shape.StrokeDashArray = dashes;
                }
            }                                    
            // A null clip leaves the shape's Clip unchanged.
            if (clip!=null)
            {
                shape.Clip = clip;
            }
            // The shadow is added only when the caller asks for it and the colour differs from the
            // no-shadow marker.
            if (shadow && ShadowColor!="rgba(0, 0, 0, 0)")
            {
                var effect = new DropShadowEffect();                
                effect.Color = CreateColor(ShadowColor);
                effect.BlurRadius = ShadowBlur;
                // The depth comes from ShadowOffsetX, and direction 315° points down and to the
                // right on the canvas.
                effect.ShadowDepth = ShadowOffsetX;
                effect.Direction = 315;
                shape.Effect = effect;
            }
        }

        /// <summary>
        /// Renders the shape.
        /// </summary>
        public virtual void Render(System.Windows.Controls.Canvas canvas, System.Windows.Media.Geometry clip, bool shadow)
        {            
        }
        
        //*******************************************
        //PDF Export
        //*********************************
                

        //*******************dash style 
        public void SetPdfDashStyle(PdfContents contents)
        {
            // PDF dashes use the values in drawing units, with no division by the line width, and
            // phase 0.
            if (StrokeDashArray != null && StrokeDashArray.Count>0)
            {
                var pattern = new List<double>(StrokeDashArray);
                // An odd list is repeated, as the canvas does, so the PDF pattern keeps whole on/off
                // pairs; [5] becomes [5, 5].
                if (pattern.Count % 2 == 1)
                {
                    pattern.AddRange(StrokeDashArray);
                }
                contents.SetDashLine(pattern.ToArray(), 0);
            }
            else
            {
                // With no dashes, null clears any dash set earlier, giving a solid line.
                contents.SetDashLine(null, 0);
            }
        }

        /// <summary>
        /// Set pdf stroke options, returns true if stroking, false if not.
        /// </summary>
        public virtual bool SetPdfStrokeOptions(PdfContents contents)
        {
            // Same condition as the WPF stroke; false tells the caller not to build or stroke a
            // path.
            if (StrokeStyle == null || LineWidth == 0)
            {
                return false;
            }            
            // Colour, width and dashes become the current stroke state, so the caller must draw
            // its path after this call.
            System.Drawing.Color strokeColor = CreateDColor(StrokeStyle);
            contents.SetColorStroking(strokeColor);
            contents.SetLineWidth(LineWidth);
            SetPdfDashStyle(contents);
            return true;
        }

        /// <summary>
        /// Set pdf fill options, if gradient then returns a shading that must be drawn inside graphics state
        /// </summary>
        public FillContext SetPdfFillOptions(PdfContents contents, object fillStyle)
        {
            FillContext fctx = null;
            if (fillStyle == null)
            {
                // No fill: null, which callers take as a sign to skip filling.
                return fctx;
            }                        
            var cstyle = fillStyle as string;
            if (cstyle != null)
            {
                // Solid colour: set as the fill colour, and the caller fills its path with
                // PaintOp.Fill.
                System.Drawing.Color c = CreateDColor(cstyle);
                contents.SetColorNonStroking(c);
                fctx = new FillContext { Color = c, PaintOp = PaintOp.Fill };
            }
            else
            {
                var jobj = fillStyle as JObject;
                if (jobj != null)
                {
                    Gradient gradient;
                    string type = jobj["type"].Value<string>().ToLower();
                    if (type == "lineargradient")
                    {
                        gradient = jobj.ToObject<LinearGradient>();
                    }
                    else
                    {
                        gradient = jobj.ToObject<RadialGradient>();
                    }
                    gradient.Shape  = this;
                    PdfObject shading = gradient.CreatePdfShading();
                    // A gradient uses the path as a clip (ClipPathEor) and paints the shading
                    // through it, which is why callers wrap this in SaveGraphicsState and
                    // RestoreGraphicsState.
                    fctx = new FillContext { Shading = shading, PaintOp = PaintOp.ClipPathEor };
                }
            }
            // Any other fillStyle type also gives null.
            return fctx;
        }
        
        /// <summary>
        /// Create System.Drawing color
        /// </summary>
        public static System.Drawing.Color CreateDColor(string strColor)
        {
            if (strColor == null)
            {
                // Unlike CreateColor, null is accepted and gives Color.Empty.
                return System.Drawing.Color.Empty;
            }
            strColor = strColor.ToLower();
            if (strColor == "grey")
            {
                strColor = "gray";
            }
            System.Drawing.Color color;
            if (strColor.StartsWith("rgba"))
            {
                strColor = strColor.Replace("rgba", "");
                strColor = strColor.Trim(' ', '(', ')');
                string[] rgba = strColor.Split(',');
                int r = int.Parse(rgba[0].Trim());
                int g = int.Parse(rgba[1].Trim());
                int b = int.Parse(rgba[2].Trim());
                int a = (int)(255 * double.Parse(rgba[3].Trim(), System.Globalization.CultureInfo.InvariantCulture));
                color = System.Drawing.Color.FromArgb((byte)a, (byte)r, (byte)g, (byte)b);
            }
            else
            {
                // Same rgba parsing as CreateColor; other text goes to ColorTranslator.FromHtml,
                // which takes names and #-hex values.
                color = System.Drawing.ColorTranslator.FromHtml(strColor);
            }
            return color;
        }

        /// <summary>
        /// Get points
        /// </summary>
        public List<System.Drawing.PointF> GetDPoints(List<double> pts)
        {
            var points = new List<System.Drawing.PointF>();
            for (int i = 0; i < pts.Count; i += 2)
            {
                // Same pairing as GetPoints, narrowed to float.
                points.Add(new System.Drawing.PointF((float)pts[i], (float)pts[i + 1]));
            }
            return points;
        }

        /// <summary>
        /// Render the curve.
        /// </summary>
        public void RenderCurve(PdfContents contents, List<double> pts, bool closed)
        {
            var cp = new List<double>();
            // n counts values, two per point; every operator continues from the current point,
            // which must already be at the first point.
            int n = pts.Count;
            double tension = 0.4;
            if (n == 4)
            {
                // Two points: a straight line to the second one.
                contents.LineTo(pts[2], pts[3]);
            }
            else
            {
                // Same curve construction as AddCurveSegments, written as PDF path operators; the
                // closed case works on a copy, so that the caller's list can be drawn again.
                if (closed)
                {
                    pts = new List<double>(pts);
                    pts.AddRange(new double[] { pts[0], pts[1], pts[2], pts[3] });
                    pts.Insert(0, pts[n - 1]);
                    pts.Insert(0, pts[n - 1]);

                    for (int i = 0; i < n; i += 2)
                    {
                        cp.AddRange(GetBezierControlPoints(pts[i], pts[i + 1],
                            pts[i + 2], pts[i + 3],
                            pts[i + 4], pts[i + 5], tension));
                    }
                    cp.Add(cp[0]);
                    cp.Add(cp[1]);
                    for (int i = 2; i < n + 2; i += 2)
                    {
                        contents.DrawBezier(cp[2 * i - 2], cp[2 * i - 1], cp[2 * i], cp[2 * i + 1], pts[i + 2], pts[i + 3]);
                    }
                }
                else
                {
                    for (int i = 0; i < n - 4; i += 2)
                    {
                        cp.AddRange(GetBezierControlPoints(pts[i], pts[i + 1],
                            pts[i + 2], pts[i + 3],
                            pts[i + 4], pts[i + 5], tension));
                    }
                    // DrawBezierNoP2 takes one control point and the end point, matching the
                    // quadratic first and last segments of AddCurveSegments.
                    contents.DrawBezierNoP2(cp[0], cp[1], pts[2], pts[3]);

                    for (int i = 2; i < n - 5; i += 2)
                    {
                        contents.DrawBezier(cp[2 * i - 2], cp[2 * i - 1], cp[2 * i], cp[2 * i + 1], pts[i + 2], pts[i + 3]);
                    }
                    // Same index arithmetic as AddCurveSegments: the last inner point's outgoing
                    // control point leads to the last point.
                    contents.DrawBezierNoP2(cp[2 * n - 10], cp[2 * n - 9], pts[n - 2], pts[n - 1]);
                }
            }
        }

        //bounding box calculation
        public virtual Rect GetBBox()
        {
            // Shapes without bounds of their own report Rect.Empty.
            return Rect.Empty;
        }

        /// <summary>
        /// Calculate and return the bounds of points.
        /// </summary>
        public Rect CalculateBounds(List<System.Drawing.PointF> pts)
        {            
            // The bounds start inverted so that the first point sets all four; the Rect spans the
            // smallest and largest x and y found.
            double minX = double.MaxValue;
            double minY = double.MaxValue;
            double maxX = double.MinValue;
            double maxY = double.MinValue;

            for (int i = 0; i < pts.Count; i++)
            {
                System.Drawing.PointF pt = pts[i];
                float x = pt.X;
                float y = pt.Y;
                minX = System.Math.Min(minX, x);
                minY = System.Math.Min(minY, y);
                maxX = System.Math.Max(maxX, x);
                maxY = System.Math.Max(maxY, y);
            }

            return new Rect(new Point(minX, minY), new Point(maxX, maxY));            
        }


        public virtual void Render(PdfContents contents)
        {
        }

        /// <summary>
        /// Renders the shape while shadows are on, as the canvas path does: where ShadowColor is not
        /// the "no shadow" marker, the same figure in ShadowColor, moved by the shadow offsets, and
        /// then the shape itself.
        /// </summary>
        public virtual void RenderShadow(PdfContents contents)
        {
            if (ShadowColor != "rgba(0, 0, 0, 0)")
            {
                // The figure is a copy whose colour styles (fill, stroke and a stock's price
                // styles), where set, are all ShadowColor.
                Shape shadow = (Shape)MemberwiseClone();
                // Every public property of the runtime type whose name ends in Style and that is
                // set here is overwritten on the copy, so a gradient FillStyle object becomes the
                // plain ShadowColor string. MemberwiseClone is shallow, so the copy shares list
                // properties such as StrokeDashArray with this shape.
                foreach (var style in GetType().GetProperties().Where(p => p.Name.EndsWith("Style") && p.GetValue(this) != null))
                {
                    style.SetValue(shadow, ShadowColor);
                }
                // The offset lasts only inside this graphics state, so the shape itself is then
                // drawn unshifted, on top of its shadow.
                contents.SaveGraphicsState();
                contents.Translate(ShadowOffsetX, ShadowOffsetY);
                // Render is virtual, so the copy draws with its own subclass code, including its
                // visibility and stroke checks.
                shadow.Render(contents);
                contents.RestoreGraphicsState();
            }
            Render(contents);
        }
    }
}
