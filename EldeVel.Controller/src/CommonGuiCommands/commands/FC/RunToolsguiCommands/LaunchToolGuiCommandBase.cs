/*
 * Shared logic for commands that launch an external program. UpdateEnabledState first lets the
 * subclass refresh ExeFilePath from its preferences. If that path is empty or absent, it falls
 * back to candidate paths read from a text file in the user's application data folder, and it
 * creates or amends that file from the subclass defaults. The first candidate that exists becomes
 * ExeFilePath and enables the command. Execute repeats this resolution before every launch, so a
 * subclass must set AppPathListFile and ToolName before the first call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using EldeVel.Configuration;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Model;
using EldeVel.Model.Interface;

using EldeVel.Utility;
using GuiCommandType = EldeVel.Utility.GuiCommandType;

namespace EldeVel.Controller.CommonGuiCommands.commands.FC.RunToolsguiCommands
{
  /// <summary>
  /// Base class for RunToolGuiCommand.
  /// Encapsulates several methods, common for such gui commands.
  /// </summary>
  internal abstract class LaunchToolGuiCommandBase : AbstractGuiCommand
  {
    /// <summary>
    /// The gui command type.
    /// </summary>
    private GuiCommandType m_pType;

    /// <summary>
    /// Initializes the list of exe-file name candidates.
    /// </summary>
    /// <returns></returns>
    protected abstract List<string> InitDefaultAppPaths();

    /// <summary>
    /// Updates the preferences.
    /// </summary>
    protected abstract void UpdatePreferences();

    /// <summary>
    /// Gets or sets the app path list file.
    /// </summary>
    /// <value>The app path list file.</value>
    protected string AppPathListFile { get; set; }
    /// <summary>
    /// Gets or sets the exe file path.
    /// </summary>
    /// <value>The exe file path.</value>
    protected string ExeFilePath { get; set; }
    /// <summary>
    /// Gets or sets the name of the tool.
    /// </summary>
    /// <value>The name of the tool.</value>
    protected string ToolName { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="LaunchToolGuiCommandBase"/> class.
    /// </summary>
    /// 
    /// <param name="pPerson">The person.</param>
    /// <param name="pType">Gui command type.</param>
    /// <param name="pCaption">The gui command caption.</param>
    protected LaunchToolGuiCommandBase(IPerson pPerson, GuiCommandType pType, string pCaption)
      : base(pPerson, pType, pCaption)
    {
      // Kept so that LoadAppPathsList can give the DocCamera type its own list handling.
      m_pType = pType;
    }

    /// <summary>
    /// Runs the tool.
    /// </summary>
    public override void Execute()
    {
      // Runs first, so Enabled and ExeFilePath reflect the current configuration and disk.
      UpdateEnabledState();

      if( !Enabled )
        return;

      // When DocumentCamera's check accepts the path, launching is delegated to DocumentCamera
      // with the main form handle and the process code below is skipped.
      if( DocumentCamera.IsLorvolinDocumentCamera(ExeFilePath) )
      {
        DocumentCamera.LaunchDocumentCamera(GlobalSettings.MainFormHandle);
        return;
      }

      // A failed Start is reported through the exception service and not rethrown.
      var p = new Process
                            {
                              StartInfo = {FileName = ExeFilePath, UseShellExecute = false}
                            };

      try
      {
        p.Start();
      }
      catch( Exception ex )
      {
        string errMsg = string.Format("Cannot start {0} application", ToolName);
        ExceptionService.Instance.HandleException(errMsg, ex);
      }
    }

    /// <summary>
    /// Updates the enabled state.
    /// </summary>
    public void UpdateEnabledState()
    {
      UpdatePreferences();

      bool enabled = false;
      // Candidates are used only when the current path is empty or missing. An existing configured
      // path always wins and enables the command without the list being read.
      if( string.IsNullOrEmpty( ExeFilePath) || !File.Exists(ExeFilePath) )
      {
        IList<string> defAppPaths = LoadAppPathsList();
        // A null or empty list leaves enabled false, so the command is disabled and ExeFilePath
        // keeps its old value.
        if( defAppPaths != null && defAppPaths.Count > 0 )
        {
          // Order decides the result: with candidates [A, B, C] where only B and C exist,
          // ExeFilePath becomes B.
          for( int i = 0; i < defAppPaths.Count; ++i )
          {
            if( File.Exists( defAppPaths[i] ) )
            {
              enabled = true;
              ExeFilePath = defAppPaths[i];
              break;
            }
          }
        }
      }
      else
        enabled = true;

      // Enabled is written on every call, even when it has not changed.
      Enabled = enabled;
    }

    /// <summary>
    /// Loads the default app paths from file.
    /// </summary>
    /// <param name="fullFileName">Name of the full file.</param>
    /// <returns></returns>
    private static List<string> LoadDefaultAppPaths(string fullFileName)
    {
      // Null means missing or unreadable. For DocCamera, LoadAppPathsList rebuilds the default
      // list only on null, not on an empty list.
      if( !File.Exists( fullFileName ) )
        return null;

      var list = new List<string>();
      try
      {
        string line;
        using( var sr = new StreamReader( fullFileName ) )
        {
          while(( line = sr.ReadLine()) != null)
          {
            // Lines are trimmed, then blank lines and lines starting with // are dropped: "  //
            // note" and "" are skipped, while " C:\x.exe " becomes "C:\x.exe".
            line = line.Trim();
            if( !string.IsNullOrEmpty( line ) && !line.StartsWith( "//" ) )
              list.Add( line );
          }
        }

        return list;
      }
      catch
      {
        // Any read error discards the lines already collected and returns null, as if the file
        // were missing.
        return null;
      }
    }

    /// <summary>
    /// Loads the app paths list.
    /// </summary>
    /// <returns></returns>
    private IList<string> LoadAppPathsList()
    {
      // The list file lives in a fixed subfolder of the roaming application data folder and is
      // named by AppPathListFile.
      var appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Lorvolin\\elite Panaboard book";
      var fileName = appDataPath + "\\" + AppPathListFile;
      var appPathList = LoadDefaultAppPaths(fileName);

      // Document Camera Button isn't working for RTP-W
      if ( m_pType == GuiCommandType.DocCamera )      
      {
        // For DocCamera, a missing file is replaced by the defaults and written back. An existing
        // file, even an empty one, is kept and only amended below.
        if ( appPathList == null )
        {
          appPathList = InitDefaultAppPaths();
          SaveDefaultAppPathList(appPathList, fileName);
        } 
        else
        {
          // The search compares the unexpanded template text exactly, so an expanded or
          // differently cased entry counts as absent.
          int i = 0, n = appPathList.Count;
          bool present = false;
          for ( i = 0; i < n; ++i )
          {
            if ( appPathList[i] == "%ProgramFiles%\\Lorvolin\\DocumentCamera\\DocCamMain.exe")
            {
              present = true;
              break;
            }
          }

          if ( !present )
          {
            // Reverse, Add, Reverse puts the template at index 0, so [X, Y] becomes [template, X,
            // Y] and it gets first priority in UpdateEnabledState; the amended list is saved.
            appPathList.Reverse();
            appPathList.Add( string.Format("%ProgramFiles%\\{0}", "Lorvolin\\DocumentCamera\\DocCamMain.exe") );
            appPathList.Reverse();
            SaveDefaultAppPathList(appPathList, fileName);
          }
        }        
      }
      else if( appPathList == null || appPathList.Count == 0 )
      {
        // Other tool types fall back to the defaults when the file is missing or has no usable
        // lines, and those defaults are saved to the file.
        appPathList = InitDefaultAppPaths();
        SaveDefaultAppPathList(appPathList, fileName);
      }      

      // Templates are expanded only in the returned copy; the saved file keeps the % placeholders.
      IList<string> preparedPathList = PrepareAppPathList(appPathList);
      return preparedPathList;
    }

    /// <summary>
    /// Prepares the app path list.
    /// </summary>
    /// <param name="list">The list.</param>
    /// <returns></returns>
    private static IList<string> PrepareAppPathList(IEnumerable<string> list)
    {
      var preparedList = new List<string>();
      foreach( string template in list )
      {
        // Each known placeholder becomes the matching special folder. Text without a placeholder
        // passes through unchanged, and unknown placeholders stay literal.
        string path = template
          .Replace("%ProgramFiles%", Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles))
          .Replace("%CommonProgramFiles%", Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles))
          .Replace("%Desktop%", Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory))
          .Replace("%MyDocuments%", Environment.GetFolderPath(Environment.SpecialFolder.Personal));
        preparedList.Add( path );
      }

      return preparedList;
    }

    /// <summary>
    /// Saves the default app path list.
    /// </summary>
    /// <param name="lineList">The line list.</param>
    /// <param name="fullFileName">Name of the full file.</param>
    private static void SaveDefaultAppPathList(IList<string> lineList, string fullFileName)
    {
      // Any write failure is swallowed, and the in-memory list is still used for the current call.
      try
      {
        // The file is overwritten. The header lines start with //, so LoadDefaultAppPaths skips
        // them on the next read.
        using( var sw = new StreamWriter( fullFileName ) )
        {
          sw.WriteLine("// Note: strings, starting with //, are comments and will be ignored");
          sw.WriteLine("// To specify path, you may use following templates:");
          sw.WriteLine("//\t%ProgramFiles% - Program Files folder");
          sw.WriteLine("//\t%CommonProgramFiles% - Program Files\\Common Files folder");
          sw.WriteLine("//\t%Desktop% - current user's desktop folder");
          sw.WriteLine("//\t%MyDocuments% - current user's My Documents folder");
          sw.WriteLine();
          for( int i = 0; i < lineList.Count; ++i )
          {
            sw.WriteLine( lineList[i] );
          }
        }
      }
      catch
      {
      }
    }
  }
}
