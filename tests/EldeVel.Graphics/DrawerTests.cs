using System;
using System.Drawing;
using System.Linq;
using EldeVel.Graphics;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Autoshapes;
using EldeVel.Model.Settings;
using EldeVel.Model.SingletonRepository;
using EldeVel.Model.Interface;
using EldeVel.Model.Property;
using EldeVel.Utility;
using Xunit;
using Pen = EldeVel.Model.Drawn.Pen;
using Text = EldeVel.Model.Drawn.Text;
using Group = EldeVel.Model.Drawn.Group;

// The tests draw text and share the model's services: fontconfig's font matching is not safe from two threads at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EldeVelGraphics.Tests
{
    /// <summary>
    /// The settings service the program hands the model; shapes take their colours from it.
    /// </summary>
    internal sealed class TestServices : IServicesFactory
    {
        public object CreateServiceOfType(Type pType)
        {
            return pType == typeof(IEBConfigManager) ? CommonConfiguration.EBConfigManager.Instance() : null;
        }
    }

    public class DrawerTests
    {
        public DrawerTests()
        {
            ServiceManager.Initialize(new TestServices());
        }

        private static Bitmap Export(Page page)
        {
            var bitmap = new Bitmap(400, 300);
            using (var engine = new GDIEngine2())
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                engine.ToImage(page, graphics, 400, 300, 400, 300, false);
            }
            return bitmap;
        }

        [Fact]
        public void PageWithStrokeShapeAndTextIsDrawnWhereTheObjectsStand()
        {
            var page = new Page { BackgroundColor = Color.White };

            // A stroke from (-180,-100) to (-20,-100) in world units, stored around its centre.
            var pen = new Pen(new AbstractPropertySet());
            pen.Properties.Add(PropertyTypes.Color, new ColorPropertyValue(Color.Red));
            pen.Properties.Add(PropertyTypes.LineWeight, new LineWeightPropertyValue(6));
            pen.Points.AddRange(new[] { new PointF(-80, 0), new PointF(0, 0), new PointF(80, 0) });
            pen.Frame = new AbstractRectangle(PointF.Empty, new PointF(160, 0));
            pen.Position = new PointF(-100, -100);
            page.Add(pen);

            // A filled square of 100 x 100 standing at (100,-50).
            var square = new Square();
            square.CreateObject();
            square.Scale = new PointF(0.5f, 0.5f);
            square.Position = new PointF(100, -50);
            square.Properties[PropertyTypes.FillColor] = new ColorPropertyValue(Color.Blue);
            square.Properties[PropertyTypes.LineColor] = new ColorPropertyValue(Color.Black);
            square.Properties[PropertyTypes.LineWeight] = new LineWeightPropertyValue(2);
            page.Add(square);

            // The default text box spans 200 x 60 around (-100,80).
            var text = new Text();
            text.Position = new PointF(-100, 80);
            page.Add(text);

            // A hidden object is not drawn.
            var hidden = new Square();
            hidden.CreateObject();
            hidden.Scale = new PointF(0.2f, 0.2f);
            hidden.Position = new PointF(150, 100);
            hidden.Properties[PropertyTypes.FillColor] = new ColorPropertyValue(Color.Green);
            hidden.Visible = false;
            page.Add(hidden);

            using (Bitmap bitmap = Export(page))
            {
                // World (0,0) is the bitmap's centre (200,150).
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(100, 50).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(300, 100).ToArgb());
                // The text box spans (0,200) to (200,260); its text leaves pixels that are not
                // the background there.
                Assert.Equal(new Size(200, 60), text.HQBitmap.Size);
                Assert.Contains(Enumerable.Range(0, 200 * 60), i => bitmap.GetPixel(i % 200, 200 + i / 200).ToArgb() != Color.White.ToArgb());
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(350, 250).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(100, 10).ToArgb());
            }
        }

        [Fact]
        public void GroupMembersAreDrawnUnderTheGroupsPlacement()
        {
            var square = new Square();
            square.CreateObject();
            square.Scale = new PointF(0.2f, 0.2f);
            square.Position = new PointF(50, 0);
            square.Properties[PropertyTypes.FillColor] = new ColorPropertyValue(Color.Blue);
            var group = new Group();
            group.Add(square);
            group.Position = new PointF(-100, 50);
            var page = new Page { BackgroundColor = Color.White };
            page.Add(group);

            using (Bitmap bitmap = Export(page))
            {
                // The member stands at world (-50,50), the bitmap's (150,200).
                Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(150, 200).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(250, 150).ToArgb());
            }
        }
    }
}
