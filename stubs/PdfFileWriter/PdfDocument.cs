// Stand-in for the PdfFileWriter library: a small PDF writer with only the members that the
// export calls, written from those calls. Streams are not compressed and no font file is embedded.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace PdfFileWriter
{
    public enum UnitOfMeasure
    {
        Point
    }

    /// <summary>
    /// How a path ends; the order is that of PdfContents.PaintOperators.
    /// </summary>
    public enum PaintOp
    {
        NoPaint,
        Fill,
        Stroke,
        CloseStroke,
        ClipPathEor
    }

    /// <summary>
    /// The value is the line join code that PDF's j operator takes.
    /// </summary>
    public enum PdfLineJoin
    {
        Round = 1
    }

    public enum TextJustify
    {
        Left
    }

    /// <summary>
    /// One indirect object of the file. A resource (font, shading, graphics state) has a name that
    /// content streams use, and a category that the page's resource dictionary lists it under.
    /// </summary>
    public class PdfObject
    {
        internal PdfObject(PdfDocument document, string resourceCategory, string resourcePrefix)
        {
            Document = document;
            ObjectNumber = document.AddObject(this);
            ResourceCategory = resourceCategory;
            ResourceName = "/" + resourcePrefix + ObjectNumber;
        }

        internal PdfDocument Document { get; private set; }

        internal int ObjectNumber { get; private set; }

        internal string ResourceCategory { get; private set; }

        internal string ResourceName { get; private set; }

        internal string Reference
        {
            get { return ObjectNumber + " 0 R"; }
        }

        /// <summary>
        /// The entries of the object's dictionary.
        /// </summary>
        internal virtual string Dictionary()
        {
            return "";
        }

        /// <summary>
        /// The stream's data, or null when the object has none.
        /// </summary>
        internal virtual string Stream()
        {
            return null;
        }

        internal static string Number(double value)
        {
            return value.ToString("0.####", CultureInfo.InvariantCulture);
        }
    }

    public class PdfDocument
    {
        // Objects 1 and 2 are the catalog and the page tree, which Save writes itself.
        private const int FirstObjectNumber = 3;
        private List<PdfObject> objects = new List<PdfObject>();
        private List<PdfPage> pages = new List<PdfPage>();
        private Dictionary<string, PdfObject> alphaStates = new Dictionary<string, PdfObject>();

        /// <summary>
        /// Every page is width by height; with UnitOfMeasure.Point one unit is one point.
        /// </summary>
        public PdfDocument(double width, double height, UnitOfMeasure unitOfMeasure)
        {
            Width = width;
            Height = height;
        }

        internal double Width { get; private set; }

        internal double Height { get; private set; }

        internal int AddObject(PdfObject obj)
        {
            objects.Add(obj);
            return FirstObjectNumber + objects.Count - 1;
        }

        internal void AddPage(PdfPage page)
        {
            pages.Add(page);
        }

        /// <summary>
        /// The graphics state that sets the stroking (CA) or non-stroking (ca) alpha, one per value.
        /// </summary>
        internal PdfObject AlphaState(string key, byte alpha)
        {
            string entry = "/" + key + " " + PdfObject.Number(alpha / 255.0);
            PdfObject state;
            if (!alphaStates.TryGetValue(entry, out state))
            {
                state = new PdfExtGState(this, entry);
                alphaStates.Add(entry, state);
            }
            return state;
        }

        public void Save(Stream stream)
        {
            var bodies = new List<string>();
            bodies.Add("<< /Type /Catalog /Pages 2 0 R >>");
            bodies.Add("<< /Type /Pages /Kids [" + string.Join(" ", pages.Select(p => p.Reference))
                + "] /Count " + pages.Count + " >>");
            foreach (PdfObject obj in objects)
            {
                string data = obj.Stream();
                if (data == null)
                {
                    bodies.Add("<< " + obj.Dictionary() + " >>");
                }
                else
                {
                    bodies.Add("<< " + obj.Dictionary() + " /Length " + data.Length + " >>\nstream\n" + data + "\nendstream");
                }
            }

            var file = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < bodies.Count; i++)
            {
                offsets.Add(file.Length);
                file.Append(i + 1).Append(" 0 obj\n").Append(bodies[i]).Append("\nendobj\n");
            }

            int xref = file.Length;
            file.Append("xref\n0 ").Append(bodies.Count + 1).Append("\n0000000000 65535 f \n");
            foreach (int offset in offsets)
            {
                file.Append(offset.ToString("D10")).Append(" 00000 n \n");
            }
            file.Append("trailer\n<< /Size ").Append(bodies.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n")
                .Append(xref).Append("\n%%EOF\n");

            // Every character written is ASCII, so one character is one byte and the offsets hold.
            byte[] bytes = Encoding.ASCII.GetBytes(file.ToString());
            stream.Write(bytes, 0, bytes.Length);
        }
    }

    internal class PdfExtGState : PdfObject
    {
        private string entries;

        internal PdfExtGState(PdfDocument document, string entries)
            : base(document, "ExtGState", "GS")
        {
            this.entries = entries;
        }

        internal override string Dictionary()
        {
            return "/Type /ExtGState " + entries;
        }
    }

    public class PdfPage : PdfObject
    {
        private List<PdfContents> contents = new List<PdfContents>();

        public PdfPage(PdfDocument document)
            : base(document, null, null)
        {
            document.AddPage(this);
        }

        public void AddContents(PdfContents contents)
        {
            this.contents.Add(contents);
        }

        internal override string Dictionary()
        {
            var resources = contents.SelectMany(c => c.Resources).Distinct()
                .GroupBy(r => r.ResourceCategory)
                .Select(g => "/" + g.Key + " << " + string.Join(" ", g.Select(r => r.ResourceName + " " + r.Reference)) + " >>");

            return "/Type /Page /Parent 2 0 R /MediaBox [0 0 " + Number(Document.Width) + " " + Number(Document.Height)
                + "] /Contents [" + string.Join(" ", contents.Select(c => c.Reference))
                + "] /Resources << " + string.Join(" ", resources) + " >>";
        }
    }
}
