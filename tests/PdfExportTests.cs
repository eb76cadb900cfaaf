using System.Drawing;
using Xunit;

namespace brivaBex.Export.Tests
{
    public class PdfExportTests
    {
        [Fact]
        public void ExportsACanvasOfSeveralShapesToAPdfPage()
        {
            RenderedPdf pdf = RenderedPdf.Export(@"{width:300,height:200,type:'application/pdf',shapes:[
                {type:'rectangle',x:10,y:10,width:80,height:40,fillStyle:'red',strokeStyle:'blue',lineWidth:4},
                {type:'circle',x:110,y:10,radius:20,fillStyle:'#00ff00'},
                {type:'ellipse',x:160,y:10,width:60,height:40,fillStyle:'blue'},
                {type:'polygon',pts:[10,80,90,80,50,120],fillStyle:'yellow'},
                {type:'line',x1:110,y1:100,x2:290,y2:100,strokeStyle:'black',lineWidth:4},
                {type:'textBlock',x:110,y:150,text:'MMMM',font:'bold 40px sans-serif',fillStyle:'black',textAlign:'left',textBaseline:'top',width:100,height:40}]}");

            Assert.Equal(300, pdf.Width);
            Assert.Equal(200, pdf.Height);
            pdf.AssertColor(Color.Red, 50, 30);
            pdf.AssertColor(Color.Blue, 50, 10);
            pdf.AssertColor(Color.Lime, 130, 30);
            pdf.AssertColor(Color.Blue, 190, 30);
            pdf.AssertColor(Color.Yellow, 50, 90);
            pdf.AssertColor(Color.Black, 200, 100);
            pdf.AssertColor(Color.White, 200, 110);
            pdf.AssertColor(Color.Black, 114, 170);
            pdf.AssertColor(Color.White, 114, 140);
        }
    }
}
