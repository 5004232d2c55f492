using System.Collections;
using EldeVel.Configuration;
using Xunit;

namespace EldeVelConfiguration.Tests
{
    public class GlobalSettingsTests
    {
        [Fact]
        public void RecentFilesKeepFiveNewestWithReopenedFileLast()
        {
            GlobalSettings.LastFiles = new ArrayList();
            foreach (string name in new[] { "a", "b", "c", "d", "e", "b", "f" })
                GlobalSettings.AddToLastFiles(name);

            Assert.Equal(new object[] { "c", "d", "e", "b", "f" }, GlobalSettings.LastFiles.ToArray());
        }

        [Fact]
        public void ImageCheckIgnoresExtensionCase()
        {
            Assert.True(GlobalSettings.CheckImage("photo.JPG"));
            Assert.False(GlobalSettings.CheckImage("notes.txt"));
        }
    }
}
