/*
 * Turns a canvas description into a PDF and then into pixels for the tests. Export sets the parsed
 * JSON into a new Default page's non-public JCanvas property by reflection, calls RenderChartToPdf
 * and reads the bytes from ImageBuffer; Render has qpdf check them and pdftoppm rasterise them,
 * and ReadPpm loads the pixels that the indexer and AssertColor read.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace brivaBex.Export.Tests
{
    /// <summary>
    /// A canvas exported by Default.RenderChartToPdf, checked by qpdf and rendered by pdftoppm at
    /// 72 dpi, so that one pixel is one canvas unit and y grows downwards as on the canvas.
    /// </summary>
    public class RenderedPdf
    {
        private int width;
        /// <summary>
        /// RGB bytes row by row, three per pixel.
        /// </summary>
        private byte[] rgb;

        public static RenderedPdf Export(string canvasJson)
        {
            var page = new Default();
            Type type = typeof(Default);
            type.GetProperty("JCanvas", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(page, JsonConvert.DeserializeObject(canvasJson) as JObject);
            page.RenderChartToPdf();
            var pdf = (byte[])type.GetProperty("ImageBuffer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
            return Render(pdf);
        }

        public static RenderedPdf Render(byte[] pdf)
        {
            // The temporary file is deleted in finally even when a check fails.
            string path = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(path, pdf);
                Run("qpdf", "--check " + path);
                // With -singlefile pdftoppm writes the first page to path plus .ppm, with no page
                // number, which is the name read back below.
                Run("pdftoppm", "-r 72 -singlefile " + path + " " + path);
                var rendered = new RenderedPdf { Pdf = pdf };
                rendered.ReadPpm(File.ReadAllBytes(path + ".ppm"));
                File.Delete(path + ".ppm");
                return rendered;
            }
            finally
            {
                File.Delete(path);
            }
        }

        public byte[] Pdf { get; private set; }

        public int Height { get; private set; }

        public int Width
        {
            get { return width; }
        }

        public Color this[int x, int y]
        {
            get
            {
                // Row-major offset: with width 300, pixel 50,30 starts at 3 * (30 * 300 + 50) =
                // 27150.
                int i = 3 * (y * width + x);
                return Color.FromArgb(rgb[i], rgb[i + 1], rgb[i + 2]);
            }
        }

        /// <summary>
        /// Asserts that the pixel is the colour, give or take what anti-aliasing and rounding add.
        /// </summary>
        public void AssertColor(Color expected, int x, int y)
        {
            // Each channel may differ by up to 8, so an expected 128 accepts 120 to 136; alpha is
            // not compared.
            Color actual = this[x, y];
            Assert.True(Math.Abs(expected.R - actual.R) <= 8 && Math.Abs(expected.G - actual.G) <= 8 && Math.Abs(expected.B - actual.B) <= 8,
                string.Format("pixel {0},{1} is {2}, expected {3}", x, y, actual, expected));
        }

        private void ReadPpm(byte[] ppm)
        {
            // "P6 <width> <height> 255" then the pixels, three bytes each.
            string[] header = System.Text.Encoding.ASCII.GetString(ppm, 0, 40).Split(new[] { ' ', '\n' }, 5);
            width = int.Parse(header[1]);
            Height = int.Parse(header[2]);
            rgb = new byte[3 * width * Height];
            // The pixels are taken from the end of the file, so the header's exact length does not
            // matter.
            Array.Copy(ppm, ppm.Length - rgb.Length, rgb, 0, rgb.Length);
        }

        private static void Run(string program, string arguments)
        {
            var start = new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true };
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                Assert.True(process.ExitCode == 0, program + " failed: " + output);
            }
        }
    }
}
