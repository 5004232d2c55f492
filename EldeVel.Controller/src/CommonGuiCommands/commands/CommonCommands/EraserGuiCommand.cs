/*
 * Eraser tool command that takes its settings from the person's eraser profile, and a command that
 * hides that person's tool palette.
 */
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;
using EldeVel.Model.Profiler;

namespace EldeVel.Controller.CommonGuiCommands.commands.CommonCommands
{
    public sealed class EraserGuiCommand : AbstractGuiMultivariantToolCommand
    {
        public EraserGuiCommand(IPerson pPerson)
            : base(pPerson, GuiCommandType.TP_Eraser, Locale.Eraser)
        {
        }

        /// <summary>
        /// The base multivariant tool command reads this profile. Returning EraserProfile ties the
        /// eraser's settings to the person's profile.
        /// </summary>
        protected override AbstractProfiler ToolProfile
        {
            get { return Person.Profile.EraserProfile; }
        }
    }

    public class CloseToolPaletteGuiCommand : AbstractGuiCommand
    {
        public CloseToolPaletteGuiCommand(IPerson pPerson) : base(pPerson, GuiCommandType.TP_Close, Locale.TPClose) { }

        public override void Execute()
        {
            // Hiding is delegated to the person, so this command keeps no palette reference of its
            // own.
            Person.HidePalette();
        }
    }
}
