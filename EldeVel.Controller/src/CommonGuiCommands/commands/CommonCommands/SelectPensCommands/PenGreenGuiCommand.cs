/*
 * A command that selects the green pen, labelled with Locale.GreenMarker. Its ToolProfile reads
 * Person.Profile.GreenPenProfile on each access, so a replaced profile is picked up.
 */
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.Controller.CommonGuiCommands.commands.CommonCommands.SelectPensCommands
{
	public class PenGreenGuiCommand : AbstractGuiColoredCommand
	{
		public PenGreenGuiCommand(IPerson pPerson)
			: base(pPerson, GuiCommandType.PenGreen, Locale.GreenMarker) { }

		protected override Model.Profiler.AbstractProfiler ToolProfile
		{
			get
			{
				return Person.Profile.GreenPenProfile;
			}
		}
	}
}
