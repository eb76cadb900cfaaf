using System.Windows.Media;
using System.Windows;
using PdfFileWriter;

namespace brivaBex.Export
{
    /// <summary>
    /// Rectangular clip region; it draws nothing itself but limits the shapes drawn after it.
    /// </summary>
    public class Clip:Shape
    {
        public Clip()
        {
        }

        /// <summary>
        /// X Co-ordinate of shape
        /// </summary>
        public double X { get; set; }

        /// <summary>
        /// Y Co-ordinate of shape
        /// </summary>
        public double Y { get; set; }

        /// <summary>
        /// Width
        /// </summary>
        public double Width { get; set; }

        /// <summary>
        /// Height
        /// </summary>
        public double Height { get; set; }
        

        //*************************************************
        //WPF export
        //**********************

        /// <summary>
        /// Returns the geometry of the shape
        /// </summary>
        public virtual Geometry GetClip()
        {
            // WPF gets the rectangle as a geometry that callers pass to each shape's Render.
            Geometry clip = new RectangleGeometry(new Rect(X, Y, Width, Height));
            return clip;
        }


        //*******************************************
        //PDF export
        //*********************************
        
        public override void Render(PdfContents contents)
        {
            //save the graphics state
            contents.SaveGraphicsState();

            // The even-odd clip paints nothing; it only narrows the clip area.
            contents.DrawRectangle(X, Y, Width, Height, PaintOp.ClipPathEor);

            //the graphics state is restored after drawing all the clipped shapes
        }

        /// <summary>
        /// A clip draws no figure, so it casts no shadow.
        /// </summary>
        public override void RenderShadow(PdfContents contents)
        {
            Render(contents);
        }
    }
}
