/*
 * Radio-style Format menu command that switches the lock mode of the selected objects to
 * LockInPlace through the controller.
 */
using EldeVel.GuiCommands.EldeVelCommandManager;
using CommonGuiCommands.@base;
using System.Windows.Forms;
using CommonGuiCommands;
using EldeVel.Model.Commands;
using EldeVel.Model.Interface;
using EldeVel.Utility;
using EldeVel.Localization;
using CommandNames = CommonGuiCommands.GuiCommandManager.CommandNames;

namespace EldeVel.GuiCommands.FormatCommands
{
    /***************************************************************************************
     *  Gui Commands for the Veltetor Format menu item: FormatLockInPlaceGuiCommand
     ***************************************************************************************/
    internal sealed class FormatFixLockInPlaceGuiCommand : AbstractGuiRadioCommand
    {
        private readonly IController m_Controller;

        public FormatFixLockInPlaceGuiCommand(IController pController) :
            base(CommandNames.LockInPlace, Locale.LockInPlace)
        {
            m_Controller = pController;
        }

        public override void Execute()
        {
            if (m_Controller != null)
            {
                // Nothing is modified without a selection; the last argument is true here, where
                // the shade commands pass false.
                if(this.m_Controller.Selection.Count != 0)
                    this.m_Controller.ModifySelection(CommandType.LockMode, LockMode.LockInPlace, 0, 0, 0, 0, true);
            }

            // Sits outside the null check, so the item becomes checked even with no controller or
            // an empty selection.
            this.Checked = true;
        }
    }
}
