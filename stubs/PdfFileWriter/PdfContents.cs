// Stand-in for the PdfFileWriter library: a page's content stream.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

namespace PdfFileWriter
{
    /// <summary>
    /// One content stream; each call appends its operators in call order.
    /// </summary>
    public class PdfContents : PdfObject
    {
        // Distance of a quarter circle's Bezier control points from its ends, per unit of radius.
        private const double Kappa = 0.5522847498;
        private static readonly string[] PaintOperators = { "n", "f", "S", "s", "W* n" };
        private static readonly Encoding WinAnsi = Encoding.GetEncoding(1252);

        private StringBuilder operators = new StringBuilder();

        public PdfContents(PdfDocument document)
            : base(document, null, null)
        {
            Resources = new List<PdfObject>();
        }

        /// <summary>
        /// The fonts, shadings and graphics states that the stream names.
        /// </summary>
        internal List<PdfObject> Resources { get; private set; }

        internal override string Stream()
        {
            return operators.ToString();
        }

        private void Operator(string name, params double[] operands)
        {
            foreach (double operand in operands)
            {
                operators.Append(Number(operand)).Append(' ');
            }
            operators.Append(name).Append('\n');
        }

        private string Use(PdfObject resource)
        {
            if (!Resources.Contains(resource))
            {
                Resources.Add(resource);
            }
            return resource.ResourceName;
        }

        public void SaveGraphicsState()
        {
            Operator("q");
        }

        public void RestoreGraphicsState()
        {
            Operator("Q");
        }

        public void TranslateScale(double x, double y, double scaleX, double scaleY)
        {
            Operator("cm", scaleX, 0, 0, scaleY, x, y);
        }

        public void Translate(double x, double y)
        {
            Operator("cm", 1, 0, 0, 1, x, y);
        }

        /// <summary>
        /// Scales, then rotates by angle (radians), then moves the origin to x, y.
        /// </summary>
        public void TranslateScaleRotate(double x, double y, double scaleX, double scaleY, double angle)
        {
            double cos = Math.Cos(angle);
            double sin = Math.Sin(angle);
            Operator("cm", scaleX * cos, scaleX * sin, -scaleY * sin, scaleY * cos, x, y);
        }

        /// <summary>
        /// The colour's alpha becomes the stroking alpha, so a transparent colour strokes nothing.
        /// </summary>
        public void SetColorStroking(Color color)
        {
            Operator("RG", color.R / 255.0, color.G / 255.0, color.B / 255.0);
            Operator(Use(Document.AlphaState("CA", color.A)) + " gs");
        }

        public void SetColorNonStroking(Color color)
        {
            Operator("rg", color.R / 255.0, color.G / 255.0, color.B / 255.0);
            Operator(Use(Document.AlphaState("ca", color.A)) + " gs");
        }

        public void SetLineWidth(double width)
        {
            Operator("w", width);
        }

        public void SetLineJoin(PdfLineJoin join)
        {
            Operator("j", (int)join);
        }

        /// <summary>
        /// A null or empty pattern draws solid lines.
        /// </summary>
        public void SetDashLine(double[] pattern, double phase)
        {
            string dashes = pattern == null ? "" : string.Join(" ", Array.ConvertAll(pattern, Number));
            Operator("[" + dashes + "] " + Number(phase) + " d");
        }

        public void MoveTo(double x, double y)
        {
            Operator("m", x, y);
        }

        public void LineTo(double x, double y)
        {
            Operator("l", x, y);
        }

        public void DrawBezier(double x1, double y1, double x2, double y2, double x3, double y3)
        {
            Operator("c", x1, y1, x2, y2, x3, y3);
        }

        /// <summary>
        /// A Bezier curve whose second control point is its end point.
        /// </summary>
        public void DrawBezierNoP2(double x1, double y1, double x3, double y3)
        {
            Operator("y", x1, y1, x3, y3);
        }

        public void SetPaintOp(PaintOp paintOp)
        {
            Operator(PaintOperators[(int)paintOp]);
        }

        public void DrawRectangle(double x, double y, double width, double height, PaintOp paintOp)
        {
            Operator("re", x, y, width, height);
            SetPaintOp(paintOp);
        }

        public void DrawRoundedRectangle(double x, double y, double width, double height, double radius, PaintOp paintOp)
        {
            double k = Kappa * radius;
            double right = x + width;
            double top = y + height;
            MoveTo(x + radius, y);
            LineTo(right - radius, y);
            DrawBezier(right - radius + k, y, right, y + radius - k, right, y + radius);
            LineTo(right, top - radius);
            DrawBezier(right, top - radius + k, right - radius + k, top, right - radius, top);
            LineTo(x + radius, top);
            DrawBezier(x + radius - k, top, x, top - radius + k, x, top - radius);
            LineTo(x, y + radius);
            DrawBezier(x, y + radius - k, x + radius - k, y, x + radius, y);
            Operator("h");
            SetPaintOp(paintOp);
        }

        /// <summary>
        /// The ellipse that fills the box x, y, width, height.
        /// </summary>
        public void DrawOval(double x, double y, double width, double height, PaintOp paintOp)
        {
            double rx = width / 2;
            double ry = height / 2;
            double cx = x + rx;
            double cy = y + ry;
            double kx = Kappa * rx;
            double ky = Kappa * ry;
            MoveTo(cx + rx, cy);
            DrawBezier(cx + rx, cy + ky, cx + kx, cy + ry, cx, cy + ry);
            DrawBezier(cx - kx, cy + ry, cx - rx, cy + ky, cx - rx, cy);
            DrawBezier(cx - rx, cy - ky, cx - kx, cy - ry, cx, cy - ry);
            DrawBezier(cx + kx, cy - ry, cx + rx, cy - ky, cx + rx, cy);
            Operator("h");
            SetPaintOp(paintOp);
        }

        /// <summary>
        /// Joins the points in order; only the paint operator decides whether the figure is closed.
        /// </summary>
        public void DrawPolygon(PointF[] points, PaintOp paintOp)
        {
            MoveTo(points[0].X, points[0].Y);
            for (int i = 1; i < points.Length; i++)
            {
                LineTo(points[i].X, points[i].Y);
            }
            SetPaintOp(paintOp);
        }

        public void DrawLine(double x1, double y1, double x2, double y2)
        {
            MoveTo(x1, y1);
            LineTo(x2, y2);
            SetPaintOp(PaintOp.Stroke);
        }

        public void DrawShading(PdfAxialShading shading)
        {
            Shade(shading);
        }

        public void DrawShading(PdfRadialShading shading)
        {
            Shade(shading);
        }

        /// <summary>
        /// Paints the shading over the whole of the current clip in its own opaque colours, whatever
        /// alpha the last fill colour set.
        /// </summary>
        private void Shade(PdfShading shading)
        {
            SaveGraphicsState();
            Operator(Use(Document.AlphaState("ca", 255)) + " gs");
            Operator(Use(shading) + " sh");
            RestoreGraphicsState();
        }

        /// <summary>
        /// Text filled with the current non-stroking colour, starting at x on the baseline y.
        /// </summary>
        public void DrawText(PdfFont font, double fontSize, double x, double y, string text)
        {
            Text(font, fontSize, x, y, 0, text);
        }

        /// <summary>
        /// Outlined text; an empty fill colour draws the outline alone. The colours and the width
        /// hold for this text only.
        /// </summary>
        public void DrawText(PdfFont font, double fontSize, double x, double y, TextJustify justify,
            double outlineWidth, Color strokeColor, Color fillColor, string text)
        {
            SaveGraphicsState();
            SetLineWidth(outlineWidth);
            SetColorStroking(strokeColor);
            int renderingMode = 1;
            if (!fillColor.IsEmpty)
            {
                SetColorNonStroking(fillColor);
                renderingMode = 2;
            }
            Text(font, fontSize, x, y, renderingMode, text);
            RestoreGraphicsState();
        }

        /// <summary>
        /// The glyphs' outlines become the clip; nothing is painted.
        /// </summary>
        public void ClipText(PdfFont font, double fontSize, double x, double y, string text)
        {
            Text(font, fontSize, x, y, 7, text);
        }

        private void Text(PdfFont font, double fontSize, double x, double y, int renderingMode, string text)
        {
            Operator("BT");
            Operator(Use(font) + " " + Number(fontSize) + " Tf");
            Operator("Tr", renderingMode);
            Operator("Td", x, y);
            Operator(LiteralString(text) + " Tj");
            Operator("ET");
        }

        /// <summary>
        /// The text in the standard fonts' WinAnsi encoding, with every byte outside printable ASCII
        /// and the string's own delimiters escaped.
        /// </summary>
        private static string LiteralString(string text)
        {
            var literal = new StringBuilder("(");
            foreach (byte b in WinAnsi.GetBytes(text))
            {
                if (b == '(' || b == ')' || b == '\\')
                {
                    literal.Append('\\').Append((char)b);
                }
                else if (b < 32 || b > 126)
                {
                    literal.Append('\\').Append(Convert.ToString(b, 8).PadLeft(3, '0'));
                }
                else
                {
                    literal.Append((char)b);
                }
            }
            return literal.Append(')').ToString();
        }
    }
}
