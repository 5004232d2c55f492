/*
 * Specializes the inherited creation mode only by its single-object test, handing every
 * constructor argument straight to the base class.
 */
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.Controller.Actions.ActionMode
{
    internal sealed class CreatingActionMode : BaseCreatingActionMode
    {
        public CreatingActionMode(IPerson pPerson, IAction action, IPointerActionState pPointerActionState)
            : base(pPerson, action, pPointerActionState)
        {
        }

        protected override bool ShouldCreateOneObject()
        {
            // Reads the base class's current command at call time, so the answer follows command
            // switches; any other command name returns false.
            return (m_CurCommand.CommandName == CommandName.DrawLine
                || m_CurCommand.CommandName == CommandName.DrawEllipse);
        }        
    }
}
