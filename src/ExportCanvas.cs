/*
 * Turns the JSON canvas description into a list of typed shapes and replays that list, in order,
 * onto either a WPF Canvas or a PDF content stream. CreateShapes runs in the constructor, so
 * Width, Height and Shapes are ready once an instance exists. Both render loops carry state
 * forward from marker entries: a Shadows entry switches shadow mode for the shapes after it, and
 * on the image path a Clip entry sets the clip geometry for later shapes. Reordering the list
 * therefore changes the output.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows;
using System.Windows.Media;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using PdfFileWriter;
using System.Drawing;
using Newtonsoft.Json.Serialization;

namespace brivaBex.Export
{
    public class ExportCanvas
    {
        /// <summary>
        /// Filled by CreateShapes in JSON order, which is also the drawing order.
        /// </summary>
        public List<Shape> Shapes;
        private int width;
        private int height;
        private JsonSerializer jsonSerializer;
              
        public ExportCanvas(JObject jCanvas)
        {          
            // The serializer must exist before CreateShapes, which passes it to every ToObject
            // call.
            JsonSerializer = new JsonSerializer();

            // Marking each error handled lets a shape still deserialize when one of its properties
            // has a bad value, instead of aborting the export.
            JsonSerializer.Error += delegate(object sender, ErrorEventArgs e)
            {
                // Ignore errors.
                e.ErrorContext.Handled = true;
            };
           
            CreateShapes(jCanvas);
        }

        JsonSerializer JsonSerializer
        {
            get { return jsonSerializer; }
            set { jsonSerializer = value; }
        }

        public int Width
        {
            get { return width; }
            set { width = value; }
        }

        public int Height
        {
            get { return height; }
            set { height = value; }
        }

        private void CreateShapes(JObject jCanvas)
        {
            Shapes = new List<Shape>();

            // Both sizes are required; they become the bitmap pixel size or the PDF page size in
            // points.
            Width = (int)jCanvas["width"];
            Height = (int)jCanvas["height"];

            // A missing or non-array shapes value leaves jShapes null, and the loop below then
            // throws.
            JArray jShapes = jCanvas["shapes"] as JArray;

            foreach (var jItem in jShapes)
            {
                string shapeType = (string)jItem["type"];

                Shape shape = null;

                // Matching on the JSON type string is case-sensitive.
                switch (shapeType)
                {
                    case "arc":
                        shape = jItem.ToObject<Arc>(JsonSerializer);
                        break;
                    case "area":
                        shape = jItem.ToObject<Area>(JsonSerializer);
                        break;
                    case "circle":
                        shape = jItem.ToObject<Circle>(JsonSerializer);
                        break;
                    case "curve":
                        shape = jItem.ToObject<Curve>(JsonSerializer);
                        break;
                    case "ellipse":
                        shape = jItem.ToObject<Ellipse>(JsonSerializer);
                        break;
                    case "line":
                        shape = jItem.ToObject<Line>(JsonSerializer);
                        break;
                    case "pieSlice":
                        shape = jItem.ToObject<PieSlice>(JsonSerializer);
                        break;
                    case "polygon":
                        shape = jItem.ToObject<Polygon>(JsonSerializer);
                        break;
                    case "polyline":
                        shape = jItem.ToObject<Polyline>(JsonSerializer);
                        break;
                    case "rangeShape":
                        shape = jItem.ToObject<RangeShape>(JsonSerializer);
                        break;
                    case "rectangle":
                        shape = jItem.ToObject<Rectangle>(JsonSerializer);
                        break;
                    case "textBlock":
                        shape = jItem.ToObject<TextBlock>(JsonSerializer);
                        break;
                    case "stock":
                        shape = jItem.ToObject<Stock>(JsonSerializer);
                        break;
                    case "candlestick":
                        shape = jItem.ToObject<Candlestick>(JsonSerializer);
                        break;
                    case "clip":
                        shape = jItem.ToObject<Clip>(JsonSerializer);
                        break;
                    case "resetClip":
                        shape = jItem.ToObject<ResetClip>(JsonSerializer);
                        break;
                    case "shadows":
                        shape = jItem.ToObject<Shadows>(JsonSerializer);
                        break;
                    // An unknown or missing type aborts the whole export, and Page_Load's handler
                    // reports it.
                    default:
                        throw new Exception("Unspecified shape.");
                }

                // Null results from ToObject are dropped rather than added.
                if (shape != null)
                {
                    Shapes.Add(shape);
                }
            }
        }        

        /// <summary>
        /// Each shape adds its own elements to the canvas, given the clip and shadow flag in force
        /// when its turn comes; a Shadows or Clip entry is itself rendered with the earlier state
        /// and only affects the shapes after it.
        /// </summary>
        public void RenderToImage(Canvas canvas)
        {
            // Crops anything drawn outside the Width by Height area.
            canvas.ClipToBounds = true;
            bool renderShadows = false;
            Geometry clip = null;

            foreach (Shape shape in Shapes)
            {               
                shape.Render(canvas, clip, renderShadows);

                Shadows shadows = shape as Shadows;

                if (shadows != null)
                {
                    renderShadows = shadows.RenderShadows;
                }

                Clip clipShape = shape as Clip;

                if (clipShape != null)
                {
                    clip = clipShape.GetClip();
                }
            }
        }

        /// <summary>
        /// Starts from a neutral state, transparent stroke and fill, zero line width and round
        /// joins, then renders each shape in order. In shadow mode a shape draws only through
        /// RenderShadow, not its normal Render; Clip entries get no special handling in this loop.
        /// </summary>
        public void RenderToPdf(PdfDocument document, PdfContents contents)
        {
            contents.SetColorStroking(System.Drawing.Color.Transparent);
            contents.SetLineWidth(0);
            contents.SetColorNonStroking(System.Drawing.Color.Transparent);
            contents.SetLineJoin(PdfLineJoin.Round);

            bool renderShadows = false;

            foreach (Shape shape in Shapes)
            {
                // Each shape gets the document and this canvas before drawing, since its gradients
                // build PDF shadings against Shape.PdfDocument.
                shape.PdfDocument = document;
                shape.ExportCanvas = this;

                if (renderShadows == true)
                {
                    shape.RenderShadow(contents);
                }
                else
                {
                    shape.Render(contents);
                }

                Shadows shadows = shape as Shadows;

                if (shadows != null)
                {
                    renderShadows = shadows.RenderShadows;
                }
            }
        }
    }
}
