/*
 * Switches the main control from dual-page to single-page display. Through the shared command
 * manager it unchecks the dual-page command, checks this one, turns dual mode off on the main
 * control and disables the vertical-display command. When the command is already checked, Execute
 * does nothing, so repeated clicks never repeat the switch.
 */
using System.Windows.Forms;

using EldeVel.models.Journal;
using EldeVel.components;
using EldeVel.Utility;
using EldeVel.Localization;

using EldeVel.GuiCommands.Base;
using EldeVel.GuiCommands.Execption;
using CommonGuiCommands.@base;
using CommonGuiCommands;
using EldeVel.Model.Drawn;
using EldeVel.Model;
using EldeVel.Model.Factory;
using EldeVel.Model.Set;
using EldeVel.GuiCommands.EldeVelCommandManager;
using EldeVel.models.Factory;
using EldeVel.models.Command;
using EldeVel.Model.Call;
using EldeVel.Graphics;
using EldeVel.Model.Profiler;
using EldeVel.Graphics.Page;

using EldeVel.Graphics.Page.CurPage;
using EldeVel.Graphics.Page.NextPage;
using EldeVel.Graphics.Set;
using EldeVel.models.Media;
using EldeVel.Configuration;
using EldeVel.DocumentLoadSave;
using EldeVel.Model.Profiler.Longtask;
using EldeVel.Model.Call.QueryCalls;

using EldeVel.Graphics.Page.Layers;
using EldeVel.Controller.Command;
using EldeVel.Controller;

using EldeVel.Model.Drawn.Media;
using EldeVel.Model.Media;

namespace EldeVel.GuiCommands.DualSinglePageModesCommands
{
    sealed class SinglePageModeGuiCommand : AbstractGuiCheckableCommand
    {
        private readonly MainForm mainform;
        public SinglePageModeGuiCommand(MainForm form) :
            base(GuiCommandManager.CommandNames.SinglePageMode,Locale.SinglePageDisplay)
        {
            this.mainform = form;
        }

        public override void Execute()
        {
            // Only the change from unchecked to checked does any work.
            if (!Checked)
            {
                // Clears the dual-page command first so the two mode commands never both show as
                // checked.
                EBGuiCommandManager.EBGuiCommandManager.Instance.CheckCommand(GuiCommandManager.CommandNames.DualPageMode, false);
                Checked = true;
                mainform.GetMainControl().IsDualMode = false;
                // Vertical display is turned off here; turning it back on is left to other code.
                EBGuiCommandManager.EBGuiCommandManager.Instance.EnableCommand(GuiCommandManager.CommandNames.VerticalDisplay, false);
            }
        }
    }
}
