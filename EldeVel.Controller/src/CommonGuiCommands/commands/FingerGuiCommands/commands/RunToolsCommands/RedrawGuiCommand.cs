/*
 * Redraws the active view of the controller. The drawing tool's own redraw restores its layered
 * window, which lives above this assembly; this one repaints what the controller shows.
 */
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Model.SingletonRepository;
using EldeVel.Utility;

namespace EldeVel.Controller.CommonGuiCommands.commands.FingerGuiCommands.commands.RunToolsCommands
{
    public sealed class RedrawGuiCommand : AbstractGuiCommand
    {
        public RedrawGuiCommand(IPerson pPerson)
            : base(pPerson, GuiCommandType.Redraw, Locale.DTRedraw)
        { }

        public override void Execute()
        {
            ServiceManager.GetController().ActiveView.UpdateView();
        }
    }
}
