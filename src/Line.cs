/*
 * Draws a straight segment from (X1, Y1) to (X2, Y2) onto a WPF canvas or into PDF content; a line
 * has no fill, so only stroke options apply.
 */
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace brivaBex.Export
{
    public class Line : Shape
    {
        private double _X1;
        public double X1
        {
            get { return _X1; }
            set { _X1 = value; }
        }

        private double _Y1;
        public double Y1
        {
            get { return _Y1; }
            set { _Y1 = value; }
        }

        private double _X2;
        public double X2
        {
            get { return _X2; }
            set { _X2 = value; }
        }

        private double _Y2;
        public double Y2
        {
            get { return _Y2; }
            set { _Y2 = value; }
        }

        public Line()
        {
        }

        public override void Render(Canvas canvas, Geometry clip, bool shadow)
        {
            if (!Visible)
                return;

            // A new WPF Line is created and added to the canvas on every call, so rendering twice
            // adds two elements.
            System.Windows.Shapes.Line line = new System.Windows.Shapes.Line();
            canvas.Children.Add(line);
            SetShapeOptions(line, clip, shadow);

            line.X1 = X1;
            line.Y1 = Y1;
            line.X2 = X2;
            line.Y2 = Y2;
        }

        public override void Render(PdfFileWriter.PdfContents contents)
        {
            if (!Visible)
                return;

            // When SetPdfStrokeOptions returns false there is nothing to draw, since a line has no
            // fill to fall back on.
            if (!SetPdfStrokeOptions(contents))
                return;

            contents.DrawLine(X1, Y1, X2, Y2);
        }
    }
}
