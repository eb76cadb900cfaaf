/*
 * Describes a circle by the top-left corner (X, Y) of its bounding square and its radius, and
 * draws it as a filled and stroked ellipse on a WPF canvas or into PDF contents. The WPF path, the
 * PDF oval and GetBBox all use the same square of side 2·Radius, so X, Y here is a corner, not the
 * centre as in Arc.
 */
using PdfFileWriter;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Controls;

namespace brivaBex.Export
{
	/// <summary>
	/// Summary description for Circle.
	/// </summary>
	public class Circle:Shape 	
    {
        public Circle()
        {
        }

        /// <summary>
        /// X Co-ordinate of ellipse
        /// </summary>
        public double X { get; set; }

        /// <summary>
        /// Y Co-ordinate of ellipse
        /// </summary>
        public double Y { get; set; }

        /// <summary>
        /// Radius
        /// </summary>
        public double Radius { get; set; }
        

        //*************************************************
        //WPF export
        //**********************

        /// <summary>
        /// Renders the shape.
        /// </summary>
        public override void Render(Canvas canvas, Geometry clip, bool shadow)
        {
            if (!Visible)
            {
                return;
            }

            var path = CreatePath();
            canvas.Children.Add(path);                        
            SetShapeOptions(path, clip, shadow);
            
            // Fill is set after SetShapeOptions and only when FillStyle is given: a string gives a
            // solid colour, a gradient object a gradient brush.
            if (FillStyle!=null)
            {
                path.Fill = CreateBrush(FillStyle);
            }
        }

        private Path CreatePath()
        {
            var path = new System.Windows.Shapes.Path();
            
            double d = 2.0 * Radius;
            var geometry = new EllipseGeometry(new Rect(X, Y, d, d));

            path.Data = geometry;
            
            return path;
        }

        //*******************************************
        //PDF export
        //*********************************
        
        public override void Render(PdfContents contents)
        {
            if (!Visible)
            {
                return;
            }

            double d = 2 * Radius;
            FillContext fctx = SetPdfFillOptions(contents, FillStyle);
            if (fctx != null)
            {
                // The fill runs in its own graphics state because a gradient fill makes the oval a
                // clip (ClipPathEor) before the shading is painted; restoring removes that clip
                // before the outline is drawn.
                contents.SaveGraphicsState();
                contents.DrawOval(X, Y, d, d, fctx.PaintOp);
                fctx.DrawShading(contents);
                contents.RestoreGraphicsState();                
            }
            // The outline is drawn after the fill, so it lies on top, and only when a stroke style
            // and a non-zero width are set.
            if (SetPdfStrokeOptions(contents))
            {
                contents.DrawOval(X, Y, d, d, PaintOp.CloseStroke);                
            }
        }

        public override Rect GetBBox()
        {
            // Same square as the drawing, e.g. X=10, Y=20, Radius=5 gives the rectangle (10, 20,
            // 10, 10).
            double d = 2 * Radius;
            return new Rect(X, Y, d, d);
        }
    }
}
