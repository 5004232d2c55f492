using System;
using System.Drawing;
using System.IO;
using EldeVel.DocumentLoadSave;
using EldeVel.DocumentLoadSave.DocumentLoad;
using EldeVel.DocumentLoadSave.DocumentSave;
using EldeVel.Model;
using EldeVel.Model.Drawn;
using EldeVel.Model.Settings;
using EldeVel.Model.SingletonRepository;
using Xunit;
using Utility = EldeVel.DocumentLoadSave.Utility;

namespace EldeVelDocumentLoadSave.Tests
{
    /// <summary>Video and Flash objects (Insert > Tpfmedia) saved in a book and opened again.</summary>
    public class MediaObjectTests : IDisposable
    {
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public MediaObjectTests()
        {
            ServiceManager.Initialize(new TestServices());
            IEBProperties properties = ServiceManager.GetEBConfigManager().GetProperties();
            properties.VideoControl = "1";
            properties.FlashControl = "1";
            Directory.CreateDirectory(m_Dir);
        }

        public void Dispose()
        {
            Directory.Delete(m_Dir, true);
        }

        /// <summary>
        /// Each comes back with its player, loaded with its file from the book, at the saved size and loop.
        /// </summary>
        [Fact]
        public void VideoAndFlashComeBackWithTheirPlayers()
        {
            var page = new Page();
            foreach (string name in new[] { "clip.avi", "clip.swf" })
            {
                string file = Path.Combine(m_Dir, name);
                File.WriteAllBytes(file, new byte[] { 70, 87, 83, (byte)name.Length });
                BaseMediaObject media = name.EndsWith(".avi") ? (BaseMediaObject)new Video(file) : new Flash(file);
                media.Source = BLOBSourceManager.GetBlobSource(file, false);
                media.MediaControlSize = new Size(200, 150);
                media.Loop = media is Video;
                page.Add(media);
            }
            var book = new Document();
            book.AddPage(page);
            string peb = Path.Combine(m_Dir, "book.peb");
            Assert.Equal(0, Utility.SaveDocument(DocumentType.Document_4_0, new DocumentSaveArgs(book, peb, false), null));
            int result;
            Document loaded = Utility.LoadDocument(DocumentType.Document_4_0, new DocumentLoadArgs(peb, false, m_Dir + Path.DirectorySeparatorChar), out result, null);
            Assert.Equal(0, result);
            for (int i = 0; i < 2; i++)
            {
                var saved = (BaseMediaObject)page[i];
                var opened = (BaseMediaObject)loaded.Pages[0][i];
                Assert.Equal(saved.GetType(), opened.GetType());
                Assert.NotNull(opened.MediaControl);
                Assert.Equal(saved.MediaControlSize, opened.MediaControlSize);
                Assert.Equal(saved.Loop, opened.Loop);
                Assert.Equal(File.ReadAllBytes(saved.FileName), File.ReadAllBytes(opened.FileName));
            }
        }
    }
}
