/*
 * The tests post canvas descriptions to the running site as form data and check the responses. A
 * valid PDF request must come back as an attachment whose rendered pixels match the shapes. A
 * failing export must still return the HTML page and write an error mail to the log file. A plain
 * GET must return each page's empty form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xunit;

namespace brivaBex.Export.Tests
{
    /// <summary>
    /// Posts to the pages as the browser does; host/start serves them and the mail server.
    /// </summary>
    public class PageTests
    {
        private const string Site = "http://127.0.0.1:8080/";

        /// <summary>
        /// PostAsync buffers the response content by default, so callers can still read it after
        /// the client is disposed.
        /// </summary>
        private static async Task<HttpResponseMessage> Post(string canvas)
        {
            using (var client = new HttpClient())
            {
                var form = new FormUrlEncodedContent(new[] { new KeyValuePair<string, string>("canvas", canvas) });
                return await client.PostAsync(Site + "Default.aspx", form);
            }
        }

        [Fact]
        public async Task AnswersACanvasWithTheFileAsAnAttachment()
        {
            // The fileName sent as sales;#39;s.pdf must come back in the header as sales's.pdf.
            HttpResponseMessage response = await Post(@"{width:40,height:30,type:'application/pdf',fileName:'sales;#39;s.pdf',
                shapes:[{type:'rectangle',x:0,y:0,width:20,height:30,fillStyle:'red'}]}");

            Assert.Equal("application/pdf", response.Content.Headers.ContentType.MediaType);
            Assert.Equal("attachment; filename=sales's.pdf", string.Join(",", response.Content.Headers.GetValues("Content-Disposition")));
            RenderedPdf pdf = RenderedPdf.Render(await response.Content.ReadAsByteArrayAsync());
            // The 20-wide red rectangle covers 10,15. The point 30,15 lies beyond it but still on
            // the 40-wide page.
            pdf.AssertColor(Color.Red, 10, 15);
            pdf.AssertColor(Color.White, 30, 15);
        }

        [Fact]
        public async Task MailsTheErrorAndServesThePageWhenTheExportThrows()
        {
            // A fresh id in the file name lets the test pick its own message out of a shared mail
            // log.
            string id = Guid.NewGuid().ToString();
            string canvas = "{\"width\":10,\"height\":10,\"type\":\"application/pdf\",\"fileName\":\"R&D " + id + "\",\"shapes\":[{\"type\":\"bogus\"}]}";
            HttpResponseMessage response = await Post(canvas);

            Assert.Equal("text/html", response.Content.Headers.ContentType.MediaType);
            Assert.Contains("id=\"form1\"", await response.Content.ReadAsStringAsync());
            string mail = null;
            // The mail may appear after the response arrives, so the log is polled up to 50 times
            // at 100 ms intervals, about five seconds. The log is split into messages on the
            // separator line.
            for (int i = 0; i < 50 && mail == null; i++)
            {
                await Task.Delay(100);
                mail = MailLog().Split(new[] { "---------- MESSAGE FOLLOWS ----------" }, StringSplitOptions.None)
                    .FirstOrDefault(m => m.Contains(id));
            }
            Assert.NotNull(mail);
            Assert.Contains("To: support@chart-vendor.example", mail);
            Assert.Contains("Message: Unspecified shape.", mail);
            // The HTML body shows the JSON as the text that it is.
            Assert.Contains("Json: " + WebUtility.HtmlEncode(canvas), mail);
        }

        [Fact]
        public async Task ServesTheEmptyPagesWithoutACanvas()
        {
            using (var client = new HttpClient())
            {
                // Neither request sends a canvas. Each page must answer 200 with a form that posts
                // back to itself.
                foreach (string page in new[] { "Default.aspx", "WebForm1.aspx" })
                {
                    HttpResponseMessage response = await client.GetAsync(Site + page);
                    Assert.Equal(200, (int)response.StatusCode);
                    Assert.Contains("<form method=\"post\" action=\"" + page + "\" id=\"form1\">", await response.Content.ReadAsStringAsync());
                }
            }
        }

        private static string MailLog()
        {
            // The search walks up from the test binary's folder until it reaches the one that
            // holds the host folder.
            var folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(folder.FullName, "host")))
            {
                folder = folder.Parent;
            }
            return File.ReadAllText(Path.Combine(folder.FullName, "host", "run", "mail.log"));
        }
    }
}
