using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using CommonConfiguration;
using EldeVel.Model.Interface;
using EldeVel.Model.SingletonRepository;
using EldeVel.Utility;
using Xunit;

namespace EldeVel.Tests
{
    /// <summary>
    /// The recovery timer's save (EldeVel FileOperation.SaveRecovery) writes the running book as a .pe~
    /// file in the temp directory and deletes the book's older recovery files there (not another book's), keeping the
    /// one just written.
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
            string book = Path.GetFileNameWithoutExtension(ServiceManager.GetController().GetDocument().Filename);
            string older = Path.Combine(temp, book + "-00.00.00.pe~");
            File.WriteAllText(older, "");
            string other = Path.Combine(temp, "other-00.00.00.pe~");
            File.WriteAllText(other, "");
            try
            {
                properties.CreateRecovery = true;
                FileOperation.SaveRecovery(ServiceManager.GetController().GetDocument());
                Assert.True(File.Exists(other), "another book's recovery file was deleted");
                string[] files = Directory.GetFiles(temp, book + "-*");
                Assert.Single(files);
                Assert.EndsWith(".pe~", files[0]);
                Assert.True(new FileInfo(files[0]).Length > 0, "the recovery file is empty");
            }
            finally
            {
                properties.CreateRecovery = createRecovery;
                File.Delete(other);
            }
        }

        /// <summary>
        /// After a crash the recovery file stays in the dead run's folder; File > Open of it brings the book back unsaved,
        /// under its own name, and takes that folder as the temp directory, so the next recovery save replaces the file
        /// and the exit removes it.
        /// </summary>
        [Fact]
        public void OpeningARecoveryFileTakesItsFolderAndLeavesTheBookUnsaved()
        {
            RuntimeHelpers.RunClassConstructor(typeof(MainFormTests).TypeHandle);
            var properties = EBConfigManager.Instance().GetProperties();
            bool createRecovery = properties.CreateRecovery;
            string temp = properties.TempDirectory;
            string crashed = Path.Combine(Path.GetTempPath(), "eldevel-crashed-" + Path.GetRandomFileName());
            IController controller = ServiceManager.GetController();
            var commands = ServiceManager.GetPersonManager().GetMousePerson().GuiCommandManager;
            try
            {
                properties.CreateRecovery = true;
                FileOperation.CreateNewDocument(controller);
                string name = controller.GetDocument().Filename;
                commands.GetCommand(GuiCommandType.AddNewPage).Execute();
                FileOperation.SaveRecovery(controller.GetDocument());
                string saved = Directory.GetFiles(temp, "*.pe~").Single();
                Directory.CreateDirectory(crashed);
                string recovery = Path.Combine(crashed, Path.GetFileName(saved));
                File.Copy(saved, recovery);

                FileOperation.CreateNewDocument(controller);
                commands.GetCommand(GuiCommandType.FileOpen).Execute(recovery);
                Assert.Equal(2, controller.GetPagesCount());
                Assert.False(controller.GetDocument().FileSaved);
                Assert.Equal(name, controller.GetDocument().Filename);
                Assert.Equal(crashed, properties.TempDirectory);
            }
            finally
            {
                properties.CreateRecovery = createRecovery;
                properties.TempDirectory = temp;
                Directory.CreateDirectory(temp);
                if (Directory.Exists(crashed))
                    Directory.Delete(crashed, true);
            }
        }
    }
}
