/*
 * Performs pinch zoom by swapping the live page view for a stretched snapshot image while the
 * gesture runs, and applying the real zoom only once at the end. BeginGesture records the starting
 * zoom, the zoom limits and the scroll position, renders the page into a PageSnapshotHolder, and
 * puts it in the view's place in its parent panel. ProcessGesture rescales the snapshot, and
 * EndGesture puts the view back, restores scrolling and sets the controller zoom. The calls must
 * come in that order, since later steps use fields set by BeginGesture.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EldeVel.Controller.Actions.ActionState;
using EldeVel.Model;
using EldeVel.Model.Interface;
using EldeVel.Model.SingletonRepository;
using GesturesAnalyser;
using Win32Interop;
using EldeVel.Graphics;
using GestureInfoClasses = GesturesAnalyser.GestureInfoClasses;

namespace EldeVel.Controller.Actions.ActionMode.GesturePerformers
{
    class GlobalZoomGesturePerformer : IGesturePerformer
    {
        private float m_oldZoom;
        private float m_maxAllowedZoom;
        private float m_minAllowedZoom;

        private PageSnapshotHolder m_screenShotHolder;
        private Point m_scrollPosition;

        private IView      m_view;
        private Control    m_viewControl;
        private Control    m_viewControlParent;

        #region Implementation of IGesturePerformer

        public void BeginGesture(GestureActionState actionState)
        {
            var controller = ServiceManager.GetController();
            
            // The controller limits are percentages while view zoom is a factor, so 400 becomes
            // 4.0 and 10 becomes 0.1.
            m_maxAllowedZoom = controller.GetMaxZoom() * 1F / 100F;
            m_minAllowedZoom = controller.GetMinZoom() * 1F / 100F;

            m_view              = controller.ActiveView;
            m_oldZoom           = m_view.Zoom;
            m_viewControl       = m_view.GetControl();
            m_viewControlParent = m_viewControl.Parent;

            IEngine projectedEngine = m_view.Engine;

            m_screenShotHolder = new PageSnapshotHolder(m_oldZoom)
                                    {
                                        Image      = projectedEngine.ToImageEx(m_view.Page, m_viewControl.Width, m_viewControl.Height, Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height, false),
                                        Parent     = m_viewControl.Parent,
                                        SizeMode   = PictureBoxSizeMode.StretchImage
                                    };
            m_screenShotHolder.Width  = m_screenShotHolder.Image.Width;
            m_screenShotHolder.Height = m_screenShotHolder.Image.Height;

            //manual for scroll position
            var curScrollableControl = (Panel) m_viewControlParent;
            // WinForms reports AutoScrollPosition as negative offsets but expects positive ones
            // when it is set, so the absolute values are kept for EndGesture.
            m_scrollPosition = new Point(Math.Abs(curScrollableControl.AutoScrollPosition.X), Math.Abs(curScrollableControl.AutoScrollPosition.Y));
            
            controller.StopCurPageMedia();

            // Removing the view and adding the snapshot to the same parent makes the image stand
            // in for the page during the pinch.
            m_viewControlParent.Controls.Remove(m_viewControl);
            m_viewControlParent.Controls.Add(m_screenShotHolder);

            m_screenShotHolder.Visible = true;
        }

        public void EndGesture(GestureActionState actionState)
        {
            var controller = ServiceManager.GetController();
            
            // Drawing of the panel is locked while the view is swapped back and scrolled, and
            // unlocked with IntPtr.Zero at the end, so the intermediate states are not painted.
            User32.LockWindowUpdate(m_viewControlParent.Handle);

            var curScrollableControl = (Panel) m_viewControlParent;

            curScrollableControl.Controls.Remove(m_screenShotHolder);
            curScrollableControl.Controls.Add(m_viewControl);

            curScrollableControl.AutoScroll = true;
            curScrollableControl.AutoScrollPosition = new Point(m_scrollPosition.X, m_scrollPosition.Y);
            
            // For example, a start zoom of 1.0 and a cumulative scale of 1.5 give a snapshot zoom
            // of 1.5, which is sent as SetZoom(150). The int cast drops any fraction of a percent.
            controller.SetZoom((int)(m_screenShotHolder.Zoom * 100F));

            var snapshotImage = m_screenShotHolder.Image;
            m_screenShotHolder.Dispose();
            if (snapshotImage != null)
            {
                snapshotImage.Dispose();
            }

            controller.ResumeCurPageMedia();

            User32.LockWindowUpdate(IntPtr.Zero);
        }

        public void ProcessGesture(GestureActionState actionState)
        {
            var manipulationInfo = ((GestureInfoClasses.ManipulationGestureInfo)actionState.GestureInfo).ManipulationInfo;
            
            // The scale is cumulative from the start of the gesture, so it multiplies the zoom
            // saved in BeginGesture rather than the previous step's value.
            m_screenShotHolder.Zoom = VerifyZoomValue(m_oldZoom * manipulationInfo.CumulativeScale);
        }


        /// <summary>
        /// Clamps to the limits set in BeginGesture and returns the limit on equality too. With
        /// limits 0.1 and 4.0, a value of 5.2 becomes 4.0.
        /// </summary>
        private float VerifyZoomValue(float unverifiedZoom)
        {
            if (unverifiedZoom >= m_maxAllowedZoom)
            {
                return m_maxAllowedZoom;
            }

            if (unverifiedZoom <= m_minAllowedZoom)
            {
                return m_minAllowedZoom;
            }

            return unverifiedZoom;
        }

        #endregion
    }
}
