/*
 * Draws small canvases described in JSON through RenderedPdf.Export and checks single pixels of
 * the rasterised page against expected colours. Every test builds the page first and then probes
 * points chosen to fall inside, outside or on the edge of a shape, so each assertion pins down
 * where a shape type puts its geometry. Pixel coordinates equal canvas units, and areas left
 * unpainted read as white.
 */
using System.Drawing;
using System.Globalization;
using System.Linq;
using Xunit;

namespace brivaBex.Export.Tests
{
    public class PdfExportTests
    {
        [Fact]
        public void ExportsACanvasOfSeveralShapesToAPdfPage()
        {
            // The page takes the canvas size, and circle and ellipse x,y give the top-left of
            // their box: the circle at 110,10 with radius 20 is centred on 130,30, and the ellipse
            // at 160,10 sized 60 by 40 on 190,30.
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
            // On the rectangle's top edge at y 10, the blue stroke of width 4 covers the red fill.
            pdf.AssertColor(Color.Blue, 50, 10);
            pdf.AssertColor(Color.Lime, 130, 30);
            pdf.AssertColor(Color.Blue, 190, 30);
            pdf.AssertColor(Color.Yellow, 50, 90);
            pdf.AssertColor(Color.Black, 200, 100);
            pdf.AssertColor(Color.White, 200, 110);
            // With a top baseline the text hangs below y 150, so 170 falls on the first M's left
            // stroke while 140 is above the text.
            pdf.AssertColor(Color.Black, 114, 170);
            pdf.AssertColor(Color.White, 114, 140);
        }
        [Fact]
        public void DrawsTheSeriesShapes()
        {
            // The curve with no points is drawn too, so the export must cope with an empty point
            // list.
            RenderedPdf pdf = RenderedPdf.Export(@"{width:300,height:200,shapes:[
                {type:'area',pts:[10,20,50,10,90,20],crossPos:60,fillStyle:'red'},
                {type:'area',pts:[10,140,50,130,90,140],crossPos:180,isCurve:true,fillStyle:'blue'},
                {type:'curve',pts:[110,20,150,10,190,20],strokeStyle:'black',lineWidth:4},
                {type:'curve',pts:[],strokeStyle:'black',lineWidth:4},
                {type:'polyline',pts:[10,80,50,80,null,null,60,80,90,80],strokeStyle:'black',lineWidth:4},
                {type:'polyline',pts:[10,100,50,100,null,null,60,100,90,100],nullHandling:'connect',strokeStyle:'black',lineWidth:4},
                {type:'rangeShape',pts1:[110,70,190,70],pts2:[110,110,190,110],fillStyle:'blue'},
                {type:'stock',x:210,width:20,high:10,low:60,open:20,close:50,strokeStyle:'black',lineWidth:2}]}");

            // An area is filled from its points down to crossPos 60, so 50,40 is red while 15,12,
            // above the line near its first point, stays white.
            pdf.AssertColor(Color.Red, 50, 40);
            pdf.AssertColor(Color.White, 15, 12);
            pdf.AssertColor(Color.Blue, 50, 160);
            // The curve passes through its middle point 150,10 and is only stroked, so 150,25
            // below it stays white.
            pdf.AssertColor(Color.Black, 150, 11);
            pdf.AssertColor(Color.White, 150, 25);
            // A null pair breaks the polyline, leaving x 50 to 60 blank; with nullHandling connect
            // the second polyline bridges the gap, so 55,100 is black.
            pdf.AssertColor(Color.Black, 30, 80);
            pdf.AssertColor(Color.White, 55, 80);
            pdf.AssertColor(Color.Black, 55, 100);
            pdf.AssertColor(Color.Blue, 150, 90);
            // The stock shape draws a bar from high to low at its centre x 220, an open tick at y
            // 20 on the left and a close tick at y 50 on the right, so 214,50 stays white.
            pdf.AssertColor(Color.Black, 220, 35);
            pdf.AssertColor(Color.Black, 214, 20);
            pdf.AssertColor(Color.Black, 226, 50);
            pdf.AssertColor(Color.White, 214, 50);
        }

        [Fact]
        public void RoundsRectangleCornersFromARadiusOfOne()
        {
            RenderedPdf pdf = RenderedPdf.Export(@"{width:100,height:50,shapes:[
                {type:'rectangle',x:0,y:0,width:40,height:40,cornerRadius:10,fillStyle:'red'},
                {type:'rectangle',x:50,y:0,width:40,height:40,cornerRadius:0.5,fillStyle:'red'}]}");

            // A radius of 10 cuts the corner and leaves 1,1 white; a radius of 0.5 leaves the
            // corner square, so the corner pixel 50,0 is red.
            pdf.AssertColor(Color.White, 1, 1);
            pdf.AssertColor(Color.Red, 20, 20);
            pdf.AssertColor(Color.Red, 50, 0);
        }

        [Fact]
        public void FillsWithGradientsNamedAndTranslucentColours()
        {
            // Under a culture that writes 0,5, the alpha is still read as the canvas writes it.
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            // Gradient coordinates are fractions of the shape's box: x0 0 to x1 1 spans the
            // rectangle's 100 units, so its middle at 50 mixes red and blue into 128,0,128.
            RenderedPdf pdf = RenderedPdf.Export(@"{width:200,height:100,shapes:[
                {type:'rectangle',x:0,y:0,width:100,height:20,fillStyle:{type:'linearGradient',x0:0,y0:0,x1:1,y1:0,
                    colorStops:[{offset:0,color:'red'},{offset:1,color:'blue'}]}},
                {type:'circle',x:0,y:30,radius:20,fillStyle:{type:'radialGradient',x0:0.5,y0:0.5,x1:0.5,y1:0.5,r0:0,r1:1,
                    colorStops:[{offset:0,color:'white'},{offset:1,color:'green'}]}},
                {type:'rectangle',x:120,y:0,width:20,height:20,fillStyle:'Grey'},
                {type:'rectangle',x:150,y:0,width:20,height:20,fillStyle:'rgba(255, 0, 0, 0.5)'}]}");
            CultureInfo.CurrentCulture = culture;

            pdf.AssertColor(Color.Red, 1, 10);
            pdf.AssertColor(Color.FromArgb(128, 0, 128), 50, 10);
            pdf.AssertColor(Color.Blue, 98, 10);
            pdf.AssertColor(Color.White, 20, 50);
            // At 3 units from the circle's left edge the pixel lies near the anti-aliased rim, so
            // it is only checked as mostly green.
            Color nearEdge = pdf[3, 50];
            Assert.True(nearEdge.G > 100 && nearEdge.R < 60, nearEdge.ToString());
            // Named colours are matched regardless of case, Grey giving 128,128,128;
            // half-transparent red over the white page gives 255,128,128.
            pdf.AssertColor(Color.Gray, 130, 10);
            pdf.AssertColor(Color.FromArgb(255, 128, 128), 160, 10);
        }

        [Fact]
        public void DashesAStrokeUntilAShapeWithoutDashes()
        {
            // The dash pattern starts at x 10 and belongs to the first line only: the second line
            // is solid, so 25,30 is black where the first line has a gap.
            RenderedPdf pdf = RenderedPdf.Export(@"{width:120,height:40,shapes:[
                {type:'line',x1:10,y1:10,x2:110,y2:10,strokeStyle:'black',lineWidth:2,strokeDashArray:[10,10,5]},
                {type:'line',x1:10,y1:30,x2:110,y2:30,strokeStyle:'black',lineWidth:2}]}");

            pdf.AssertColor(Color.Black, 15, 10);
            pdf.AssertColor(Color.White, 25, 10);
            // An odd list is repeated, as on the canvas: 10 on, 10 off, 5 on, 10 off, 10 on.
            pdf.AssertColor(Color.Black, 32, 10);
            pdf.AssertColor(Color.White, 37, 10);
            pdf.AssertColor(Color.Black, 50, 10);
            pdf.AssertColor(Color.Black, 25, 30);
        }

        [Fact]
        public void ClipsTheShapesBetweenClipAndResetClip()
        {
            // Shapes after clip are cut to its 50 by 50 box, so the red rectangle shows only in
            // the top-left quarter; after resetClip the blue square is drawn whole.
            RenderedPdf pdf = RenderedPdf.Export(@"{width:100,height:100,shapes:[
                {type:'clip',x:0,y:0,width:50,height:50},
                {type:'rectangle',x:0,y:0,width:100,height:100,fillStyle:'red'},
                {type:'resetClip'},
                {type:'rectangle',x:60,y:60,width:30,height:30,fillStyle:'blue'}]}");

            pdf.AssertColor(Color.Red, 25, 25);
            pdf.AssertColor(Color.White, 75, 25);
            pdf.AssertColor(Color.Blue, 75, 75);
        }

        [Fact]
        public void AlignsTextAndDrawsItFilledOutlinedOrShaded()
        {
            // Helvetica-Bold "I" at 80px: the stem runs from about 5 to 17 pixels right of the
            // text's start and up to 57 pixels above its baseline.
            RenderedPdf pdf = RenderedPdf.Export(@"{width:400,height:300,shapes:[
                {type:'textBlock',x:100,y:0,text:'I',font:'bold 80px sans-serif',fillStyle:'black',textAlign:'center',textBaseline:'top',width:100,height:80},
                {type:'textBlock',x:300,y:0,text:'I',font:'bold 80px sans-serif',fillStyle:'black',textAlign:'right',textBaseline:'top',width:100,height:80},
                {type:'textBlock',x:0,y:100,text:'I',font:'bold 80px sans-serif',strokeStyle:'red',lineWidth:1,textAlign:'left',textBaseline:'top',width:100,height:80},
                {type:'textBlock',x:0,y:200,text:'IIII',font:'bold 80px sans-serif',textAlign:'left',textBaseline:'top',width:100,height:80,
                    fillStyle:{type:'linearGradient',x0:0,y0:0,x1:1,y1:0,colorStops:[{offset:0,color:'red'},{offset:1,color:'blue'}]}}]}");

            // For the centred and the right-aligned I, one pixel on the stem is black and one just
            // left of it stays white, fixing where each alignment puts the text.
            pdf.AssertColor(Color.Black, 61, 60);
            pdf.AssertColor(Color.White, 48, 60);
            pdf.AssertColor(Color.Black, 211, 60);
            pdf.AssertColor(Color.White, 198, 60);

            // With only a stroke, the inside of the stem at x 11 stays white, while some pixel
            // from x 0 to 19 on that row must be the red outline.
            pdf.AssertColor(Color.White, 11, 160);
            Assert.Contains(Enumerable.Range(0, 20).Select(x => pdf[x, 160]), c => c.R > 200 && c.G < 100);

            Color first = pdf[11, 260];
            Color last = pdf[78, 260];
            Assert.True(first.R > 150 && first.B < 100, first.ToString());
            Assert.True(last.B > 150 && last.R < 100, last.ToString());
        }
    }
}
