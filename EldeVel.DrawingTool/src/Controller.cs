/*
 * Drawing tool controller that leaves the work to the base controller. It turns off link execution
 * by double click and allows automatic grouping only in whiteboard mode.
 */
using EldeVel.Controller;
using EldeVel.Model.Interface;

namespace EldeVel.DrawingTool
{
    sealed class Controller : BaseController
    {
        public Controller(params IView[] pViews)
            : base(pViews)
        {
        }

        public override bool IsManipulationsAllowed { get; set; }

        public override bool CanExecuteLinkByDoubleClick
        {
            get { return false; }
        }


        protected override bool CanDoAutoGroup(uint penId)
        {
            // Casts ActiveView to DrawingToolView; the base check runs only when that view is in
            // whiteboard mode.
            return ((DrawingToolView)ActiveView).IsWBMode && base.CanDoAutoGroup(penId);
        }
    }
}
