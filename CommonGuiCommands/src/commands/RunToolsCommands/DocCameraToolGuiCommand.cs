/*
 * Starts a document camera viewer whose executable is the configured setting or, when that file is
 * missing, the first existing entry of a per-user path list. UpdateEnabledState makes that choice
 * and sets Enabled. The constructor runs it once after reading the setting, and Execute runs it
 * again before launching, so later installs or removals are noticed. GetDefaultDocCameraAppPaths
 * reads the list, writes a commented default list when needed, and expands placeholder tokens.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

using CommonGuiCommands.@base;
using CommonConfiguration;
using EldeVel.Localization;
using EldeVel.Utility;
using Microsoft.Win32;

namespace CommonGuiCommands.commands.RunToolsCommands
{
    public class DocCameraToolGuiCommand : AbstractGuiCommand
    {
        /// <summary>
        /// Path that Execute launches; empty means none is known yet, and UpdateEnabledState
        /// replaces a missing one with the first existing list entry.
        /// </summary>
        private string m_exeFilePath = string.Empty;
        private readonly string m_docCameraAppPathListFile = "DocCamera.list";

        public DocCameraToolGuiCommand() : base(GuiCommandManager.CommandNames.DocCamera, Locale.DocCamera)
        {
            Instance_DocCameraPathChanged(null, null);
        }

        /// <summary>
        /// Only the constructor calls this, with null arguments; the setting is loaded only when
        /// empty, and its value replaces m_exeFilePath even if still empty.
        /// </summary>
        private void Instance_DocCameraPathChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(TTConfigManager.Instance().GetProperties().DocCameraPath))
            {
                TTConfigManager.Instance().Reload();
            }
            m_exeFilePath = TTConfigManager.Instance().GetProperties().DocCameraPath;
            UpdateEnabledState();
        }
	
        /// <summary>
        /// A stored path naming an existing file wins; otherwise the list is reread and scanned in
        /// order. Example: the setting is empty and the list holds A (absent) then B (present), so
        /// the path becomes B and the command is enabled; if neither exists, Enabled turns false
        /// and the old path stays.
        /// </summary>
        public void UpdateEnabledState()
        {
            bool hasEnabled = false;
            if (string.IsNullOrEmpty(m_exeFilePath) || !File.Exists(m_exeFilePath))
            {
                List<string> defaultPaths = GetDefaultDocCameraAppPaths();
                if (defaultPaths != null && defaultPaths.Count > 0)
                {
                    for (int i = 0; i < defaultPaths.Count; i++)
                    {
                        if (File.Exists(defaultPaths[i]))
                        {
                            hasEnabled = true;
                            m_exeFilePath = defaultPaths[i];
                            break;
                        }
                    }
                }
            }
            else
            {
                hasEnabled = true;
            }
            Enabled = hasEnabled;
            
        }

        public override void Execute()
        {
            UpdateEnabledState();
            if (!Enabled)
            {
                return;
            }
                       
            Process p = new Process();
            p.StartInfo.FileName = m_exeFilePath;			
            // Without the shell the path must name a program itself, and a failure is only logged,
            // with no message box.
            p.StartInfo.UseShellExecute = false;
            try
            {
                p.Start();
            }
            catch (Exception exc) 
            {
                ExceptionHandler.Instance.HandleException("Cannot start Document Camera application", exc);
            }
        }
	
        /// <summary>
        /// An empty or missing path clears the stored one so the list is used instead; an existing
        /// path is kept and enables the command.
        /// </summary>
        public void SetExecutableFile(string exeFilePath)
        {
            if (String.IsNullOrEmpty(exeFilePath) || !File.Exists(exeFilePath))
            {
                m_exeFilePath = string.Empty;
                UpdateEnabledState();
                return;
            }
			
            m_exeFilePath = exeFilePath;
            UpdateEnabledState();
        }
	
        /// <summary>
        /// Never returns null, since a failed read falls back to the defaults. A file holding only
        /// comments and blank lines gives an empty list, and the defaults are not restored in that
        /// case.
        /// </summary>
        private List<string> GetDefaultDocCameraAppPaths()
        {
            List<string> resultPaths = null;
			
            bool recreate = false;
			
            string appDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)+"\\Lorvolin\\elite Panaboard book";
            string appPathListFileName = appDir+"\\"+m_docCameraAppPathListFile;
            if (!Directory.Exists(appDir))
            {
                Directory.CreateDirectory(appDir);
                recreate = true;
            }
            else if (!File.Exists(appPathListFileName))
            {
                recreate = true;
            }
			
            if (!recreate)
            {
                // read 
                try
                {
                    string s;
                    using (StreamReader sr = new StreamReader(appPathListFileName)) 
                    {
                        resultPaths = new List<string>();
                        while ((s = sr.ReadLine()) != null) 
                        {
                            // Lines are kept verbatim, so leading or trailing spaces stay part of
                            // the path.
                            if (!String.IsNullOrEmpty(s) && !s.StartsWith("//"))
                            {
                                resultPaths.Add(s);
                            }
                        }
                    }
                }
                catch
                {
                    recreate = true;
                }
            }
			
            if (recreate)
            {
                // create default 
                resultPaths = new List<string>();
                // The defaults keep the literal %ProgramFiles% token, so the file is written in
                // template form and expanded only below.
                resultPaths.Add($"%ProgramFiles%\\{"ELMO\\Utility Software (VHO)\\ImageMate.exe"}");
                resultPaths.Add($"%ProgramFiles%\\{"ELMO\\Utility Software (VHP)\\ImageMate.exe"}");
                resultPaths.Add($"%ProgramFiles%\\{"ELMO\\Image Mate\\ImageMate.exe"}");
                resultPaths.Add($"%ProgramFiles%\\{"queue\\queue.exe"}");
                resultPaths.Add($"%ProgramFiles%\\{"AVerVision3\\VisionAP\\visionap.exe"}");

                // write
                try
                {
                    // A write failure is ignored; the defaults are still returned.
                    using (var sw = new StreamWriter(appPathListFileName))
                    {
                        sw.WriteLine("// Note: strings, starting with //, are comments and will be ignored");
                        sw.WriteLine("// To specify path, you may use following templates:");
                        sw.WriteLine("//\t%ProgramFiles% - Program Files folder");
                        sw.WriteLine("//\t%CommonProgramFiles% - Program Files\\Common Files folder");
                        sw.WriteLine("//\t%Desktop% - current user's desktop folder");
                        sw.WriteLine("//\t%MyDocuments% - current user's My Documents folder");
                        sw.WriteLine();
                        for (int i = 0; i < resultPaths.Count; i++)
                        {
                            sw.WriteLine(resultPaths[i]);
                        }

                    }                    
                }
                catch
                {
                }
            }
			
            if (resultPaths != null && resultPaths.Count > 0)
            {
                // expand environment symbols
			
                for (int i = 0; i < resultPaths.Count; i++)
                {
                    // String.Replace is case-sensitive, so a token written in another case stays
                    // unexpanded; in a 32-bit process on 64-bit Windows, %ProgramFiles% becomes
                    // the x86 Program Files folder.
                    string resultString = resultPaths[i].Replace("%ProgramFiles%", Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles)).Replace("%CommonProgramFiles%", Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles)).Replace("%Desktop%", Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory)).Replace("%MyDocuments%", Environment.GetFolderPath(Environment.SpecialFolder.Personal));
                    resultPaths[i] = resultString;
                }
            }
			
            return resultPaths;
        }    	
    }
}
