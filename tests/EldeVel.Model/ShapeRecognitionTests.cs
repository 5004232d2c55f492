using System;
using System.Drawing;
using EldeVel.Model;
using EldeVel.Model.Autoshapes;
using EldeVel.Model.Commands;
using EldeVel.Model.Factory;
using EldeVel.Model.Recognition;
using EldeVel.Model.SingletonRepository;
using Xunit;
using Pen = EldeVel.Model.Drawn.Pen;

namespace EldeVelModel.Tests
{
    public class ShapeRecognitionTests
    {
        /// <summary>A pen stroke whose points are those the pointer went through.</summary>
        private sealed class Stroke : CreatePenCommand
        {
            public Stroke(Page pPage, PointF[] pPoints)
                : base(pPage, new SimpleObjectCreationFactory(typeof(Pen), null, null))
            {
                ShapeRecognition = true;
                FinalPoints.AddRange(pPoints);
            }
        }

        private static PointF[] Round(float x, float y, float rx, float ry)
        {
            var points = new PointF[49];
            for (int i = 0; i < points.Length; i++)
                points[i] = new PointF(x + rx * (float)Math.Cos(i * Math.PI / 24), y + ry * (float)Math.Sin(i * Math.PI / 24));
            return points;
        }

        /// <summary>With shape recognition on, a round stroke becomes an ellipse in its box; an open one stays a pen.</summary>
        [Fact]
        public void PenStroke_BecomesTheRecognisedShape()
        {
            ServiceManager.Initialize(new TestServices());
            var page = new Page();
            new Stroke(page, Round(300, 200, 120, 80)).Execute(new PointF(420, 200), new PointF(420, 200));
            var ellipse = Assert.IsType<Circle>(page[page.Count - 1]);
            Assert.Equal(300, ellipse.Position.X, 0);
            Assert.Equal(200, ellipse.Position.Y, 0);
            Assert.Equal(240, ellipse.Frame.Point2.X * ellipse.Scale.X, 0);
            Assert.Equal(160, ellipse.Frame.Point2.Y * ellipse.Scale.Y, 0);

            new Stroke(page, new[] { new PointF(100, 100), new PointF(300, 100), new PointF(300, 250), new PointF(100, 250), new PointF(100, 100) })
                .Execute(new PointF(100, 100), new PointF(100, 100));
            Assert.IsType<Square>(page[page.Count - 1]);

            new Stroke(page, new[] { new PointF(10, 10), new PointF(60, 40), new PointF(90, 20) }).Execute(new PointF(10, 10), new PointF(10, 10));
            Assert.IsType<Pen>(page[page.Count - 1]);
        }

        /// <summary>A tall star whose corners run against the template's, from its lower right tip, is fitted upright in its own box.</summary>
        [Fact]
        public void StarDrawnTheOtherWayRound_IsFittedInItsOwnBox()
        {
            var hotPoints = new Point[11];
            for (int i = 0; i < 10; i++)
            {
                PointF p = Star.Points[(14 - i) % 10];
                hotPoints[i] = Point.Round(new PointF(400 + 2 * p.X, 300 + 3 * p.Y));
            }
            hotPoints[10] = new Point(400, 300);

            var star = new RecognizedStar("Star", Point.Empty, 0, hotPoints, null);
            Assert.Equal(new[] { new Point(200, 0), new Point(600, 0), new Point(600, 600), new Point(200, 600) }, star.BoundingBox);
        }
    }
}
