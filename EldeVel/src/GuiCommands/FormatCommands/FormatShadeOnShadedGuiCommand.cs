/*
 * Checkable Format Shade command that sets the selected objects' shade type to On_Shaded through
 * the controller.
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
     * Gui Commands for the Shade on Shaded(format shade menu item)
     ***************************************************************************************/
    internal sealed class FormatShadeOnShadedGuiCommand : AbstractGuiCheckableCommand
    {
        private readonly IController m_Controller;

        public FormatShadeOnShadedGuiCommand(IController pController) :
            base(CommandNames.shadeonS, Locale.OnS)
        {
            // Stored as given; with a null controller Execute does nothing at all, not even
            // checking the item.
            m_Controller = pController;
        }

        public override void Execute()
        {
            if ((m_Controller != null))
            {
                // An empty selection skips the modification, but the item is still checked.
                if(this.m_Controller.Selection.Count != 0) 
                    this.m_Controller.ModifySelection(CommandType.ShadeType, (ShadeType.On_Shaded), 0, 0, 0, 0, false);

                Checked = true;
            }
        }

    }
}
