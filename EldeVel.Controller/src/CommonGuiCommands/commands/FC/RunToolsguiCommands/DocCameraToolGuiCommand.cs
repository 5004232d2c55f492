/*
 * Launches a document camera program taken from configuration or from a candidate list. The
 * constructor sets the list file and tool name before UpdateEnabledState, because the base reads
 * both when it falls back to the list. UpdatePreferences copies the configured path into
 * ExeFilePath, InitDefaultAppPaths supplies the built-in candidates, and Execute starts the
 * resolved program. Extra window and process arguments are passed only when that program is the
 * first built-in candidate.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Remoting;
using System.Windows.Forms;
using EldeVel.Configuration;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Model;
using EldeVel.Model.Interface;
using EldeVel.Model.SingletonRepository;
using EldeVel.Localization;
using EldeVel.Utility;
using GuiCommandType=EldeVel.Utility.GuiCommandType;

namespace EldeVel.Controller.CommonGuiCommands.commands.FC.RunToolsguiCommands
{
  /// <summary>
  /// Gui command for Document Camera application
  /// </summary>
  internal sealed class DocCameraToolGuiCommand : LaunchToolGuiCommandBase
  {
    /// <summary>
    /// Default constructor
    /// </summary>
    /// <param name="pPerson"></param>
    public DocCameraToolGuiCommand(IPerson pPerson)
      : base(pPerson, GuiCommandType.DocCamera, Locale.DocCamera)
    {
      // Must be set before UpdateEnabledState below, which loads this file when the configured
      // path is missing.
      AppPathListFile = "DocCamera.list";
      ToolName = "Document Camera";

      // Resolves ExeFilePath and Enabled during construction, so Enabled is already set before the
      // first Execute.
      UpdateEnabledState();
    }

    /// <summary>
    /// Updates exe-file path from configuration properties
    /// </summary>
    protected override void UpdatePreferences()
    {
      // Assigns only when the value differs. A null or empty configured path is then treated as
      // missing by UpdateEnabledState.
      string docCameraPath = CommonConfiguration.TTConfigManager.Instance().GetProperties().DocCameraPath;
      if (docCameraPath != ExeFilePath)
        ExeFilePath = docCameraPath;
    }

    /// <summary>
    /// Initializes the list of exe-file name candidates
    /// </summary>
    /// <returns></returns>
    protected override List<string> InitDefaultAppPaths()
    {
      // Order matters: UpdateEnabledState takes the first candidate that exists on disk, and the
      // first entry here is the template that LoadAppPathsList forces to the front of a saved
      // list. Entries keep the %ProgramFiles% template for PrepareAppPathList to expand.
      return new List<string>
                         {
                             String.Format("%ProgramFiles%\\{0}", "Lorvolin\\DocumentCamera\\DocCamMain.exe"),
                             String.Format("%ProgramFiles%\\{0}", "ELMO\\Utility Software (VHO)\\ImageMate.exe"),
                             String.Format("%ProgramFiles%\\{0}", "ELMO\\Utility Software (VHP)\\ImageMate.exe"),
                             String.Format("%ProgramFiles%\\{0}", "ELMO\\Image Mate\\ImageMate.exe"),
                             String.Format("%ProgramFiles%\\{0}", "queue\\queue.exe"),
                             String.Format("%ProgramFiles%\\{0}", "AVerVision3\\VisionAP\\visionap.exe"),
                         };
    }   

    /// <summary>
    /// Runs a Document Camera application
    /// </summary>
    public override void Execute()
    {
      string defaultExePath = "%ProgramFiles%\\Lorvolin\\DocumentCamera\\DocCamMain.exe";
      // Expands the same templates as PrepareAppPathList, giving the fully expanded first
      // candidate for comparison with the resolved ExeFilePath.
      string defExePath = defaultExePath
        .Replace("%ProgramFiles%", Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles))
        .Replace("%CommonProgramFiles%", Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles))
        .Replace("%Desktop%", Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory))
        .Replace("%MyDocuments%", Environment.GetFolderPath(Environment.SpecialFolder.Personal));

      // Resolves the path again on every run, so configuration changes or newly installed programs
      // are picked up; with no executable found it returns quietly.
      UpdateEnabledState();
      if (!Enabled)
        return;

      try
      {
        // Exact, case-sensitive comparison: the extra arguments are passed only when the resolved
        // path equals the expanded first candidate.
        if (defExePath == ExeFilePath)
        {
          IntPtr hwnd;
          // In FingerPaint mode the handle comes from the hidden app window; otherwise it comes
          // from the main form.
          if (GlobalSettings.AppType == GlobalSettings.ApplicationType.FingerPaint)
            hwnd = ServiceManager.GetWindowsRegister().GetHiddenAppWindow().Handle;
          else
            hwnd = GlobalSettings.MainFormHandle;

          // Both values are formatted as uppercase hex. For example, handle 0x1A2B and process id
          // 4660 give /H:1A2B /I:1234.
          string startParams = string.Format("/H:{0:X} /I:{1:X}", hwnd.ToInt32(),
                                             Process.GetCurrentProcess().Id);

          // UseShellExecute false starts the file directly as an executable rather than through
          // shell associations.
          var p = new Process
                                {
                                  StartInfo =
                                    {
                                      FileName = ExeFilePath,
                                      UseShellExecute = false,
                                      Arguments = startParams
                                    }
                                };
          using (p)
            p.Start();
        }
        else
        {
          var p = new Process
                                {
                                  StartInfo =
                                    {
                                      FileName = ExeFilePath,
                                      UseShellExecute = false
                                    }
                                };
          using (p)
            p.Start();
        }
      }
      catch (Exception ex)
      {
        // Any start failure is handed to the exception service with the tool name instead of being
        // rethrown.
        string errMsg = String.Format("Cannot start {0} application", ToolName);
        ExceptionService.Instance.HandleException(errMsg, ex);
      }
    }
  }
}
