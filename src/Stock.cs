/*
 * Draws an open-high-low-close price bar on the WPF canvas and in PDF. It has a vertical line from
 * High to Low at the horizontal centre, a left tick at Open and a right tick at Close. The stroke
 * colour depends on whether Close lies above Open on the y axis; when no style is set for that
 * direction, the general stroke applies. Candlestick reuses these fields and the PDF stroke setup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using PdfFileWriter;
using Drawing = System.Drawing;

namespace brivaBex.Export
{
    public class Stock : Shape
    {
				public Stock()
        {
        }

        double _x;
        public double X
        {
            get { return _x; }
            set { _x = value; }
        }

        double _width;
        public double Width
        {
            get { return _width; }
            set { _width = value; }
        }

        double _high;
        public double High
        {
            get { return _high; }
            set { _high = value; }
        }

        double _low;
        public double Low
        {
            get { return _low; }
            set { _low = value; }
        }

        double _open;
        public double Open
        {
            get { return _open; }
            set { _open = value; }
        }

        double _close;
        public double Close
        {
            get { return _close; }
            set { _close = value; }
        }

        /// <summary>
        /// Held as object rather than string, unlike the stroke styles, and passed by Candlestick
        /// straight to CreateBrush or SetPdfFillOptions.
        /// </summary>
        object _priceUpFillStyle;
        public object PriceUpFillStyle
        {
            get { return _priceUpFillStyle; }
            set { _priceUpFillStyle = value; }
        }

        object _priceDownFillStyle;
        public object PriceDownFillStyle
        {
            get { return _priceDownFillStyle; }
            set { _priceDownFillStyle = value; }
        }

        string _priceUpStrokeStyle;
        public string PriceUpStrokeStyle
        {
            get { return _priceUpStrokeStyle; }
            set { _priceUpStrokeStyle = value; }
        }

        string _priceDownStrokeStyle;
        public string PriceDownStrokeStyle
        {
            get { return _priceDownStrokeStyle; }
            set { _priceDownStrokeStyle = value; }
        }

        public override void Render(Canvas canvas, Geometry clip, bool shadow)
        {
            if (!Visible)
                return;

            var path = CreatePath();
            canvas.Children.Add(path);
            SetShapeOptions(path, clip, shadow);

            // Canvas y grows downwards, so Close < Open is a rise; equal values count as not up.
            bool priceUp = Close < Open;
            if (priceUp)
            {
                // A null direction style leaves path.Stroke as it was after SetShapeOptions.
                if (PriceUpStrokeStyle != null)
                    path.Stroke = CreateBrush(PriceUpStrokeStyle);
            }
            else
            {
                if (PriceDownStrokeStyle != null)
                    path.Stroke = CreateBrush(PriceDownStrokeStyle);
            }
        }

        Path CreatePath()
        {
            var path = new Path();

            // Width is split in half around the centre: for X = 10 and Width = 6, dx = 3 and cx =
            // 13, so the open tick runs from 10 to 13 and the close tick from 13 to 16.
            double dx = Width / 2;
            double cx = X + dx;
            var geometry = new PathGeometry();
            path.Data = geometry;

            var figure = new PathFigure { StartPoint = new Point(cx, High) };
            var segment = new LineSegment { Point = new Point(cx, Low) };
            figure.Segments.Add(segment);
            geometry.Figures.Add(figure);

            figure = new PathFigure { StartPoint = new Point(cx - dx, Open) };
            segment = new LineSegment { Point = new Point(cx, Open) };
            figure.Segments.Add(segment);
            geometry.Figures.Add(figure);

            figure = new PathFigure { StartPoint = new Point(cx, Close) };
            segment = new LineSegment { Point = new Point(cx + dx, Close) };
            figure.Segments.Add(segment);
            geometry.Figures.Add(figure);

            return path;
        }

        /// <summary>
        /// Starts from StrokeStyle and replaces it with the direction style when that one is set.
        /// It always returns true, so Render and Candlestick's PDF outline never skip the stroke.
        /// </summary>
        public override bool SetPdfStrokeOptions(PdfContents contents)
        {
            string strokeStyle = StrokeStyle;
            bool priceUp = Close < Open;
            if (priceUp)
            {
                if (PriceUpStrokeStyle != null)
                    strokeStyle = PriceUpStrokeStyle;
            }
            else
            {
                if (PriceDownStrokeStyle != null)
                    strokeStyle = PriceDownStrokeStyle;
            }

            // Colour, width and dash are set as stroking state before any line is drawn, so the
            // three DrawLine calls in Render all share them.
            var sc = CreateDColor(strokeStyle);
            contents.SetColorStroking(sc);
            contents.SetLineWidth(LineWidth);
            SetPdfDashStyle(contents);
            return true;
        }

        public override void Render(PdfContents contents)
        {
            if (!Visible)
                return;

            // The bar has no fill, so if an override declines the stroke, nothing is drawn at all.
            if (!SetPdfStrokeOptions(contents))
                return;

            double dx = Width / 2;
            double cx = X + dx;

            // Unlike Candlestick, the values are used without rounding or sorting, and each line
            // runs between the given points whatever their order.
            contents.DrawLine(cx, High, cx, Low);
            contents.DrawLine(cx - dx, Open, cx, Open);
            contents.DrawLine(cx, Close, cx + dx, Close);
        }
    }
}
