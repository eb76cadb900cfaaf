/*
 * Each test exports a canvas description, written as JSON, to PDF through RenderedPdf.Export, then
 * checks the rendered pixels with AssertColor or by reading the pdf[x, y] indexer. The sample
 * points are in canvas coordinates, where y grows downward. They are chosen to fall inside,
 * outside or on the edge of each shape.
 */
using System.Drawing;
using System.Linq;
using Xunit;

namespace brivaBex.Export.Tests
{
    /// <summary>
    /// Shapes that the PDF path must draw where and as the canvas path does.
    /// </summary>
    public class DrawingTests
    {
        [Fact]
        public void DrawsArcsAndPieSlicesAroundTheirCentre()
        {
            RenderedPdf pdf = RenderedPdf.Export(@"{width:300,height:100,shapes:[
                {type:'arc',x:50,y:50,radius:30,startAngle:0,endAngle:3.14159265,strokeStyle:'black',lineWidth:4},
                {type:'pieSlice',x:150,y:50,radius:30,startAngle:0,endAngle:1.57079633,fillStyle:'red'},
                {type:'pieSlice',x:250,y:50,innerRadius:15,outerRadius:30,startAngle:0,endAngle:1.57079633,fillStyle:'red'}]}");

            // Arc points lie at x + r·cos θ, y + r·sin θ. The start angle 0 gives 80,50 and π/2
            // gives 50,80. The unswept upper half, at 50,20, stays white.
            pdf.AssertColor(Color.Black, 80, 51);
            pdf.AssertColor(Color.Black, 50, 80);
            pdf.AssertColor(Color.White, 50, 20);
            // 160,60 lies in the slice's quadrant, between angles 0 and π/2. Points 140,40 and
            // 140,60 lie in other quadrants and stay white.
            pdf.AssertColor(Color.Red, 160, 60);
            pdf.AssertColor(Color.White, 140, 40);
            pdf.AssertColor(Color.White, 140, 60);
            // 257,57 is about 9.9 from the centre 250,50, inside the inner radius 15, so the hole
            // stays white. 265,65 is about 21.2 away, inside the 15–30 band, so it is red.
            pdf.AssertColor(Color.White, 257, 57);
            pdf.AssertColor(Color.Red, 265, 65);
        }

        [Fact]
        public void DrawsNoHiddenPolyline()
        {
            RenderedPdf pdf = RenderedPdf.Export(@"{width:100,height:40,shapes:[
                {type:'polyline',visible:false,pts:[10,20,90,20],strokeStyle:'black',lineWidth:4}]}");

            // This pixel lies on the 4-wide line's path, so any stroke would blacken it.
            pdf.AssertColor(Color.White, 50, 20);
        }

        [Fact]
        public void StrokesAClosedCurveAlongTheOutlineOfItsFill()
        {
            RenderedPdf pdf = RenderedPdf.Export(@"{width:100,height:100,shapes:[
                {type:'curve',closed:true,pts:[20,20,80,20,80,80,20,80],fillStyle:'yellow',strokeStyle:'black',lineWidth:4}]}");

            // Across the middle, the one outline crossed twice, with the fill between.
            foreach (var line in new[] { Enumerable.Range(0, 100).Select(x => pdf[x, 50]), Enumerable.Range(0, 100).Select(y => pdf[50, y]) })
            {
                // Only pure white, black or yellow pixels count. Blended edge pixels give null and
                // are skipped. A colour is appended only when it differs from the last one, so
                // runs lists colour changes, not pixels.
                string runs = "";
                foreach (Color c in line)
                {
                    string name = c.ToArgb() == Color.White.ToArgb() ? "white" : c.ToArgb() == Color.Black.ToArgb() ? "black" : c.ToArgb() == Color.Yellow.ToArgb() ? "yellow" : null;
                    if (name != null && !runs.EndsWith(name))
                    {
                        runs += " " + name;
                    }
                }
                // The first pass checks row y = 50 and the second checks column x = 50. Both must
                // give the same sequence.
                Assert.Equal(" white black yellow black white", runs);
            }
        }

        [Fact]
        public void StrokesCurvedAreasAndBandsAroundTheirWholeOutline()
        {
            RenderedPdf pdf = RenderedPdf.Export(@"{width:200,height:80,shapes:[
                {type:'area',pts:[10,20,50,10,90,20],crossPos:60,isCurve:true,strokeStyle:'black',lineWidth:4},
                {type:'rangeShape',pts1:[110,20,150,10,190,20],pts2:[110,60,150,70,190,60],isCurve:true,strokeStyle:'black',lineWidth:4}]}");

            // The edges that close each outline back to its first point.
            pdf.AssertColor(Color.Black, 10, 40);
            // 10,40 lies on x = 10 between the first point's y of 20 and the crossPos of 60.
            // 110,40 lies between the first points of pts1 (110,20) and pts2 (110,60).
            pdf.AssertColor(Color.Black, 110, 40);
        }

        [Fact]
        public void FillsCandleBodiesWithThePriceFills()
        {
            RenderedPdf pdf = RenderedPdf.Export(@"{width:100,height:100,shapes:[
                {type:'candlestick',x:10,width:20,high:10,low:90,open:20,close:80,priceUpFillStyle:'red',priceDownFillStyle:'green',strokeStyle:'black',lineWidth:1},
                {type:'candlestick',x:60,width:20,high:10,low:90,open:80,close:20,priceUpFillStyle:'red',priceDownFillStyle:'green',strokeStyle:'black',lineWidth:1}]}");

            // The candle with open 20 and close 80 must show the priceDown fill. The one with open
            // 80 and close 20 must show the priceUp fill. Both sample points lie inside the
            // bodies, between 20 and 80.
            pdf.AssertColor(Color.Green, 15, 50);
            pdf.AssertColor(Color.Red, 65, 50);
        }

        [Fact]
        public void DrawsShapesWithTheirShadowsWhileShadowsAreOn()
        {
            RenderedPdf pdf = RenderedPdf.Export(@"{width:200,height:100,shapes:[
                {type:'shadows',renderShadows:true},
                {type:'clip',x:0,y:0,width:200,height:100,shadowColor:'blue',shadowOffsetX:10,shadowOffsetY:20},
                {type:'rectangle',x:10,y:10,width:40,height:40,fillStyle:'red',shadowColor:'blue',shadowOffsetX:10,shadowOffsetY:20},
                {type:'rectangle',x:70,y:10,width:40,height:40,fillStyle:'red'},
                {type:'resetClip'},
                {type:'shadows',renderShadows:false},
                {type:'rectangle',x:130,y:10,width:40,height:40,fillStyle:'red',shadowColor:'blue',shadowOffsetX:10,shadowOffsetY:20}]}");

            pdf.AssertColor(Color.Red, 30, 12);
            pdf.AssertColor(Color.Red, 30, 30);
            // The first rectangle's shadow covers 20–60 by 30–70, so 55,65 and 30,65 are blue.
            // 15,55 falls outside both the rectangle and the shadow.
            pdf.AssertColor(Color.Blue, 55, 65);
            pdf.AssertColor(Color.Blue, 30, 65);
            pdf.AssertColor(Color.White, 15, 55);
            pdf.AssertColor(Color.Red, 90, 30);
            // 115,65 is where a shadow offset by 10,20 would fall for the second rectangle, which
            // sets no shadow itself. 175,65 is the same spot for the third rectangle, drawn after
            // shadows are switched off.
            pdf.AssertColor(Color.White, 115, 65);
            pdf.AssertColor(Color.Red, 150, 30);
            pdf.AssertColor(Color.White, 175, 65);
        }
    }
}
