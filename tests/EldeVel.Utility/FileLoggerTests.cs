using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EldeVel.Utility.Logger;
using Xunit;

namespace EldeVel.Utility.Tests
{
    // The logger is set up the way the programs' Main does it, and its file beside the executable is read back.
    public class FileLoggerTests
    {
        private static string LogAndRead(uint pLevel, Action pLog)
        {
            string name = "LoggerTest" + Guid.NewGuid().ToString("N");
            EldeVelLogManager.Logger = new EldeVelFileLogger();
            EldeVelLogManager.Logger.Initialize(name);
            EldeVelLogManager.Logger.CurLogLevel = pLevel;
            pLog();
            EldeVelLogManager.Logger.Uninitialize();
            string file = Directory.GetFiles(Application.StartupPath, name + "-*.txt").Single();
            string text = File.ReadAllText(file);
            File.Delete(file);
            return text;
        }

        [Fact]
        public void LoggedLineStandsInTheLogFile()
        {
            string text = LogAndRead(4, () => EldeVelLogManager.Logger.LogInfo("Logging system was initialized."));
            Assert.Contains("(INFO) Logging system was initialized.", text);
        }

        [Fact]
        public void MessagesAboveTheCurrentLevelAreNotWritten()
        {
            string text = LogAndRead(2, () =>
            {
                EldeVelLogManager.Logger.LogInfo("info line");
                EldeVelLogManager.Logger.LogWarning("warning line");
            });
            Assert.DoesNotContain("info line", text);
            Assert.Contains("(WARNING) warning line", text);
        }
    }
}
