using System.Drawing;
using System.Linq;
using EldeVel.Graphics;
using EldeVel.Model;
using EldeVel.Model.SingletonRepository;
using Xunit;
using Text = EldeVel.Model.Drawn.Text;

namespace EldeVelGraphics.Tests
{
    public class TextDrawingTests
    {
        public TextDrawingTests()
        {
            ServiceManager.Initialize(new TestServices());
        }

        /// <summary>
        /// A text object is drawn in its runs' colour and size, as the text tool's editor wrote
        /// them: a red 24 pt run leaves red ink taller than the control's default font.
        /// </summary>
        [Fact]
        public void TextIsDrawnInItsRunsColourAndSize()
        {
            var page = new Page { BackgroundColor = Color.White };
            var text = new Text();
            text.Position = new PointF(-100, 80);
            text.AbstractTextualObject.RTFText = @"{\rtf1\ansi\deff0{\fonttbl{\f0\fnil Arial;}}{\colortbl ;\red255\green0\blue0;}\pard\cf1\f0\fs48 Hello\par}";
            page.Add(text);

            using (var bitmap = new Bitmap(400, 300))
            using (var engine = new GDIEngine2())
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    engine.ToImage(page, graphics, 400, 300, 400, 300, false);
                }
                // The text box spans (0,200) to (200,260) of the bitmap.
                int red = Color.Red.ToArgb();
                var rows = Enumerable.Range(200, 60).Where(y => Enumerable.Range(0, 200).Any(x => bitmap.GetPixel(x, y).ToArgb() == red)).ToList();
                Assert.True(rows.Count > 15, $"red ink spans {rows.Count} rows");
            }
        }
    }
}
