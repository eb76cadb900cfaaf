// Run-time stand-in for WPF's PresentationCore, which Mono lacks. It holds only what Mono loads on
// the PDF export's path: the types that the project's member signatures name, as empty classes. The
// project compiles against the real WPF; its PNG/JPEG path needs the real one.
namespace System.Windows.Media
{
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
