using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Model.Interface;
using EldeVel.Localization;
using EldeVel.Utility;

namespace EldeVel.GuiCommands.ZoomCommands
{
    /// <summary>
    /// A GUI Command implmentation. This command will activate Zoom Out on the page editor.
    /// </summary>
    internal sealed class ZoomOutGuiCommand : AbstractGuiToolCommand
    {
        /// <summary>
        /// Only the command type and label are passed; any zoom-out behaviour comes from the tool
        /// command base class.
        /// </summary>
        public ZoomOutGuiCommand(IPerson pPerson) : base(pPerson, GuiCommandType.ZoomOut, Locale.ZoomOut)
        {
        }
    }
}
