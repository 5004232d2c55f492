using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Interface;
using EldeVel.Model.Interface.Parameters;
using EldeVel.Model.SingletonRepository;
using EldeVel.View;
using Xunit;
using Pen = EldeVel.Model.Drawn.Pen;

namespace EldeVelView.Tests
{
    internal sealed class TestServices : IServicesFactory
    {
        public object CreateServiceOfType(Type pType)
        {
            return pType == typeof(IEBConfigManager) ? CommonConfiguration.EBConfigManager.Instance() : null;
        }
    }

    internal sealed class PointerView : GraphicsView
    {
        public readonly List<Rectangle> Invalidated = new List<Rectangle>();

        protected override void OnInvalidated(InvalidateEventArgs pEventArgs)
        {
            Invalidated.Add(pEventArgs.InvalidRect);
            base.OnInvalidated(pEventArgs);
        }

        public void PressAt(int pX, int pY)
        {
            OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, pX, pY, 0));
        }
    }

    internal sealed class PointerListener : IPointerActionListener
    {
        public readonly List<PointF> Downs = new List<PointF>();
        public void OnDoubleClick() { }
        public void OnPointerDown(PointerActionParameters pParameters) { Downs.Add(pParameters.PointerLocation); }
        public void OnPointerMove(PointerActionParameters pParameters) { }
        public void OnPointerUp(PointerActionParameters pParameters) { }
    }

    public class ViewTests
    {
        public ViewTests()
        {
            ServiceManager.Initialize(new TestServices());
        }

        /// <summary>
        /// The view sized to an 800 x 600 page at zoom 1 paints a stroke across the page's middle.
        /// </summary>
        [Fact]
        public void PageWithStroke_IsPaintedByTheView()
        {
            var page = new Page();
            var pen = new Pen();
            pen.Points = new List<PointF> { new PointF(-200, 0), new PointF(200, 0) };
            page.Add(pen);
            using (var panel = new Panel { AutoScroll = true, Size = new Size(900, 700) })
            using (var view = new GraphicsView())
            using (var bitmap = new Bitmap(800, 600))
            {
                panel.Controls.Add(view);
                view.Page = page;
                Assert.Equal(new Size(800, 600), view.Size);

                view.DrawToBitmap(bitmap, new Rectangle(Point.Empty, view.Size));

                Assert.True(bitmap.GetPixel(400, 300).GetBrightness() < 0.5f);
                Assert.True(bitmap.GetPixel(400, 200).GetBrightness() > 0.5f);
            }
        }

        /// <summary>
        /// Fit width takes the parent's width, less the scroll bar once the page is taller than the
        /// parent; entire page takes the smaller of both ratios. The view is sized and centred to
        /// match, and the visible rectangle is mapped back onto the page.
        /// </summary>
        [Fact]
        public void FitModes_SizeAndCentreTheViewInItsParent()
        {
            var page = new Page();
            using (var panel = new Panel { AutoScroll = true, Size = new Size(400, 600) })
            using (var view = new GraphicsView())
            {
                panel.Controls.Add(view);
                view.Page = page;

                view.Zoom = Single.MinValue;
                view.ViewToCentralParent();
                Assert.True(view.IsEntirePage());
                Assert.Equal(0.5f, view.Zoom);
                Assert.Equal(new Rectangle(0, 150, 400, 300), view.Bounds);
                Assert.Equal(new RectangleF(-400, -300, 800, 600), view.GetViewRectangle());

                panel.Size = new Size(400, 200);
                view.Zoom = Single.MaxValue;
                Assert.True(view.IsFitWidth());
                Assert.Equal((400f - SystemInformation.VerticalScrollBarWidth) / 800, view.Zoom);
            }
        }
    
        /// <summary>
        /// A press on the view reaches the controller's listener in page coordinates, the page's
        /// centre being the world origin; before any touch, a mouse press is not taken for one.
        /// </summary>
        [Fact]
        public void MousePress_ReachesListenerInWorldCoordinates()
        {
            using (var view = new PointerView())
            {
                var listener = new PointerListener();
                view.AddMouseListener(listener);
                view.Page = new Page();
                view.Zoom = 2f;

                view.PressAt(900, 700);

                Assert.Equal(new[] { new PointF(50, 50) }, listener.Downs);
            }
        }

        /// <summary>
        /// A region the engine is told to repaint is repainted together with the one before it,
        /// so a moved outline leaves no trace where it stood.
        /// </summary>
        [Fact]
        public void InvalidatedRegion_IsRepaintedWithThePreviousOne()
        {
            using (var view = new PointerView())
            {
                view.Page = new Page();
                view.CreateControl();

                view.Engine.InvalidateRegion(view, view.Page, new AbstractRectangle(new PointF(-100, -100), new PointF(-50, -50)));
                view.Engine.InvalidateRegion(view, view.Page, new AbstractRectangle(new PointF(0, 0), new PointF(50, 50)));

                Assert.Equal(Rectangle.FromLTRB(299, 199, 451, 351), view.Invalidated[view.Invalidated.Count - 1]);
            }
        }
    }
}
