// Stand-in for the PdfFileWriter library: fonts and shadings.
using System.Drawing;
using System.Linq;

namespace PdfFileWriter
{
    /// <summary>
    /// One of PDF's standard fonts, which every reader has, so no font file is embedded.
    /// </summary>
    public class PdfFont : PdfObject
    {
        private static readonly string[] Helvetica = { "Helvetica", "Helvetica-Bold", "Helvetica-Oblique", "Helvetica-BoldOblique" };
        private static readonly string[] Times = { "Times-Roman", "Times-Bold", "Times-Italic", "Times-BoldItalic" };
        private static readonly string[] Courier = { "Courier", "Courier-Bold", "Courier-Oblique", "Courier-BoldOblique" };

        private string baseFont;

        /// <summary>
        /// Courier for a monospace family, Times for a serif one, Helvetica for the rest.
        /// </summary>
        public PdfFont(PdfDocument document, string fontFamilyName, FontStyle fontStyle, bool embed)
            : base(document, "Font", "F")
        {
            string family = fontFamilyName.ToLowerInvariant();
            string[] faces = Helvetica;
            if (family.Contains("mono") || family.Contains("courier"))
            {
                faces = Courier;
            }
            else if (!family.Contains("sans") && (family.Contains("serif") || family.Contains("times")))
            {
                faces = Times;
            }
            int face = ((fontStyle & FontStyle.Bold) != 0 ? 1 : 0) + ((fontStyle & FontStyle.Italic) != 0 ? 2 : 0);
            baseFont = faces[face];
        }

        internal override string Dictionary()
        {
            return "/Type /Font /Subtype /Type1 /BaseFont /" + baseFont + " /Encoding /WinAnsiEncoding";
        }
    }

    /// <summary>
    /// The colours spread evenly over 0 to 1, each neighbouring pair blended linearly.
    /// </summary>
    public class PdfShadingFunction : PdfObject
    {
        private Color[] colors;

        public PdfShadingFunction(PdfDocument document, Color[] colors)
            : base(document, null, null)
        {
            this.colors = colors;
        }

        internal override string Dictionary()
        {
            int pieces = System.Math.Max(1, colors.Length - 1);
            var functions = Enumerable.Range(0, pieces).Select(i => "<< /FunctionType 2 /Domain [0 1] /C0 "
                + Rgb(colors[i]) + " /C1 " + Rgb(colors[System.Math.Min(i + 1, colors.Length - 1)]) + " /N 1 >>");
            var bounds = Enumerable.Range(1, pieces - 1).Select(i => Number((double)i / pieces));
            var encode = Enumerable.Repeat("0 1", pieces);
            return "/FunctionType 3 /Domain [0 1] /Functions [" + string.Join(" ", functions)
                + "] /Bounds [" + string.Join(" ", bounds) + "] /Encode [" + string.Join(" ", encode) + "]";
        }

        private static string Rgb(Color color)
        {
            return "[" + Number(color.R / 255.0) + " " + Number(color.G / 255.0) + " " + Number(color.B / 255.0) + "]";
        }
    }

    /// <summary>
    /// What the axial and radial shadings share: the colour function, the geometry and whether the
    /// end colours go on past the ends.
    /// </summary>
    public class PdfShading : PdfObject
    {
        private int shadingType;
        private PdfShadingFunction function;
        private string extend = "[false false]";

        internal PdfShading(PdfDocument document, int shadingType, PdfShadingFunction function)
            : base(document, "Shading", "Sh")
        {
            this.shadingType = shadingType;
            this.function = function;
        }

        internal double[] Coords { get; set; }

        public void ExtendShading(bool before, bool after)
        {
            extend = "[" + (before ? "true" : "false") + " " + (after ? "true" : "false") + "]";
        }

        internal override string Dictionary()
        {
            return "/ShadingType " + shadingType + " /ColorSpace /DeviceRGB /Coords ["
                + string.Join(" ", Coords.Select(Number)) + "] /Function " + function.Reference + " /Extend " + extend;
        }
    }

    /// <summary>
    /// Colour along an axis; until SetAxis it runs across the box from left to right.
    /// </summary>
    public class PdfAxialShading : PdfShading
    {
        public PdfAxialShading(PdfDocument document, double x, double y, double width, double height, PdfShadingFunction function)
            : base(document, 2, function)
        {
            SetAxis(x, y, width, 0);
        }

        /// <summary>
        /// The axis starts at x, y and ends at x + dx, y + dy.
        /// </summary>
        public void SetAxis(double x, double y, double dx, double dy)
        {
            Coords = new double[] { x, y, x + dx, y + dy };
        }
    }

    /// <summary>
    /// Colour between two circles; until SetCircles it spreads from the box's centre to its edge.
    /// </summary>
    public class PdfRadialShading : PdfShading
    {
        public PdfRadialShading(PdfDocument document, double x, double y, double width, double height, PdfShadingFunction function)
            : base(document, 3, function)
        {
            double cx = x + width / 2;
            double cy = y + height / 2;
            SetCircles(cx, cy, 0, cx, cy, System.Math.Max(width, height) / 2);
        }

        public void SetCircles(double x0, double y0, double r0, double x1, double y1, double r1)
        {
            Coords = new double[] { x0, y0, r0, x1, y1, r1 };
        }
    }
}
