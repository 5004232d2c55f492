/*
 * Shows an open-file dialog that keeps asking until the user picks an existing file or cancels,
 * and returns an empty string on cancel. CheckFileExists and AddExtension are off, so when a typed
 * name has no extension it is tried with each extension of the chosen filter before the user is
 * warned.
 */
using System;
using System.IO;
using System.Windows.Forms;

using EldeVel.Localization;
using EldeVel.Utility.interfaces;

namespace EldeVel.Utility.dialogs
{
    public class OpenFile
    {
        public static string ShowOpenDialog(string pTitle, string pFilter, string pInitialDirectory)
        {
            OpenFileDialog open = new OpenFileDialog();
            open.Title = pTitle;
            open.InitialDirectory = pInitialDirectory;
            open.Filter = pFilter;
            open.RestoreDirectory = true;
            open.FilterIndex = 0;
            open.CheckFileExists = false;
            open.AddExtension = false;
            DialogResult dlgResult = open.ShowDialog();
            while (true)
            {
                if (dlgResult != DialogResult.OK) 
                    return string.Empty; //Cancelled

                string strFile = open.FileName;
                if (File.Exists(strFile))
                {
                    return strFile;
                }
                else
                {
                    if (!Path.HasExtension(strFile)) //file has path but not has extension! try apply extension :)
                    {
                        string[] filters = open.Filter.Split(new char[]{'|'}, StringSplitOptions.RemoveEmptyEntries);
                        // Filter alternates description and pattern, and FilterIndex counts from
                        // 1; with "Images|*.bmp;*.jpg|All|*.*" and index 1 this picks element 1,
                        // "*.bmp;*.jpg".
                        string filterString = filters[open.FilterIndex*2-1];
                        foreach (string curExtension in filterString.Split(new char[]{';'}, StringSplitOptions.RemoveEmptyEntries))
                        {
                            string curExt = curExtension;
                            int dotIx = curExt.LastIndexOf('.');
                            if (dotIx >= 0)
                            {
                                curExt = curExt.Substring(dotIx, curExt.Length - dotIx);
                                // Each try builds from open.FileName rather than strFile, so
                                // suffixes never pile up: "*.bmp" gives ".bmp", and "C:\a\pic"
                                // becomes "C:\a\pic.bmp".
                                strFile = open.FileName + curExt.Trim();
                                if (File.Exists(strFile))
                                    return strFile;
                            }
                        }
                    }

                    // No candidate exists, so the typed name goes into the warning and the dialog
                    // opens again.
                    string message = Locale.DoesNotExist.Replace("*FILE NAME*", open.FileName);
                    MessageBox.ShowOKWarning(message);
                    dlgResult = open.ShowDialog();
                }
            }
        }
    }
}
