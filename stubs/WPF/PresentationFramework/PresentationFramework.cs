// Run-time stand-in for WPF's PresentationFramework, which Mono lacks. It holds only what Mono loads
// on the PDF export's path: the types that the project's member signatures name, as empty classes,
// and what that path runs. The project compiles against the real WPF; its PNG/JPEG path needs the
// real one.
using System.ComponentModel;
using System.Globalization;

namespace System.Windows
{
    public class FontSizeConverter : TypeConverter
    {
        /// <summary>
        /// "12px" and "12" are 12 pixels; "12pt" is 12 points, 16 pixels.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = ((string)value).Trim().ToLowerInvariant();
            double pixelsPerUnit = 1;
            if (text.EndsWith("pt"))
            {
                pixelsPerUnit = 96.0 / 72.0;
            }
            if (text.EndsWith("pt") || text.EndsWith("px"))
            {
                text = text.Substring(0, text.Length - 2);
            }
            return double.Parse(text, CultureInfo.InvariantCulture) * pixelsPerUnit;
        }
    }
}

namespace System.Windows.Controls
{
    public class Canvas
    {
    }
}

namespace System.Windows.Shapes
{
    public class Shape
    {
    }

    public class Path : Shape
    {
    }
}
