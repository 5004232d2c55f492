using System;
using System.IO;
using CommonConfiguration;
using Xunit;

namespace EldeVelModel.Tests
{
    public class EBConfigManagerTests : IDisposable
    {
        private readonly EBConfigManager m_Manager = EBConfigManager.Instance();

        // The program deletes its temp folder at exit; the tests drop the file and this run's
        // empty folder, never recursively and never the system temp folder itself.
        public void Dispose()
        {
            File.Delete(m_Manager.FilePath);
            string dir = m_Manager.GetProperties().TempDirectory;
            if (Path.GetFullPath(dir).TrimEnd('/') != Path.GetFullPath(Path.GetTempPath()).TrimEnd('/'))
                Directory.Delete(dir);
        }

        [Fact]
        public void SettingWrittenIsReadBackFromTheFile()
        {
            var props = m_Manager.GetProperties();
            props.SaveTimer = 17;
            props.OpenPictureFolder = "pictures";
            m_Manager.SetProperties(props);
            m_Manager.SaveConfig();

            m_Manager.Reload();

            Assert.Equal(17, m_Manager.GetProperties().SaveTimer);
            Assert.Equal("pictures", m_Manager.GetProperties().OpenPictureFolder);
        }

        [Fact]
        public void FirstStartGivesDefaultsAndOwnTempDirectory()
        {
            File.Delete(m_Manager.FilePath);

            m_Manager.Reload();

            Assert.Equal(5, m_Manager.GetProperties().SaveTimer);
            Assert.Equal(".peb", m_Manager.GetProperties().PEBXextension);
            Assert.NotEqual(Path.GetTempPath(), m_Manager.GetProperties().TempDirectory);
            Assert.True(Directory.Exists(m_Manager.GetProperties().TempDirectory));
        }
    }
}
