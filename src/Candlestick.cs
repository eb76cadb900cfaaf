/*
 * Draws a candlestick as a WPF Path on a canvas and again into PDF contents. The body is a
 * rectangle between the open and close values, with two vertical wicks reaching out to the high
 * and low values. It reuses the Stock fields and inherits Stock's PDF stroke setup, which picks
 * the stroke colour from the price direction. The body fill is picked here from PriceUpFillStyle
 * or PriceDownFillStyle.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using PdfFileWriter;
using Drawing = System.Drawing;

namespace brivaBex.Export
{
    public class Candlestick : Stock
    {
				public Candlestick()
        {
        }

        public override void Render(Canvas canvas, Geometry clip, bool shadow)
        {
            if (!Visible)
                return;

            var path = CreatePath();
            canvas.Children.Add(path);
            SetShapeOptions(path, clip, shadow);

            if (FillStyle != null)
                path.Fill = CreateBrush(FillStyle);
            // Direction is judged on the unrounded Close and Open, so a candle whose rounded body
            // has zero height still gets the up or down fill.
            bool priceUp = Close < Open;
            if (priceUp)
            {
                path.Fill = CreateBrush(PriceUpFillStyle);
            }
            else
            {
                path.Fill = CreateBrush(PriceDownFillStyle);
            }
        }

        private Path CreatePath()
        {
            var path = new Path();

            // The half width is floored and the centre rounded so the canvas body lands on whole
            // units; for X = 10.3 and Width = 7, x = 3 and cx = 13, giving a body from 10 to 16.
            double x = System.Math.Floor(Width / 2);
            double cx = System.Math.Round(X + x);

            var gg = new GeometryGroup();
            path.Data = gg;

            double open = System.Math.Round(Open);
            double close = System.Math.Round(Close);
            double high = High;
            double low = Low;

            double t;

            // Sorting open and close, and then high and low, keeps the rectangle height close -
            // open non-negative. The wicks then run from the smaller y (high) to the body top and
            // from the body bottom to the larger y (low).
            if (open > close)
            {
                t = close;
                close = open;
                open = t;
            }

            if (high > low)
            {
                t = low;
                low = high;
                high = t;
            }

            var rg = new RectangleGeometry(new Rect(cx - x, open, 2 * x, close - open));
            gg.Children.Add(rg);

            var pg = new PathGeometry();
            gg.Children.Add(pg);

            var figure = new PathFigure() { StartPoint = new Point(cx, high)};
            var segment = new LineSegment() { Point = new Point(cx, open) };
            figure.Segments.Add(segment);
            pg.Figures.Add(figure);

            figure = new PathFigure() { StartPoint = new Point(cx, close) };
            segment = new LineSegment() { Point = new Point(cx, low) };
            figure.Segments.Add(segment);
            pg.Figures.Add(figure);

            return path;
        }

        public override void Render(PdfContents contents)
        {
            if (!Visible)
                return;

            // Unlike the canvas path, the PDF values are neither floored nor rounded horizontally,
            // so the body spans exactly X to X + Width.
            double x = Width / 2;
            double cx = X + x;

            double open = System.Math.Round(Open);
            double close = System.Math.Round(Close);
            double high = High;
            double low = Low;

            double t;

            if (open > close)
            {
                t = close;
                close = open;
                open = t;
            }

            if (high > low)
            {
                t = low;
                low = high;
                high = t;
            }

            object fillStyle;
            bool priceUp = Close < Open;
            if (priceUp)
            {
                fillStyle = PriceUpFillStyle;
            }
            else
            {
                fillStyle = PriceDownFillStyle;
            }

            var fc = SetPdfFillOptions(contents, fillStyle);
            if (fc != null)
            {
                contents.SaveGraphicsState();
                contents.DrawRectangle(cx - x, open, 2 * x, close - open, fc.PaintOp);
                fc.DrawShading(contents);
                contents.RestoreGraphicsState();
            }

            // Stock's override always returns true, so the outline and both wicks are stroked
            // after any fill.
            if (SetPdfStrokeOptions(contents))
            {
                contents.DrawRectangle(cx - x, open, 2 * x, close - open, PaintOp.Stroke);

                contents.DrawLine(cx, high, cx, open);
                contents.DrawLine(cx, close, cx, low);
            }
        }
    }
}
