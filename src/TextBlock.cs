/*
 * Places a text label on the WPF canvas and in PDF from a position, a CSS-style font shorthand,
 * alignment and baseline keywords, and an optional rotation. The canvas path measures a WPF
 * TextBlock and shifts it by the measured size. The PDF path and GetBBox instead use the Width and
 * Height properties and flip y against ExportCanvas.Height, so those properties must be set for
 * PDF output to line up. Both render paths parse Font token by token, except that PDF has no
 * oblique style and keeps style and weight in one value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Linq;
using PdfFileWriter;
using Drawing = System.Drawing;

namespace brivaBex.Export
{
    public class TextBlock : Shape
    {
				public TextBlock()
        {
        }

        double _x;
        public double X
        {
            get { return _x; }
            set { _x = value; }
        }

        double _y;
        public double Y
        {
            get { return _y; }
            set { _y = value; }
        }

        string _text;
        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        string _font;
        public string Font
        {
            get { return _font; }
            set { _font = value; }
        }

        string _textBaseline;
        public string TextBaseline
        {
            get { return _textBaseline; }
            set { _textBaseline = value; }
        }

        string _textAlign;
        public string TextAlign
        {
            get { return _textAlign; }
            set { _textAlign = value; }
        }

        double _width;
        public double Width
        {
            get { return _width; }
            set { _width = value; }
        }

        double _height;
        public double Height
        {
            get { return _height; }
            set { _height = value; }
        }

        /// <summary>
        /// Treated as radians: the canvas path converts it to degrees for RotateTransform.
        /// </summary>
        double? _rotationAngle;
        public double? RotationAngle
        {
            get { return _rotationAngle; }
            set { _rotationAngle = value; }
        }

        /// <summary>
        /// Pivot point for the rotation; rotation is applied only when the angle is non-zero and
        /// both RotX and RotY are set.
        /// </summary>
        double? _rotX;
        public double? RotX
        {
            get { return _rotX; }
            set { _rotX = value; }
        }

        double? _rotY;
        public double? RotY
        {
            get { return _rotY; }
            set { _rotY = value; }
        }

        bool _flip;
        public bool Flip
        {
            get { return _flip; }
            set { _flip = value; }
        }

        public override void Render(Canvas canvas, Geometry clip, bool shadow)
        {
            if (!Visible || Text == null)
                return;

            var tb = new System.Windows.Controls.TextBlock();
            canvas.Children.Add(tb);
            // The text can arrive with ;#39; and ;#34; in place of the apostrophe and double
            // quote, which are turned back into those characters here.
            string txt = Text.Replace(";#39;", "'").Replace(";#34;", "\"");
            tb.Text = txt;
            tb.TextAlignment = TextAlignment.Left;
            tb.VerticalAlignment = VerticalAlignment.Top;

            if (FillStyle != null)
                tb.Foreground = CreateBrush(FillStyle);

            string fontFamily = "sans-serif";
            double fontSize = 11.0;
            FontStyle fontStyle = FontStyles.Normal;
            FontWeight fontWeight = FontWeights.Normal;

            // Each space-separated token is lower-cased and matched. Style and weight keywords set
            // those values, and a token starting with a digit 1 to 9 is a size read by
            // FontSizeConverter, so 12px gives 12. Any other token becomes the family, so only the
            // last such token survives.
            string[] strs = Font.Split(' ');
            for (int i = 0; i < strs.Length; i++)
            {
                string s = strs[i].ToLower();
                switch (s)
                {
                    case "normal":
                        fontStyle = FontStyles.Normal;
                        break;
                    case "italic":
                        fontStyle = FontStyles.Italic;
                        break;
                    case "oblique":
                        fontStyle = FontStyles.Oblique;
                        break;
                    case "bold":
                        fontWeight = FontWeights.Bold;
                        break;
                    default:
                        if (numbers.Contains(s[0]))
                        {
                            var cvt = new FontSizeConverter();
                            fontSize = (double)cvt.ConvertFromString(s);
                        }
                        else
                            fontFamily = s;
                        break;
                }
            }
            tb.FontFamily = new FontFamily(fontFamily);
            tb.FontSize = fontSize;
            tb.FontWeight = fontWeight;
            tb.FontStyle = fontStyle;

            // Measuring with unlimited space gives the text's natural size, which the alignment
            // and rotation-origin maths below rely on.
            tb.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            double width = tb.DesiredSize.Width;
            double height = tb.DesiredSize.Height;

            double x = X;
            double y = Y;

            // Unlisted TextAlign or TextBaseline values, null included, leave x or y unchanged,
            // the same as left and top; for X = 100 and a measured width of 40, center gives x =
            // 80.
            switch (TextAlign)
            {
                case "left":
                    break;
                case "center":
                    x -= width / 2;
                    break;
                case "right":
                    x -= width;
                    break;
            }

            switch (TextBaseline)
            {
                case "top":
                    break;
                case "middle":
                    y -= height / 2;
                    break;
                case "bottom":
                    y -= height;
                    break;
            }
 
            if (RotationAngle != null && RotationAngle != 0 && RotX != null && RotY != null)
            {
                // compute rotation origin for textblock using full bounds
                double rx = ((RotX.Value - x) / width);
                double ry = ((RotY.Value - y) / height);
                // RenderTransformOrigin is a fraction of the element's size, so the pivot is
                // expressed relative to the measured box; with x = 80, width 40 and RotX = 100, rx
                // is 0.5.
                tb.RenderTransformOrigin = new Point(rx, ry);

                // compute render transform
                TransformGroup tg = new TransformGroup();

                if (TextAlign == "center")
                {
                    // translate to compensate for alignment about RotX, RotY as the text is actually
                    // rotated using its center as the origin
                    double diagonal = Math.Sqrt(width * width + height * height);
                    double tx = 0.5 * Math.Cos(RotationAngle.Value) * diagonal;
                    double ty = 0.5 * Math.Sin(RotationAngle.Value) * diagonal;
                    tg.Children.Add(new TranslateTransform(tx, ty));
                }
                // Scaling by -1 on both axes turns the text half a turn about the same origin
                // before the rotation is added.
                if (Flip)
                {
                    tg.Children.Add(new ScaleTransform(-1, -1));
                }
                // Children of a TransformGroup apply in order, so the translation and flip come
                // before this rotation.
                tg.Children.Add(new RotateTransform(RotationAngle.Value * 180.0 / Math.PI));
                tb.RenderTransform = tg;
            }

            // Position is set last from the aligned x and y; the transforms above act around that
            // box and do not change these values.
            Canvas.SetLeft(tb, x);
            Canvas.SetTop(tb, y);
        }

        /// <summary>
        /// Leading characters that mark a font-size token; 0 is not among them, so a token starting
        /// with 0 or a dot is taken as a family.
        /// </summary>
        static char[] numbers = new char[] { '1', '2', '3', '4', '5', '6', '7', '8', '9' };

        public override void Render(PdfContents contents)
        {
            if (!Visible || Text == null)
                return;

            string txt = Text.Replace(";#39;", "'").Replace(";#34;", "\"");

            string fontFamily = "sans-serif";
            double fontSize = 11.0;
            Drawing.FontStyle fontStyle = Drawing.FontStyle.Regular;

            // Same token rules as the canvas path, but style and weight share one
            // Drawing.FontStyle that each keyword overwrites, so italic bold ends as Bold, and
            // oblique leaves the current style.
            string[] strs = Font.Split(' ');
            for (int i = 0; i < strs.Length; i++)
            {
                string s = strs[i].ToLower();
                switch (s)
                {
                    case "normal":
                        fontStyle = Drawing.FontStyle.Regular;
                        break;
                    case "italic":
                        fontStyle = Drawing.FontStyle.Italic;
                        break;
                    case "oblique":
                        break;
                    case "bold":
                        fontStyle = Drawing.FontStyle.Bold;
                        break;
                    default:
                        if (numbers.Contains(s[0]))
                        {
                            var cvt = new System.Windows.FontSizeConverter();
                            fontSize = (double)cvt.ConvertFromString(s);
                        }
                        else
                            fontFamily = s;
                        break;
                }
            }

            // The canvas is top-down and PDF is bottom-up, so y is mirrored with the integer
            // canvas height; with height 400, Y = 100 and Height 20, a top baseline gives y = 300
            // - 20 = 280.
            int height = ExportCanvas.Height;
            double x = X;
            double y = Y;
            y = height - y;
            // Uses the Width and Height properties, not a measured size, so the PDF box is only as
            // accurate as those values.
            double width = Width;
            double h = Height;
            switch (TextAlign)
            {
                case "left":
                    break;
                case "center":
                    x -= width / 2;
                    break;
                case "right":
                    x -= width;
                    break;
            }

            // After the mirror, a top baseline puts the box below y by its height, while bottom
            // needs no shift, the reverse of the canvas cases.
            switch (TextBaseline)
            {
                case "top":
                    y -= h;
                    break;
                case "middle":
                    y -= h / 2;
                    break;
                case "bottom":
                    break;
            }

            // Everything up to the matching restore, rotation and axis flip included, stays inside
            // this saved state so later shapes see the original transform.
            contents.SaveGraphicsState();

            if (RotationAngle != null && RotationAngle != 0 && RotX != null && RotY != null)
            {
                int flipX = 1, flipY = 1;
                if (Flip)
                {
                    flipX = -1;
                    flipY = -1;
                }

                double rotX = RotX.Value;
                double rotY = RotY.Value;

                if (TextAlign == "center")
                {
                    rotX += width / 2;
                    rotY -= h / 2;
                }

                // Moving to the pivot, scaling and rotating, then moving back rotates the text
                // about (rotX, rotY); Flip uses scale -1, -1, a half turn.
                contents.TranslateScaleRotate(rotX, rotY, flipX, flipY, RotationAngle.Value);
                contents.Translate(-rotX, -rotY);
            }

            // Mirrors the vertical axis about the canvas height, after any rotation set above,
            // before the text is drawn.
            contents.TranslateScale(0, height, 1, -1);

            var font = new PdfFont(PdfDocument, fontFamily, fontStyle, true);
            var fc = SetPdfFillOptions(contents, FillStyle);
            if (fc != null)
            {
                // ClipPathEor means the fill is a shading: the text becomes the clip path, the
                // shading is painted through it, and the extra saved state removes that clip
                // again.
                if (fc.PaintOp == PaintOp.ClipPathEor)
                {
                    contents.SaveGraphicsState();
                    contents.ClipText(font, fontSize, x, y, txt);
                    fc.DrawShading(contents);
                    contents.RestoreGraphicsState();
                }
                else
                    contents.DrawText(font, fontSize, x, y, txt);
            }

            // Outlined text is drawn as a second pass on top of any fill, using LineWidth as the
            // outline width and the stroke colour.
            if (LineWidth > 0 && StrokeStyle != null)
            {
                var color = CreateDColor(StrokeStyle);
                contents.DrawText(font, fontSize, x, y, TextJustify.Left, LineWidth, color, Drawing.Color.Empty, txt);
            }

            contents.RestoreGraphicsState();
        }

        /// <summary>
        /// Repeats the PDF placement rules, so any change to alignment or baseline handling there
        /// must be made here too; rotation is not taken into account.
        /// </summary>
        public override Rect GetBBox()
        {
            int height = ExportCanvas.Height;
            double x = X;
            double y = Y;
            y = height - y;
            double width = Width;
            double h = Height;

            switch (TextAlign)
            {
                case "left":
                    break;
                case "center":
                    x -= width / 2;
                    break;
                case "right":
                    x -= width;
                    break;
            }

            switch (TextBaseline)
            {
                case "top":
                    y -= h;
                    break;
                case "middle":
                    y -= h / 2;
                    break;
                case "bottom":
                    break;
            }

            return new Rect(x, y, width, h);
        }
    }
}
