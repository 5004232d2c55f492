/*
 * Asks whether to save the whiteboard before exit and reports through a callback whether the exit
 * may go on. Execute first interrupts the actions of all persons and then shows a topmost
 * Yes/No/Cancel warning. On Yes it runs the save-whiteboard command and takes that command's
 * reported result, No allows the exit without saving, and Cancel stops it. The resulting bool goes
 * to an Action<bool> given as the argument, if there is one.
 */
using System;
using EldeVel.Model.Interface;
using EldeVel.Localization;
using EldeVel.Model;
using EldeVel.Utility.dialogs;
using System.Windows.Forms;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Utility;

namespace EldeVel.DrawingTool.GuiCommands
{
    /// <summary>
    /// Command for Save white board documents confirmation dialog
    /// </summary>
    internal sealed class WBExitConfirmationDialogGuiCommand : AbstractGuiCommand
    {
        /// <summary>
        /// Logical controller.
        /// </summary>
        private readonly IController m_Controller = null;
        
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pPerson">Person that is executing this command.</param>
        /// <param name="pController">Logic controller.</param>
        public WBExitConfirmationDialogGuiCommand(IPerson pPerson, IController pController)
            : base(pPerson, GuiCommandType.WBExitConfirmationDialogCommand, string.Empty)
        {
            m_Controller = pController;
        }


        /// <summary>
        /// Execute command.
        /// </summary>
        public override void Execute()
        {
            // Without an argument the dialog still runs and may save, but the answer goes nowhere.
            this.Execute(null);
        }

        /// <summary>
        /// Execute command.
        /// </summary>
        /// <param name="pArgument">Argument.</param>
        public override void Execute(object pArgument)
        {
            bool zSaveWBCompleted = ShowSaveWhiteBoardConfirmation();
            // Any argument that is not an Action<bool> is ignored without error.
            Action<bool> zCallbackAction = pArgument as Action<bool>;
            if (zCallbackAction != null)
            {
                zCallbackAction(zSaveWBCompleted);
            }
        }

        /// <summary>
        /// Show Save White Board Confirmation
        /// </summary>
        /// <returns>true - continue save DT  document, false - cancel save DT document</returns>
        private bool ShowSaveWhiteBoardConfirmation()
        {
            //cancel user actions on windows that are opened now
            IGuiCommandManager zGuiManager = Person.GuiCommandManager;

            // Pending actions on open windows are stopped before the dialog appears, so nothing is
            // mid-edit while the save runs.
            EldeVel.Model.SingletonRepository.ServiceManager.GetPersonManager().InterruptAllActionsOfAllPersons(true);

            MsgBoxDialog zDialog = EldeVel.Utility.MessageBox.GetYesNoCancelWarningMsgTopMost(Locale.WhiteBackgroundExitConfirmMsg);
            DialogResult zResult = EldeVel.Model.SingletonRepository.ServiceManager.GetDialogManager().ShowMesageBox(zDialog);
            switch (zResult)
            {
            case DialogResult.Yes:
                {
                    bool isDataSaved = false;
                    //saving white board 
                    IGuiCommand zCommand = zGuiManager.GetCommand(GuiCommandType.PageSet);
                    // The save command reports its outcome through this callback. The flag is read
                    // right after Execute returns, so only an outcome reported during that call
                    // counts, and otherwise false is returned as if the user had cancelled.
                    Action<bool> zCallbackAction = delegate(bool opresult) { isDataSaved = opresult; };
                    zCommand.Execute(zCallbackAction);
                    return isDataSaved;
                }
            case DialogResult.No:
                {
                  return true;
                }
            case DialogResult.Cancel:
            // Closing the box, or any result other than Yes or No, is treated like Cancel.
            default:
                {
                    return false;
                }
            }
        }
    }
}
