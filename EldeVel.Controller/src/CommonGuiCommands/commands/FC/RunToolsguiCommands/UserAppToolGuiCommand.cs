/*
 * Generic launcher command with no default paths and no preferences of its own. Callers point it
 * at one user application at a time through UpdateAppState, and passing null resets the path and
 * name to empty strings.
 */
using System.Collections.Generic;
using EldeVel.Model.Interface;
using EldeVel.Model.Profiler;
using EldeVel.Utility;

namespace EldeVel.Controller.CommonGuiCommands.commands.FC.RunToolsguiCommands
{
    internal class UserAppToolGuiCommand : LaunchToolGuiCommandBase
    {
        public UserAppToolGuiCommand(IPerson pPerson)
            : base(pPerson, GuiCommandType.UserAppLauncher, string.Empty)
        {
            // Computed while the path is still unset.
            UpdateEnabledState();
        }

        protected override void UpdatePreferences()
        {
        }

        protected override List<string> InitDefaultAppPaths()
        {
            var defaultPaths = new List<string>();
            return defaultPaths;
        }

        public void UpdateAppState(ApplicationLauncherToolState state)
        {
            if (state != null)
            {
                ExeFilePath = state.Open;
                ToolName = state.ToolTip;
            }
            else
            {
                ExeFilePath = string.Empty;
                ToolName = string.Empty;
            }
        }
    }
}
