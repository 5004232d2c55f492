/*
 * Blue-pen command: it supplies the BluePen command type and BlueMarker label to the
 * colored-command base, and gives the person's blue pen profile as its tool settings.
 */
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Model.Profiler;
using EldeVel.Utility;

namespace EldeVel.Controller.CommonGuiCommands.commands.CommonCommands.SelectPensCommands
{
    public class PenBlueGuiCommand : AbstractGuiColoredCommand
    {
        public PenBlueGuiCommand(IPerson pPerson)
            : base(pPerson, GuiCommandType.BluePen, Locale.BlueMarker)
        {
        }

        protected override AbstractProfiler ToolProfile
        {
            get { return Person.Profile.BluePenProfile; }
        }
    }
}
