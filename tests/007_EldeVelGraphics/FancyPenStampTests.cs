using System.Drawing;
using System.Linq;
using EldeVel.Graphics;
using EldeVel.Model;
using EldeVel.Model.Profiler;
using EldeVel.Model.SingletonRepository;
using Xunit;

namespace EldeVelGraphics.Tests
{
    public class FancyPenStampTests
    {
        public FancyPenStampTests()
        {
            ServiceManager.Initialize(new TestServices());
        }

        /// <summary>
        /// The fancy pen profile's first preset is a stamp style: drawn on a page, its stroke shows
        /// the embedded star image (starA.wmf, filled in gold) at its points.
        /// </summary>
        [Fact]
        public void StampPresetDrawsItsImage()
        {
            var defaults = new FancyPenProfile().GetDefaultValues();
            var page = new Page { BackgroundColor = Color.White };
            page.Add(FancyPenProfile.GetPreviewFancyPen(146, 54, 44, defaults[0]));

            using (var bitmap = new Bitmap(400, 300))
            using (var engine = new GDIEngine2())
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    engine.ToImage(page, graphics, 400, 300, 400, 300, false);
                }
                int gold = Color.FromArgb(255, 190, 0).ToArgb();
                Assert.Contains(Enumerable.Range(0, 400 * 300), i => bitmap.GetPixel(i % 400, i / 400).ToArgb() == gold);
            }
        }
    }
}
