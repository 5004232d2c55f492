/*
 * Records one text edit on a page as a command holding the text's size, position, scale and RTF
 * both before and after the edit, along with a flag for whether the new text is empty. Running the
 * command notifies the controller and then pushes the command as an undo point on the page's
 * stack.
 */
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;
using EldeVel.Model.Interface;
using EldeVel.Utility;
using System.Drawing;

namespace EldeVel.Model.Commands
{
    public sealed class EditTextCommand : BasePageCommand
    {
        private readonly AbstractTextualObject m_AText;
        private readonly IController m_Controller;
        private readonly bool m_NewEmpty;
        private readonly PointF m_NewPosition;
        private readonly string m_NewRtf;
        private readonly PointF m_NewScale;
        private readonly AbstractRectangle m_NewSize;
        private readonly PointF m_OldPosition;
        private readonly string m_OldRtf;
        private readonly PointF m_OldScale;
        private readonly AbstractRectangle m_OldSize;
        private readonly Text m_Text;

        public EditTextCommand(
          IController pController,
          Page pPage,
          Text pText,
          AbstractRectangle pOldSize,
          PointF pOldPosition,
          PointF pOldScale,
          string pOldRft,
          string pNewRtf,
          AbstractRectangle pNewSize,
          PointF pNewPosition,
          PointF pNewScale,
          bool pNewEmpty)
          : base(CommandName.EditText, pPage)
        {
            this.m_Controller = pController;
            this.m_Text = pText;
            this.m_OldSize = pOldSize;
            this.m_OldPosition = pOldPosition;
            this.m_OldScale = pOldScale;
            this.m_OldRtf = pOldRft;
            this.m_NewSize = pNewSize;
            this.m_NewPosition = pNewPosition;
            this.m_NewScale = pNewScale;
            this.m_NewRtf = pNewRtf;
            this.m_NewEmpty = pNewEmpty;
            // The textual object is read once here, so the command keeps the one attached to pText
            // at construction even if the text is later given another.
            this.m_AText = pText.AbstractTextualObject;
        }

        public override bool CanExecute(PointF pPoint1, PointF pPoint2)
        {
            // The base check runs first, and the command is refused when either the page given at
            // construction or the edited text is null.
            return base.CanExecute(pPoint1, pPoint2) && this.m_CurPage != null && this.m_Text != null;
        }

        public override void Execute(PointF pPoint1, PointF pPoint2)
        {
            // Listeners hear of the change before the command itself is pushed as an undo point on
            // the current page.
            this.m_Controller.FireModelChanged(this);
            this.m_CurPage.UndoRedoStack.CreateUndoPoint((ICommand) this, true);
        }
    }
}
