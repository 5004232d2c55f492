/*
 * Starts Spotlight.exe from the application's base directory with no arguments. If the start
 * throws, the exception is logged and the user sees a localized error message.
 */
using System;
using System.Diagnostics;
using CommonGuiCommands.@base;
using EldeVel.Localization;
using EldeVel.Utility;
using CommonGuiCommands.GuiCommandManager;
namespace CommonGuiCommands.commands.RunToolsCommands
{
    public class SpotlightToolGuiCommand : AbstractGuiCommand
    {
        public SpotlightToolGuiCommand() : base(GuiCommandManager.CommandNames.SpotLightTool, Locale.SpotLightTool)
        {
        }

		public override void Execute()
		{
			var p = new Process();

			p.StartInfo.FileName = AppDomain.CurrentDomain.BaseDirectory + "Spotlight.exe";

			try { p.Start(); }
				catch (Exception ex)
				{
					ExceptionHandler.Instance.HandleException("Unable to start Spotlight.", ex);
                    MessageBox.ShowOKError(Locale.SpotlightErrorMessage);					
				}
		}
    }
}
