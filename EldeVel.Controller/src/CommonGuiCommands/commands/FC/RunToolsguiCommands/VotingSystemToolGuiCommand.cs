/*
 * A launch command for the voting system, built like the teleconferencing one: the path comes from
 * the shared configuration, and no fallback path is known, so without a configured program the
 * command stays disabled.
 */
using System.Collections.Generic;
using CommonConfiguration;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.Controller.CommonGuiCommands.commands.FC.RunToolsguiCommands
{
	internal sealed class VotingSystemToolGuiCommand : LaunchToolGuiCommandBase
	{
		public VotingSystemToolGuiCommand(IPerson pPerson)
			: base(pPerson, GuiCommandType.VotingSystem, Locale.TTVotingSystem)
		{
			AppPathListFile = "VotingSystem.list";
			ToolName = "Voting System";
			UpdateEnabledState();
		}

		protected override void UpdatePreferences()
		{
			string path = TTConfigManager.Instance().GetProperties().VotingSystemPath;

			if (path != ExeFilePath)
				ExeFilePath = path;
		}

		protected override List<string> InitDefaultAppPaths()
		{
			return new List<string>();
		}
	}
}
