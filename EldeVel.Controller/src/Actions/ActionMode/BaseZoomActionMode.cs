/*
 * Draws a dashed blue frame between the press point and the current pointer point while the
 * pointer is dragged. InnerBeginAction creates the frame square, styles it, sizes it and adds it
 * to the page's temporary objects; ProcessAction resizes and redraws it on each move while zooming
 * is allowed; InnerEndAction and InnerHandleAlternativeClick take it off the page before the base
 * logic runs.
 */
using System;
using System.Drawing;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Autoshapes;
using EldeVel.Model.Interface;
using EldeVel.Model.Property;
using EldeVel.Utility;
using EldeVel.Utility.Logger;
using SingletonRepository = EldeVel.Model.SingletonRepository;

namespace EldeVel.Controller.Actions.ActionMode
{
    abstract class BaseZoomActionMode : BaseActionMode
    {
        /// <summary>
        /// One frame per mode instance, recreated by CreateObject at each begin.
        /// </summary>
        readonly Square selectionFrameObj = new Square();

        protected BaseZoomActionMode(IPerson pPerson, IAction action, IPointerActionState pPointerActionState)
            : base(pPerson, action, pPointerActionState)
        {

        }

        public override void InnerBeginAction()
        {
            IController controller = SingletonRepository.ServiceManager.GetController();
            IView activeView = controller.ActiveView;

            selectionFrameObj.CreateObject();

            var properties = new AbstractPropertySet();
            properties.Add(PropertyTypes.LineWeight, new LineWeightPropertyValue(0));
            properties.Add(PropertyTypes.LineStyle, new LineStylePropertyValue(LineStylePropertyValues.Dash));
            properties.Add(PropertyTypes.Color, new ColorPropertyValue(Color.FromArgb(0, 0, 255)));
            selectionFrameObj.Properties = properties;

            SetSelectionFrameProperties();

            activeView.Page.AddTemporaryObjects(new ObjectWithProperties[] { selectionFrameObj });

            base.InnerBeginAction();
        }

        void SetSelectionFrameProperties()
        {
            // Example: begin (50,80) and current (10,20) give x1=10, y1=20, x2=50, y2=80, so width
            // 40, height 60 and centre (30,50).
            float x1 = Math.Min(m_PointerActionState.BeginPoint.X, m_PointerActionState.CurrentPoint.X);
            float y1 = Math.Min(m_PointerActionState.BeginPoint.Y, m_PointerActionState.CurrentPoint.Y);

            float x2 = Math.Max(m_PointerActionState.BeginPoint.X, m_PointerActionState.CurrentPoint.X);
            float y2 = Math.Max(m_PointerActionState.BeginPoint.Y, m_PointerActionState.CurrentPoint.Y);

            // if x1 == x2 or y1 == y2 then we will get a situation where the selection line doesn't appear since
            // selectionFrameObj.Scale == 0 for one axis
            if (x1 == x2)
                x2++;
            if (y1 == y2)
                y2++;

            float width = x2 - x1;
            float height = y2 - y1;

            float centerX = x1 + width / 2;
            float centerY = y1 + height / 2;

            // Scale divides the wanted size by the frame's Point2 coordinates, and the position is
            // the centre worked out above.
            selectionFrameObj.Scale = new PointF(width / selectionFrameObj.Frame.Point2.X, height / selectionFrameObj.Frame.Point2.Y);
            selectionFrameObj.Position = new PointF(centerX, centerY);
        }

        public override void ProcessAction()
        {
            base.ProcessAction();

            EldeVelLogManager.Logger.LogInfo("(m_Person.Mode != PresenterMode.Creating && m_Person.Mode != PresenterMode.CreateOne)");
            // CanZoom is false with no left press or with the alternate button down, and then the
            // frame is neither resized nor redrawn.
            if (m_PointerActionState.CanZoom)
            {
                IController controller = SingletonRepository.ServiceManager.GetController();
                IView activeView = controller.ActiveView;

                SetSelectionFrameProperties();
                activeView.Engine.DrawSelectionRectangle(activeView, m_PointerActionState.BeginPoint, m_PointerActionState.CurrentPoint, true, activeView.Page);

                SetMouseCursor(controller.CreationMouseCursor);
            }
        }

        public override void InnerHandleAlternativeClick()
        {
            // The frame leaves the page before the base handling runs.
            removeSelection();
            base.InnerHandleAlternativeClick();
        }

        private void removeSelection()
        {
            IController controller = SingletonRepository.ServiceManager.GetController();
            IView activeView = controller.ActiveView;

            activeView.Page.RemoveTemporaryObjects(new ObjectWithProperties[] { selectionFrameObj });
            activeView.UpdateView();
        }

        public override void InnerEndAction()
        {
            // The frame leaves the page before the base looks up the figure at the final point.
            removeSelection();
            base.InnerEndAction();
        }
    }
}
