/*
 * Finishes a fader pen stroke: the created object gets the final points, is marked as created, and
 * is added as a temporary object to the active view's page, while the command reports that it does
 * not affect the model.
 */
using System.Drawing;
using EldeVel.Model.Interface;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;

namespace EldeVel.Model.Commands
{
    internal sealed class CreateFaderPenCommand : CreatePenCommand
    {
        private readonly IController m_controller = null;

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public CreateFaderPenCommand(
            IController controller,
            Page pParent,
            EldeVel.Model.Factory.CreationFactory pFactory)
             : base(pParent, pFactory)
        {
            m_controller = controller;
        }

        #endregion

        public override bool AffectsModel { get { return false; } }

        #region Protected Methods

        /// <summary>
        /// Adds the object to page.
        /// </summary>
        /// <param name="pPoint1"></param>
        /// <param name="pPoint2"></param>
        protected override void AddObjectToPage(PointF pPoint1, PointF pPoint2)
        {
            // CreatedObject is cast to both BaseMarker and FaderPen, so a created object of any
            // other type throws InvalidCastException.
            ChangeMarker((BaseMarker)CreatedObject, this.FinalPoints);
            ((FaderPen)CreatedObject).MarkCreated();

            // AddTemporaryObjects takes an array, so the single object is wrapped in a one-element
            // array.
            ObjectWithProperties[] l_ObjsToAdd = new ObjectWithProperties[1];
            l_ObjsToAdd[0] = CreatedObject;
            m_controller.ActiveView.Page.AddTemporaryObjects(l_ObjsToAdd);
        }
        #endregion
    }
}
