using System;
using System.IO;
using System.Windows.Forms;

namespace EldeVel.Utility
{
    /// <summary>
    /// Per-run exception log beside the executable; Main names the file from the start time.
    /// </summary>
    public static class EldevelLog
    {
        public static string m_logName;

        public static void WriteException(string pText, string pSource)
        {
            File.AppendAllText(Path.Combine(Application.StartupPath, m_logName),
                string.Format("{0} {1}{2}{3}{2}{2}", DateTime.Now, pSource, Environment.NewLine, pText));
        }
    }
}
