/*
 * Shows a modal open-file dialog and repeats it until the user picks a file that exists or
 * cancels. If the typed name is missing, it tries each extension from the selected filter, warns
 * and shows the dialog again. Returns the full path, or an empty string on cancel.
 */
using EldeVel.Localization;
using EldeVel.Utility;
using System;
using System.IO;
using System.Windows.Forms;

namespace EldeVel.GUI
{
    /// <summary>
    /// 要打開檔案的對話盒
    /// </summary>
    public class OpenFile
    {
        /// <summary>
        /// 要開檔案的對話盒
        /// </summary>
        /// <param name="pTitle">對話盒的標題</param>
        /// <param name="pFilter">檔案過濾條件，EX:"bk|*.bk|eld|*.eld|all files|*.*"</param>
        /// <param name="pInitialDirectory">開啟時初始資料夾</param>
        /// <returns>要開啟檔案的全名，ex:c:\test\abc.txt</returns>
        public static string ShowOpenDialog(string pTitle, string pFilter, 
            string pInitialDirectory)
        {
            using (OpenFileDialog d = new OpenFileDialog())
            {
            d.Title = pTitle;
            d.InitialDirectory = pInitialDirectory;
            d.Filter = pFilter;
            d.RestoreDirectory = true;
            d.FilterIndex = 0;
            // The dialog accepts names that don't exist, so a name typed without its extension
            // reaches the lookup below.
            d.CheckFileExists = false;
            d.AddExtension = false;
            DialogResult dr = d.ShowDialog();
            while (dr == DialogResult.OK)
            {
                string filename = d.FileName;
                if (File.Exists(filename))
                {
                    return filename;
                }
                else
                {
                    string[] filters = d.Filter.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                    // FilterIndex is one-based and the pattern sits after its label: for
                    // "bk|*.bk|eld|*.eld" and index 2, 2*2-1=3 gives "*.eld".
                    string exts = filters[d.FilterIndex * 2 - 1];
                    foreach (string f in exts.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        string ext = f;
                        int i = ext.LastIndexOf('.');
                        if (i >= 0)
                        {
                            // "*.bk" has its dot at 1, so ".bk" is appended to "c:\test\abc".
                            ext = ext.Substring(i, ext.Length - i);
                            filename = d.FileName + ext.Trim();
                            if (File.Exists(filename))
                            {
                                return filename;
                            }
                        }
                    }
                }
                EldeVel.Utility.MessageBox.ShowOKWarning(Locale.Ninvalidext);
                dr = d.ShowDialog();
            }
            // Reached only when the dialog returns anything other than OK.
            return string.Empty;
            }
        }
    }
}
