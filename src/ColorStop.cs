/*
 * Holds one gradient stop, a color string and its position offset, which Gradient turns into WPF
 * stops or PDF colors.
 */
namespace brivaBex.Export
{
    public class ColorStop
    {
        private double offset;
        private string color;

        public ColorStop()
        {
        }

        public double Offset
        {
            get { return offset; }
            set { offset = value; }
        }

        public string Color
        {
            get { return color; }
            set { color = value; }
        }
    }
}
