/*
 * A launch command for the teleconferencing tool. The constructor sets the list file name and the
 * tool name before it calls UpdateEnabledState, so the base class sees them. UpdatePreferences
 * takes the path from the shared configuration, and InitDefaultAppPaths supplies one fallback path
 * under the %ProgramFiles% environment variable.
 */
using System.Collections.Generic;
using CommonConfiguration;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.Controller.CommonGuiCommands.commands.FC.RunToolsguiCommands
{
	internal sealed class TeleconferencingSystemToolGuiCommand : LaunchToolGuiCommandBase
	{
		public TeleconferencingSystemToolGuiCommand(IPerson pPerson)
			: base(pPerson, GuiCommandType.TeleconferencingSystem, Locale.TTConferenceSystem)
		{
			AppPathListFile = "TeleconferencingSystem.list";
			ToolName = "Teleconferencing System";
			UpdateEnabledState();
		}

		protected override void UpdatePreferences()
		{
			string cpm = TTConfigManager.Instance().GetProperties().TeleconferencingSystemPath;

			// ExeFilePath is written only when the configured value differs from the current one.
			if (cpm != ExeFilePath)
				ExeFilePath = cpm;
		}

		protected override List<string> InitDefaultAppPaths()
		{
			return new List<string> { string.Format("%ProgramFiles%\\{0}", @"Panasonic\Conferencing Phone Manager\CPM.exe") };
		}
	}
}
