/*
 * The finger palette's selection command. Checking it gives the person the selection tool
 * (ToolSelect), which the person profile turns into its selecting mode.
 */
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.Controller.CommonGuiCommands.commands.CommonCommands
{
    public sealed class SelectionGuiCommand : AbstractGuiToolCommand
    {
        public SelectionGuiCommand(IPerson pPerson)
            : base(pPerson, GuiCommandType.Selection, Locale.Select)
        { }

        protected override ITool CreateNewTool()
        {
            return new Tool(GuiCommandType.ToolSelect);
        }
    }
}
