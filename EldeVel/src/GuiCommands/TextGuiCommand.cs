using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Model.Profiler;
using EldeVel.Utility;

namespace EldeVel.GuiCommands
{
    /// <summary>The text tool: writes text with the variant of the person's text profile that is selected.</summary>
    public sealed class TextGuiCommand : AbstractGuiMultivariantToolCommand
    {
        public TextGuiCommand(IPerson pPerson)
            : base(pPerson, GuiCommandType.Text, Locale.TextTool)
        {
        }

        protected override AbstractProfiler ToolProfile
        {
            get { return Person.Profile.TextProfile; }
        }
    }
}
