using System.IO;
using CommonConfiguration;
using Xunit;

namespace EldeVelModel.Tests
{
    public class EBConfigManagerTests
    {
        [Fact]
        public void SettingWrittenIsReadBackFromTheFile()
        {
            EBConfigManager manager = EBConfigManager.Instance();
            var props = manager.GetProperties();
            props.SaveTimer = 17;
            props.OpenPictureFolder = "pictures";
            manager.SetProperties(props);
            manager.SaveConfig();

            manager.Reload();

            Assert.Equal(17, manager.GetProperties().SaveTimer);
            Assert.Equal("pictures", manager.GetProperties().OpenPictureFolder);
            File.Delete(manager.FilePath);
        }

        [Fact]
        public void FirstStartGivesDefaultsAndOwnTempDirectory()
        {
            EBConfigManager manager = EBConfigManager.Instance();
            File.Delete(manager.FilePath);

            manager.Reload();

            Assert.Equal(5, manager.GetProperties().SaveTimer);
            Assert.Equal(".peb", manager.GetProperties().PEBXextension);
            Assert.NotEqual(Path.GetTempPath(), manager.GetProperties().TempDirectory);
            Assert.True(Directory.Exists(manager.GetProperties().TempDirectory));
        }
    }
}
