using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using EldeVel.Localization;
using Xunit;

namespace TrayApplication.Tests
{
    public class TrayApplicationTests
    {
        /// <summary>
        /// The tray menu's stylus help item opens the localized help file in the shell, here a
        /// script named explorer that writes down what it was given.
        /// </summary>
        [Fact]
        public void StylusHelpItemOpensHelpFile()
        {
            string dir = Path.Combine(Path.GetTempPath(), "trayapp-tests");
            Directory.CreateDirectory(dir);
            string opened = Path.Combine(dir, "opened.txt"), helpFile = Path.Combine(dir, "stylus.htm");
            File.Delete(opened);
            File.WriteAllText(helpFile, "");
            File.WriteAllText(Path.Combine(dir, "explorer"), "#!/bin/sh\necho \"$1\" > " + opened + "\n");
            Process.Start("chmod", "+x " + Path.Combine(dir, "explorer")).WaitForExit();
            Environment.SetEnvironmentVariable("PATH", dir + ":" + Environment.GetEnvironmentVariable("PATH"));
            Locale.StylusPen = "Stylus";
            Locale.StylusMenuHelpFile = helpFile;

            using (NotifyIcon trayIcon = Program.Start())
                trayIcon.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "Stylus").PerformClick();

            string given = "";
            for (int i = 0; i < 50 && given == ""; i++, Thread.Sleep(100))
                given = File.Exists(opened) ? File.ReadAllText(opened).Trim() : "";
            Assert.Equal(helpFile, given);
            Directory.Delete(dir, true);
        }
    }
}
