/*
 * Holds a list of child shapes in Shapes and adds no drawing or bounds code of its own.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using PdfFileWriter;

namespace brivaBex.Export
{
    public class MultiShape : Shape
    {
        public MultiShape()
        {
        }

        List<Shape> _shapes;
        public List<Shape> Shapes
        {
            get { return _shapes; }
            set { _shapes = value; }
        }
    }
}
