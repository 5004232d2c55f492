/*
 * Moves the running presentation back one page and keeps its own Enabled state in step with the
 * controller's current page index. The constructor subscribes to PageIndexChanged and sets the
 * initial state at once. Execute steps the presentation back and then reactivates the form that
 * hosts the active view.
 */
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.DrawingTool.GuiCommands.DTGuiCommands;
using EldeVel.Localization;
using EldeVel.Model;
using EldeVel.Model.Dialogs;
using EldeVel.Model.Interface;
using EldeVel.Model.Interface.Parameters;
using EldeVel.Utility;

namespace EldeVel.DrawingTool.GuiCommands
{
    /// <summary>
    /// Goto previous page command.
    /// </summary>
    internal sealed class GoToPreviousPageGuiCommand : AbstractGuiCommand
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pPerson">Person that is executing this command.</param>
        public GoToPreviousPageGuiCommand(IPerson pPerson)
            : base(pPerson, GuiCommandType.PageShowPrevious, Locale.PreviousPage)
        {
            IController zController = EldeVel.Model.SingletonRepository.ServiceManager.GetController();
            zController.PageIndexChanged += Controller_PageIndexChanged;
            ActualizeEnabled(zController.GetCurrentPageIndex());
        }        
               
        /// <summary>
        /// Execute command logic.
        /// </summary>
        public override void Execute()
        {
            PowerPoint.PowerPointInterop.Instance.GoToPrevPage();
            // The form hosting the active view is reactivated after the page change so focus
            // returns to the drawing tool. A view outside any form gives null, and this step is
            // then skipped.
            System.Windows.Forms.Form zForm = EldeVel.Model.SingletonRepository.ServiceManager.GetController().ActiveView.GetControl().FindForm();
            if (zForm != null)
            {
                zForm.Activate();
            }
        }

        /// <summary>
        /// Set enabled state.
        /// </summary>
        /// <param name="pCurrentPageIndex">Current page index.</param>
        private void ActualizeEnabled(int pCurrentPageIndex)
        {
            // Indexes 0 to 9 are whiteboard pages and 10 is the transparent page, so only an index
            // above 10 enables the command. For example, index 10 gives false and index 11 gives
            // true.
            this.Enabled = (10 < pCurrentPageIndex);
        }

        /// <summary>
        /// Page index changed event handler.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event parameters.</param>
        private void Controller_PageIndexChanged(object sender, PageIndexChangedEventArgs e)
        {
            ActualizeEnabled(e.CurrentIndex);
        }
    }
}
