/*
 * Switches the person's finger palette between full and compact size. IsBigState holds the size
 * the palette has now; the tool palettes form sets it from the saved setting when the palette is
 * made.
 */
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Model.SingletonRepository;
using GuiCommandType = EldeVel.Utility.GuiCommandType;

namespace EldeVel.Controller.ToolPalette.GuiCommands
{
    public sealed class ChangeSizeToolPaletteGuiCommand : AbstractGuiCommand
    {
        public ChangeSizeToolPaletteGuiCommand(IPerson pPerson)
            : base(pPerson, GuiCommandType.System_ChangeSizeToolPalette, Locale.TPChangeSizeNormal)
        { }

        public bool IsBigState { get; set; }

        public override void Execute()
        {
            // A full palette becomes compact and a compact one full.
            ((ToolPalettesForm)ServiceManager.GetToolPalettesForm()).ChangeFingerToolPaletteSize(Person, IsBigState);
            IsBigState = !IsBigState;
        }
    }
}
