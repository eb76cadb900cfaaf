/*
 * Carries only a RenderShadows flag; it draws nothing and adds no bounds code.
 */
using PdfFileWriter;
using System.Windows;

namespace brivaBex.Export
{
    public class Shadows : Shape
    {
        public Shadows()
        {
        }

        bool _renderShadows;
        public bool RenderShadows
        {
            get { return _renderShadows; }
            set { _renderShadows = value; }
        }
    }
}
