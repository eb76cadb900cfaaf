/*
 * Serves a chart export from a posted canvas form field holding JSON with a file name, a MIME type
 * and shapes. Page_Load picks PDF via RenderChartToPdf or a bitmap via RenderChartToImage, and
 * both leave the encoded bytes in ImageBuffer, which Page_Load sends as a download. If any step
 * throws, the error and the raw JSON are mailed instead. JCanvas and ExportType must be set before
 * either render method runs, since both read them.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Newtonsoft.Json.Linq;
using System.Net.Mail;
using Newtonsoft.Json;
using System.IO;
using PdfFileWriter;
using System.Threading;

namespace brivaBex.Export
{
    public partial class Default : System.Web.UI.Page
    {
        private byte[] imageBuffer;
        private JObject jCanvas;
        private string exportType;

        byte[] ImageBuffer
        {
            get { return imageBuffer; }
            set { imageBuffer = value; }
        }

        JObject JCanvas
        {
            get { return jCanvas; }
            set { jCanvas = value; }
        }

        string ExportType
        {
            get { return exportType; }
            set { exportType = value; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // A request without the field returns here and sends no file.
            string canvas = Request.Form.Get("canvas");

            if (canvas == null)
            {
                return;
            }

            string fileName = "";
            try
            {
                JCanvas = JsonConvert.DeserializeObject(canvas) as JObject;
                fileName = (string)JCanvas["fileName"];

                if (fileName != null)
                {
                    // Restores quotes that arrive as the ;#39; and ;#34; sequences, so
                    // Q1;#34;final;#34;.pdf becomes Q1"final".pdf.
                    fileName = fileName.Replace(";#39;", "'").Replace(";#34;", "\"");
                }

                ExportType = (string)JCanvas["type"];

                // Only the exact string application/pdf takes the vector path; every other value,
                // unknown ones included, is rendered as a bitmap.
                if (ExportType == "application/pdf")
                {                   
                    // Attempt as vector graphics.
                    RenderChartToPdf();
                }                                                    
                else
                {
                    // Render as image.
                    RenderChartToImage();
                }
            }
            catch (Exception ex)
            {
                // Send an email message with the error.
                using (MailMessage mailMsg = new MailMessage("export-errors@chart-sender.example", "support@chart-vendor.example"))
                using (var smtpClient = new SmtpClient())
                {
                    mailMsg.Subject = "www.chart-vendor.example File Export - Exception raised";
                    mailMsg.IsBodyHtml = true;
                    // The body is HTML, so the message, inner exception and posted JSON are
                    // encoded to show literally.
                    mailMsg.Body = string.Format(
                        "Message: {0}<br/><br/><br/> InnerException: {1}<br/><br/><br/> Json: {2}",
                        HttpUtility.HtmlEncode(ex.Message),
                        HttpUtility.HtmlEncode(ex.InnerException),
                        HttpUtility.HtmlEncode(canvas));

                    smtpClient.Send(mailMsg);                               
                }
            }

            // Stays null when the request failed before a render method stored its output, so
            // nothing is sent.
            if (ImageBuffer == null)
            {
                return;
            }

            // Clearing drops any buffered page markup so the body holds only the file bytes, and
            // End stops further page processing after the flush.
            Response.Clear();
            // Echoes the posted type, while the encoder choice in RenderChartToImageWorker falls
            // back to PNG for anything but image/jpeg.
            Response.ContentType = ExportType;
            Response.AddHeader("content-length", ImageBuffer.Length.ToString());
            Response.AppendHeader("Content-Disposition", "attachment; filename=" + fileName);
            Response.BufferOutput = true;
            Response.BinaryWrite(ImageBuffer);
            Response.Flush();
            Response.End();
        }

        /// <summary>
        /// WPF objects need a single-threaded-apartment thread, so the work runs on a dedicated one
        /// and Join blocks until it ends; a worker exception is caught there and rethrown here so
        /// Page_Load's handler sees it.
        /// </summary>
        public void RenderChartToImage()
        {
            Exception workerException = null;
            Thread thrd = new Thread(() =>
            {
                try
                {
                    RenderChartToImageWorker();
                }
                catch (Exception ex)
                {
                    workerException = ex;
                }
            });
            thrd.SetApartmentState(ApartmentState.STA);
            thrd.Name = "RenderImageWorker";
            thrd.Start();
            thrd.Join();

            if (workerException != null)
            {
                throw workerException;
            }
        }

        public void RenderChartToImageWorker()
        {
            ExportCanvas exportCanvas = new ExportCanvas(JCanvas);

            int width = exportCanvas.Width;
            int height = exportCanvas.Height;
            Canvas tCanvas = new Canvas();
            tCanvas.Width = width;
            tCanvas.Height = height;

            exportCanvas.RenderToImage(tCanvas);

            // A canvas that isn't hosted in a window gets no layout pass on its own, so Measure
            // and Arrange run it before the bitmap capture.
            tCanvas.Measure(new System.Windows.Size(tCanvas.Width, tCanvas.Height));
            tCanvas.Arrange(new System.Windows.Rect(new System.Windows.Size(tCanvas.Width, tCanvas.Height)));

            // At 96 DPI one WPF unit is one pixel, so the bitmap is exactly width by height
            // pixels; Pbgra32 keeps an alpha channel.
            RenderTargetBitmap image = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            image.Render(tCanvas);

            BitmapEncoder encoder = null;

            // image/jpeg selects JPEG; every other type, image/png or not, is encoded as PNG.
            switch (ExportType)
            {
                case "image/jpeg":
                    encoder = new JpegBitmapEncoder();
                    break;
                default:
                    encoder = new PngBitmapEncoder();      
                    break;
            }

            encoder.Frames.Add(BitmapFrame.Create(image));

            using (MemoryStream ms = new MemoryStream())
            {
                encoder.Save(ms);
                this.ImageBuffer = ms.ToArray();
            }

            // Shuts down the dispatcher WPF created for this worker thread once the bytes are
            // saved.
            if (image.Dispatcher.Thread.IsAlive)
            {
                image.Dispatcher.InvokeShutdown();
            }
        }

        public void RenderChartToPdf()
        {                   
            ExportCanvas exportCanvas = new ExportCanvas(JCanvas);

            int width = exportCanvas.Width;
            int height = exportCanvas.Height;

            // The page is width by height points, one point per canvas unit.
            PdfDocument document = new PdfDocument(width, height, UnitOfMeasure.Point);
            PdfPage page = new PdfPage(document);
            PdfContents contents = new PdfContents(document);
            page.AddContents(contents);
            // PDF puts the origin at the bottom left with y upward; translating by height and
            // scaling y by -1 flips that to the canvas convention, so canvas y=0 lands at PDF
            // y=height and canvas y=height at 0.
            contents.TranslateScale(0, height, 1, -1);
            exportCanvas.RenderToPdf(document, contents);                

            using (MemoryStream ms = new MemoryStream())
            {
                document.Save(ms);
                this.ImageBuffer = ms.ToArray();
            }
        }
    }
}
