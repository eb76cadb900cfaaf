/*
 * Ends clipping: the canvas gets no clip geometry, and PDF output restores the last saved graphics
 * state, dropping any clip set after it.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using PdfFileWriter;

namespace brivaBex.Export
{
    public class ResetClip : Clip
    {
        public ResetClip()
        {
        }

        public override Geometry GetClip()
        {
            return null;
        }

        public override void Render(PdfContents contents)
        {
            contents.RestoreGraphicsState();
        }
    }
}
