using System.Drawing;
using EldeVel.Model;
using EldeVel.Model.Commands;
using EldeVel.Model.Drawn;
using EldeVel.Model.Factory;
using EldeVel.Model.Property;
using EldeVel.Model.SingletonRepository;
using EldeVel.Utility;
using Xunit;
using Pen = EldeVel.Model.Drawn.Pen;

namespace EldeVelModel.Tests
{
    /// <summary>
    /// The cloner's job: a drag of the selection puts a copy, with its own ID, at the drag offset.
    /// </summary>
    public class CloneTests
    {
        [Fact]
        public void CloneOfSelectionLandsAtTheOffsetWithItsOwnId()
        {
            ServiceManager.Initialize(new TestServices());
            var page = new Page();
            new CreatePenCommand(page, new SimpleObjectCreationFactory(typeof(Pen), null, null)).Execute(new PointF(10, 10), new PointF(10, 10));
            var pen = page[0];
            var selection = new Selection();
            selection.Add(pen);

            new CloneCommand(page, selection, null, null, selection.ID).Execute(new PointF(0, 1), new PointF(30, 40));

            Assert.Equal(2, page.Count);
            Assert.NotEqual(pen.ID, page[1].ID);
            Assert.Equal(new PointF(pen.Position.X + 30, pen.Position.Y + 40), page[1].Position);
        }

        /// <summary>A fading pen's copy keeps its points and transparency, and so can fade once it is marked created.</summary>
        [Fact]
        public void FaderPenCloneKeepsPointsAndTransparency()
        {
            var pen = new FaderPen();
            pen.Properties.Add(PropertyTypes.Transparency, new TransparencyPropertyValue(55));
            pen.Points.Add(new PointF(1, 2));
            pen.Points.Add(new PointF(30, 40));

            FaderPen clone = pen.Clone();
            Assert.Equal(pen.Points, clone.Points);
            Assert.Equal(55, ((TransparencyPropertyValue)clone.Properties[PropertyTypes.Transparency]).Transparency);
            clone.MarkCreated();
            Assert.False(clone.Animate(null));
        }
    }
}
