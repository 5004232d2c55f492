/*
 * A command that selects the black pen, labelled with Locale.BlackMarker. Its ToolProfile reads
 * Person.Profile.BlackPenProfile on each access, so a replaced profile is picked up.
 */
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.Controller.CommonGuiCommands.commands.CommonCommands.SelectPensCommands
{
	public class PenBlackGuiCommand : AbstractGuiColoredCommand
	{
		public PenBlackGuiCommand(IPerson pPerson)
			: base(pPerson, GuiCommandType.PenBlack, Locale.BlackMarker) { }

		protected override Model.Profiler.AbstractProfiler ToolProfile
		{
			get
			{
				return Person.Profile.BlackPenProfile;
			}
		}
	}
}
