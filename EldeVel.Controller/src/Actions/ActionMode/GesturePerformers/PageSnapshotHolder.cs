/*
 * Shows a page snapshot in a double-buffered PictureBox and changes its zoom while keeping the
 * viewed part centred. Setting Zoom reads which fraction of the snapshot is visible in the parent
 * Panel and scales the control by the ratio of new to old zoom. It then re-centres the control in
 * the parent and scrolls the parent so the same fractional point lands mid-view. The scrolling
 * helpers act only when the parent is a Panel.
 */
using System.Drawing;
using System.Windows.Forms;

namespace EldeVel.Controller.Actions.ActionMode.GesturePerformers
{
    public class PageSnapshotHolder : PictureBox
    {
        /// <summary>
        /// Current zoom of the snapshot; the setter divides by it to turn an absolute zoom into a
        /// relative scale factor.
        /// </summary>
        private float m_snapshotZoom;

        public PageSnapshotHolder(float curZoom)
        {
            m_snapshotZoom = curZoom;

            DoubleBuffered = true;
        }

        public float Zoom
        {
            get { return m_snapshotZoom; }
            set
            {
                // LockWindowUpdate freezes parent painting for the whole resize and scroll, and
                // passing IntPtr.Zero releases it, so intermediate layouts are not drawn.
                Win32Interop.User32.LockWindowUpdate(Parent.Handle);
                var zoom = value / m_snapshotZoom;
                var centerPoint = GetVisibleArea().Location;
                var centerPointPosition =
                    new PointF(centerPoint.X + GetVisibleArea().Width / 2,
                               centerPoint.Y + GetVisibleArea().Height / 2);

                // Auto-scroll is off while the size and location change and is back on before
                // scrolling, because ScrollParentToSnapshotCenter only moves the view when
                // AutoScroll is true.
                DisableParentScroll();
                Scale(new SizeF(zoom, zoom));
                MoveToParentCenter();
                EnableParentScroll();
                ScrollParentToSnapshotCenter(centerPointPosition);

                Win32Interop.User32.LockWindowUpdate(System.IntPtr.Zero);

                m_snapshotZoom = value;
            }
        }

        private void DisableParentScroll()
        {
            var parent = Parent as Panel;
            if (parent != null) { parent.AutoScroll = false; }
        }

        private void EnableParentScroll()
        {
            var parent = Parent as Panel;
            if (parent != null) { parent.AutoScroll = true; }
        }

        /// <summary>
        /// Returns the visible part as fractions of the snapshot size, and 0,0,1,1 when the parent
        /// is not a Panel or the snapshot fits. Example: a 1000 px snapshot in a 517 px panel with
        /// a 17 px vertical scroll bar and AutoScrollPosition.X of -250 gives Width 0.5 and X 0.25.
        /// </summary>
        private RectangleF GetVisibleArea()
        {
            var result = new RectangleF(0, 0, 1, 1);
            var parent = Parent as Panel;

            if (parent != null)
            {
                var scrollBarWidth = parent.DockPadding.Right;
                var scrollBarHeight = parent.DockPadding.Bottom;

                if (parent.VerticalScroll.Visible) { scrollBarWidth += SystemInformation.VerticalScrollBarWidth; }
                if (parent.HorizontalScroll.Visible) { scrollBarHeight += SystemInformation.HorizontalScrollBarHeight; }

                if ((parent.Width - scrollBarWidth >= 0) && (Width != 0) && (parent.Width - scrollBarWidth < Width)) { result.Width = (float)(parent.Width - scrollBarWidth) / Width; }
                if ((parent.Height - scrollBarHeight >= 0) && (Height != 0) && (parent.Height - scrollBarHeight < Height)) { result.Height = (float)(parent.Height - scrollBarHeight) / Height; }

                if ((parent.AutoScrollPosition.X < 0) && (result.Width != 1)) { result.X = (float)-parent.AutoScrollPosition.X / Width; }
                if ((parent.AutoScrollPosition.Y < 0) && (result.Height != 1)) { result.Y = (float)-parent.AutoScrollPosition.Y / Height; }
            }

            return result;
        }

        /// <summary>
        /// An axis on which the control is larger than the parent is pinned to 0; otherwise the
        /// control is centred, so 300 px in a 500 px parent goes to 250 - 150 - 1 = 99.
        /// </summary>
        private void MoveToParentCenter()
        {
            if (Parent == null) { return; }

            var p = new Point();

            if (Size.Width > Parent.Size.Width) { p.X = 0; }
            else { p.X = (Parent.Size.Width / 2) - (Size.Width / 2) - 1; }

            if (Size.Height > Parent.Size.Height) { p.Y = 0; }
            else { p.Y = (Parent.Size.Height / 2) - (Size.Height / 2) - 1; }

            Location = p;
        }

        /// <summary>
        /// Converts the fractional point to pixels on the rescaled snapshot and subtracts half the
        /// viewport, always counting scroll bar size. With centre 0.5 on a 2000 px snapshot in a
        /// 517 px panel, the offset is 1000 - 250 = 750.
        /// </summary>
        private void ScrollParentToSnapshotCenter(PointF point)
        {
            var centerPoint = new PointF(Width * point.X, Height * point.Y);
            var parent = Parent as Panel;

            if (parent != null)
            {
                var scrollBarWidth = parent.DockPadding.Right + SystemInformation.VerticalScrollBarWidth;
                var scrollBarHeight = parent.DockPadding.Bottom + SystemInformation.HorizontalScrollBarHeight;

                if (parent.Width < Width) { centerPoint.X -= (parent.Width - scrollBarWidth) / 2f; }
                if (parent.Height < Height) { centerPoint.Y -= (parent.Height - scrollBarHeight) / 2f; }

                if (parent.AutoScroll) { parent.AutoScrollPosition = new Point((int)centerPoint.X, (int)centerPoint.Y); }
            }
        }
    }
}
