/*
 * Registers the zoom-in tool under its command type and localized caption, adding nothing to
 * AbstractGuiToolCommand.
 */
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.GuiCommands.ZoomCommands
{
    internal sealed class ZoomInGuiCommand : AbstractGuiToolCommand
    {
        public ZoomInGuiCommand(IPerson pPerson)
            : base(pPerson, GuiCommandType.ZoomIn, Locale.ZoomIn)
        {
        }
    }
}
