/*
 * Carries one launcher button's enabled flag, tooltip, icon path and target path.
 */
namespace EldeVel.Controller.CommonGuiCommands.commands.FC.RunToolsguiCommands {
    internal class ApplicationLauncherToolState {
        public bool Enable { get; set; }
        public string ToolTip { get; set; }
        public string Icon { get; set; }
        public string Open { get; set; }

        public ApplicationLauncherToolState () {
        }
    }
}
