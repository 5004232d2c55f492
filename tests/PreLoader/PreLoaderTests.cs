using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace PreLoader.Tests
{
    public class PreLoaderTests
    {
        /// <summary>
        /// Runs the preloader as it is started, beside the main program, with logging switched on,
        /// and reads in its log that it loaded the main program and prepared its types.
        /// </summary>
        [Fact]
        public void LoadsAndPreparesTheMainProgram()
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            string logSwitch = Path.Combine(bin, "enable_log.txt");
            bool madeSwitch = !File.Exists(logSwitch);
            if (madeSwitch)
                File.WriteAllText(logSwitch, "");
            DateTime start = DateTime.Now.AddSeconds(-1);
            try
            {
                ProcessStartInfo info = new ProcessStartInfo("mono", "PreLoader.exe") { WorkingDirectory = bin, UseShellExecute = false };
                using (Process process = Process.Start(info))
                    Assert.True(process.WaitForExit(300000));

                string log = new DirectoryInfo(bin).GetFiles("PreLoader.log-*.txt")
                    .Where(f => f.LastWriteTime >= start).OrderBy(f => f.LastWriteTime).Last().FullName;
                string text = File.ReadAllText(log);
                Assert.Contains("Compiling type \"EldeVel.Program\"", text);
                Assert.Contains("Compiling type \"EldeVel.Utility.", text);
                // The model comes after an assembly whose WPF types cannot be loaded here; the run
                // goes on past it.
                Assert.Contains("Compiling type \"EldeVel.Model.Page\"", text);
                File.Delete(log);
            }
            finally
            {
                if (madeSwitch)
                    File.Delete(logSwitch);
            }
        }
    }
}
