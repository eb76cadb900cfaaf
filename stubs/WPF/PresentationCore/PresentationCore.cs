// Run-time stand-in for WPF's PresentationCore, which Mono lacks. It holds only what Mono loads on
// the PDF export's path: the types that the project's member signatures name, as empty classes, and
// what that path runs. The project compiles against the real WPF; its PNG/JPEG path needs the real one.
namespace System.Windows.Media
{
    public struct Color
    {
        public byte A { get; private set; }

        public byte R { get; private set; }

        public byte G { get; private set; }

        public byte B { get; private set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }
    }

    public sealed class ColorConverter
    {
        /// <summary>
        /// A colour name or #rgb, #rrggbb or #aarrggbb text; an unknown name throws.
        /// </summary>
        public static object ConvertFromString(string value)
        {
            System.Drawing.Color color = System.Drawing.ColorTranslator.FromHtml(value);
            return Color.FromArgb(color.A, color.R, color.G, color.B);
        }
    }

    public sealed class GradientStop
    {
        public GradientStop(Color color, double offset)
        {
            Color = color;
            Offset = offset;
        }

        public Color Color { get; private set; }

        public double Offset { get; private set; }
    }

    public class Brush
    {
    }

    public class Geometry
    {
    }

    public class GradientStopCollection
    {
    }

    public class PathSegmentCollection
    {
    }

    public class PointCollection
    {
    }
}
