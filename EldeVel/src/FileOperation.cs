/*
 * Creates new untitled documents, picks the number used in their default file names, and writes
 * timestamped recovery copies of a document. GetNewFileIndex works the number out once and keeps
 * it in the shared static newIndex, together with an open marker file in the index directory,
 * until CloseNewIndex resets newIndex to -1 and closes that stream. CreateNewDocument calls
 * GetNewFileIndex to name the document "elitePanaboard<n>" plus the configured extension in the
 * EldeVel directory. SaveRecovery saves into the configured temp directory and then deletes that
 * document's older recovery copies.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using EldeVel.Model;
using CommonConfiguration;
using EldeVel.Configuration;
using EldeVel.Model.Interface;
using EldeVel.Model.Property;
using EldeVel.DocumentLoadSave;
using EldeVel.Utility;
using EldeVel.Utility.dialogs;
using EldeVel.Model.Profiler;
using EldeVel.Utility.Logger;

namespace EldeVel
{
 	public class FileOperation
 	{
        /// <summary>
        /// Creates a new document
        /// </summary>
        /// <returns></returns>
        public static Document CreateNewDocument(IController pPresenter)
        {
            Document doc = new Document();
            // With index 3 the name is "<EldeVel directory>\elitePanaboard3" followed by the
            // configured extension, so a cached index gives the same name again until
            // CloseNewIndex is called.
            doc.Filename = string.Format("{0}\\elitePanaboard{1}{2}", GlobalSettings.GetEldevelDirectory(), GetNewFileIndex(), EBConfigManager.Instance().GetProperties().PEBXextension);
            var info = doc.Info;
            // The generated name is also recorded as the original path, and the info is written
            // back through the Info setter.
            info.m_OriginalPath = doc.Filename;
            doc.Info = info;
            // The new document holds exactly one page, with a white background and an empty
            // caption.
            AbstractPropertySet colorWhite = new AbstractPropertySet();
            colorWhite.Add(PropertyTypes.BackGroundColor, new ColorPropertyValue(Color.FromArgb(255, 255, 255)));
            Page page = new Page(colorWhite);

            page.Caption = string.Empty;

            doc.AddPage(page);
            pPresenter.SetDocument(doc, 0);
            return doc;
        }
 		
        /// <summary>
        /// SaveImage the recovery version of the file in the temp directory
        /// </summary>
        /// <param name="m_Doc"></param>
        public static void SaveRecovery(Document m_Doc)
        {
            // Nothing is written unless recovery creation is enabled in the configuration.
            if (EBConfigManager.Instance().GetProperties().CreateRecovery)
            {
                // Cut off fraction seconds as they can't be used in filename
                string dataTime = GlobalSettings.Time.TimeOfDay.ToString();
                // For a time of day of "14:05:09.1234567" the fraction is cut to give "14:05:09",
                // and the replace below turns it into "14.05.09".
                int fractionSecondSeparatorIndex = dataTime.LastIndexOf(".");
                if (fractionSecondSeparatorIndex != -1)
                {
                    dataTime = dataTime.Remove(fractionSecondSeparatorIndex);
                }
                // As ':' symbol is a system symbol now - use another symbol for separating hours, minutes and seconds
                dataTime = dataTime.Replace(":", ".");

                // For a document named "lesson" this gives "lesson-14.05.09.pe~" in the temp
                // directory.
                string filename = Path.Combine(EBConfigManager.Instance().GetProperties().TempDirectory
                    , string.Format("{0}-{1}.pe~", Path.GetFileNameWithoutExtension(m_Doc.Filename), dataTime));                

                DocumentLoadSave.DocumentSave.DocumentSaveArgs args = new DocumentLoadSave.DocumentSave.DocumentSaveArgs(m_Doc, filename, false);                
                
                // The copy is saved in the EldeVelXML format, and a result of 0 counts as success.
                int result = DocumentLoadSave.Utility.SaveDocument(DocumentType.EldeVelXML, args, null);
                // Only after a successful save are this document's other recovery copies in the temp
                // directory deleted, which leaves the newest recovery copy. A failed save leaves the
                // older copies in place.
                if (result == 0)
                {
                    // This deletes only other ".pe~" recovery copies of this document in that directory.
                    var dirInfo = new DirectoryInfo(Path.GetDirectoryName(filename));
                    var files = dirInfo.GetFiles();
                    string recoveryPrefix = Path.GetFileNameWithoutExtension(m_Doc.Filename) + "-";
                    foreach (FileInfo info in files)
                    {
                        // The new file is excluded by comparing full paths, and the prefix and
                        // extension are matched case-insensitively.
                        if (info.FullName != filename
                            && info.Name.StartsWith(recoveryPrefix, StringComparison.OrdinalIgnoreCase)
                            && info.Name.EndsWith(".pe~", StringComparison.OrdinalIgnoreCase))
                        {
                            // A file that cannot be deleted is reported, and the loop carries on
                            // with the remaining files.
                            try
                            {
                                File.Delete(info.FullName);
                            }
                            catch (Exception ex)
                            {
                                ExceptionService.Instance.HandleException("TODO: change message here", ex);
                            }
                        }
                    }
                }
            }
        }

 		/// <summary>
 		/// Holds -1 until GetNewFileIndex has run, and again after CloseNewIndex.
 		/// </summary>
 		public static int NewIndex { get { return newIndex; } }
        /// <summary>
        /// The marker file created by GetNewFileIndex stays open here until CloseNewIndex closes
        /// it.
        /// </summary>
        private static Stream currentFileStream = null;
        
        /// <summary>
        /// After this call the next GetNewFileIndex scans the directories and creates a marker file
        /// again.
        /// </summary>
        public static void CloseNewIndex()
        {
            newIndex = -1;
            if (currentFileStream != null)
            {
                currentFileStream.Close();
                currentFileStream = null;
            }
        }

        public static int GetNewFileIndex()
        {
            // Only the first call after a reset does the work; later calls return the cached
            // number.
            if (newIndex == -1)
            {
                newIndex = 1;

                List<int> nums = new List<int>();
                string dir = GlobalSettings.GetEldevelIndexDirectory();

                string[] files;
                try
                {
                    // If listing fails, 0 is returned but newIndex has already been set to 1, so
                    // the next call returns 1 from the cache without scanning again.
                    files = Directory.GetFiles(dir);
                }
                catch (IOException exc)
                {
                    EldeVelLogManager.Logger.LogInfo("IO error during reading " + dir);
                    return 0;
                }

                catch (UnauthorizedAccessException exc)
                {
                    EldeVelLogManager.Logger.LogInfo("There is no access rights for reading " + dir);
                    return 0;
                }

                
                // Every marker file in the index directory is deleted; a file that cannot be
                // deleted has its name, the number it was created under, parsed and recorded as
                // still in use.
                for (int i = 0; i < files.Length; i++)
                {
                    try
                    {
                        File.Delete(files[i]);
                    }
                    catch (Exception ex)
                    {
                        ExceptionService.Instance.HandleException(String.Format("Can't delete file {0}", files[i]), ex);
                        //Additional cleaning 
                        nums.Add(int.Parse(Path.GetFileNameWithoutExtension(files[i])));
                    }  
                }


                //Additional cleaning 
                nums.Sort();
                // The search starts one past the highest undeletable marker, so locked markers 2
                // and 5 give a start of 6.
                if (nums.Count > 0)
                    newIndex = nums[nums.Count - 1] + 1;
                else
                    newIndex = 1;

                
                string ext = EBConfigManager.Instance().GetProperties().PEBXextension;

                //Finds first unopend file beginning with number of the last one closed
                try
                {                   
                    // Collects the numbers of existing "elitePanaboard<n>" files in the EldeVel
                    // directory that have the configured extension.
                    List<int> newIndexCandidates = new List<int>();
                    string[] filenames = Directory.GetFiles(GlobalSettings.GetEldevelDirectory(), "*" + ext);
                    foreach (var filename in filenames)
                    {
                        var curName = Path.GetFileNameWithoutExtension(filename);
                        if (curName != null)
                        {
                            if (curName.ToLower().StartsWith("elitepanaboard"))
                            {
                                // The 14 characters removed are the length of "elitepanaboard",
                                // which leaves just the numeric part.
                                var rightPart = curName.Remove(0, 14);
                                int index;
                                // Names whose remainder is not a number are skipped.
                                if(int.TryParse(rightPart, out index))
                                {
                                    newIndexCandidates.Add(index);
                                }
                            }
                        }
                    }                

                    // Steps past numbers already used by files, so a start of 1 with files 1, 2
                    // and 4 gives 3; reaching 1000 wraps back to 1.
                    while (newIndexCandidates.Contains(newIndex))
                    {
                        newIndex++;
                        if (newIndex >= 1000)
                        {
                            newIndex = 1;
                            break;
                        }
                    }

                }
                catch (Exception e)
                {
                    ExceptionService.Instance.HandleException("TODO: change message here", e);
                }

                string filePathPebx = GlobalSettings.GetEldevelDirectory();

                string fileName = string.Format("{0}\\elitePanaboard{1}{2}", filePathPebx, newIndex, ext);

                // Skips any number whose file name is already loaded, with the same wrap to 1 at
                // 1000.
                try
                {                    
                    //Finds files that are opened and not saved
                    while (DocumentLoadSave.Utility.CheckIfAlreadyLoaded(fileName, false))
                    {
                        newIndex++;
                        fileName = string.Format("{0}\\elitePanaboard{1}{2}", filePathPebx, newIndex, ext);
                        if (newIndex >= 1000)
                        {
                            newIndex = 1;
                            break;
                        }
                    }
                }
                catch (Exception e)
                {
                    ExceptionService.Instance.HandleException("Find unopened file failed", e);
                }

                //--------------------------------------------------------------------------
                //Create a new file with a number that wasn't busy
                for (int counter = 0; counter < 1000; counter++)
                {                 
                    try
                    {
                        // The marker file is named by the number alone, with no extension; if
                        // creating it fails, the next number is tried, up to 1000 attempts.
                        currentFileStream = File.Create(dir + @"\" + newIndex);
                    }
                    catch (Exception e)
                    {
                        
                        ExceptionService.Instance.HandleException("TODO: change message here", e);
                        newIndex++;
                        continue;
                    }

                    break;

                }
                // A number that has run up to exactly 1000 wraps back to 1.
                if (newIndex == 1000)
                {
                    newIndex = 1;
                }
            }
            return newIndex;
        }

 		/// <summary>
 		/// -1 means no number has been worked out yet.
 		/// </summary>
 		public static int newIndex = -1;
 		public static MainForm m_pForm;                        //Handels/var for local access(v)       
 	}
}
