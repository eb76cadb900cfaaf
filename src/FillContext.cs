/*
 * Carries the result of choosing PDF fill options: the paint operator for a shape's outline, a
 * color and an optional shading object. Shapes draw their outline with PaintOp and then call
 * DrawShading, which paints the shading only when that operator is ClipPathEor, that is, when the
 * outline served as a clip.
 */
using System.Drawing;

namespace brivaBex.Export
{
    public class FillContext
    {
        private PdfFileWriter.PaintOp _PaintOp;
        public PdfFileWriter.PaintOp PaintOp
        {
            get { return _PaintOp; }
            set { _PaintOp = value; }
        }

        private Color _Color;
        public Color Color
        {
            get { return _Color; }
            set { _Color = value; }
        }

        object _Shading;
        public object Shading
        {
            get { return _Shading; }
            set { _Shading = value; }
        }

        public FillContext()
        {
            // NoPaint by default, so an unset context ends the outline without painting it and
            // DrawShading does nothing.
            PaintOp = PdfFileWriter.PaintOp.NoPaint;
        }

        public void DrawShading(PdfFileWriter.PdfContents contents)
        {
            if (PaintOp != PdfFileWriter.PaintOp.ClipPathEor)
                return;

            // Shading is untyped; only axial or radial shadings are drawn, and any other object is
            // ignored.
            PdfFileWriter.PdfAxialShading axialShading = Shading as PdfFileWriter.PdfAxialShading;
            if (axialShading != null)
                contents.DrawShading(axialShading);

            PdfFileWriter.PdfRadialShading radialShading = Shading as PdfFileWriter.PdfRadialShading;
            if (radialShading != null)
                contents.DrawShading(radialShading);
        }
    }
}
