using System.IO;
using System.Runtime.CompilerServices;
using CommonConfiguration;
using EldeVel.Model.SingletonRepository;
using Xunit;

namespace EldeVel.Tests
{
    /// <summary>
    /// The recovery timer's save (003 FileOperation.SaveRecovery) writes the running book as a .pe~
    /// file in the temp directory and deletes the older files there, keeping the one just written.
    /// </summary>
    public class RecoveryTests
    {
        [Fact]
        public void SaveRecoveryKeepsTheFileItJustWrote()
        {
            RuntimeHelpers.RunClassConstructor(typeof(MainFormTests).TypeHandle);
            var properties = EBConfigManager.Instance().GetProperties();
            bool createRecovery = properties.CreateRecovery;
            string temp = properties.TempDirectory;
            Directory.CreateDirectory(temp);
            string older = Path.Combine(temp, "older.pe~");
            File.WriteAllText(older, "");
            try
            {
                properties.CreateRecovery = true;
                FileOperation.SaveRecovery(ServiceManager.GetController().GetDocument());
                string[] files = Directory.GetFiles(temp);
                Assert.Single(files);
                Assert.EndsWith(".pe~", files[0]);
                Assert.True(new FileInfo(files[0]).Length > 0, "the recovery file is empty");
            }
            finally
            {
                properties.CreateRecovery = createRecovery;
            }
        }
    }
}
