using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using EldeVel.DocumentLoadSave;
using EldeVel.DocumentLoadSave.DocumentLoad;
using EldeVel.DocumentLoadSave.DocumentSave;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;
using EldeVel.Model.Settings;
using EldeVel.Model.SingletonRepository;
using EldeVel.Utility;
using Xunit;
using Pen = EldeVel.Model.Drawn.Pen;
using Utility = EldeVel.DocumentLoadSave.Utility;

// The model's service manager is one for the process: the test classes of this assembly take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EldeVelDocumentLoadSave.Tests
{
    /// <summary>Files a book carries (attachments that objects link to, media objects' files), saved and opened again.</summary>
    public class LinkedAttachmentTests : IDisposable
    {
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public LinkedAttachmentTests()
        {
            ServiceManager.Initialize(new TestServices());
            Directory.CreateDirectory(m_Dir);
        }

        public void Dispose()
        {
            Directory.Delete(m_Dir, true);
        }

        /// <summary>A book of one page whose pen links (as pLinkType) to the file, attached to the book.</summary>
        private static Document BookWithLinkedPen(string pFile, LinkType pLinkType)
        {
            var book = new Document();
            var page = new Page();
            var pen = new Pen();
            pen.Points = new List<PointF> { new PointF(1, 2), new PointF(9, 3) };
            pen.Link = new Link(pLinkType, book.AddAttachment(pFile));
            page.Add(pen);
            book.AddPage(page);
            return book;
        }

        private Document SaveAndOpen(Document book, string name)
        {
            string file = Path.Combine(m_Dir, name);
            Assert.Equal(0, Utility.SaveDocument(DocumentType.Document_4_0, new DocumentSaveArgs(book, file, false), null));
            int result;
            Document loaded = Utility.LoadDocument(DocumentType.Document_4_0, new DocumentLoadArgs(file, false, m_Dir + Path.DirectorySeparatorChar), out result, null);
            Assert.Equal(0, result);
            return loaded;
        }

        /// <summary>
        /// A sound attached in the attachments pane and linked to an object there (MediaObject) is saved,
        /// opened again, and comes back as the audio link that the link plays (AudioFile), with its sound.
        /// </summary>
        [Fact]
        public void AudioLinkToAnAttachmentSurvivesSaveAndOpen()
        {
            string sound = Path.Combine(m_Dir, "beep.wav");
            File.WriteAllBytes(sound, new byte[] { 82, 73, 70, 70, 1, 2, 3, 4 });
            Document loaded = SaveAndOpen(BookWithLinkedPen(sound, LinkType.MediaObject), "book.peb");
            Link link = loaded.Pages[0][0].Link;
            Assert.Equal(LinkType.AudioFile, link.LinkType);
            Assert.Equal(File.ReadAllBytes(sound), File.ReadAllBytes(((Attachment)link.LinkObject).Source.GetBLOBName()));
        }

        /// <summary>
        /// A file in the attachments pane that an object links to (Format > Link > CurrentAttachments) is
        /// one attachment of the book, saved and opened twice, and the link points at that one.
        /// </summary>
        [Fact]
        public void LinkedAttachmentIsListedOnceAfterSaveAndOpen()
        {
            string picture = Path.Combine(m_Dir, "red.png");
            File.WriteAllBytes(picture, new byte[] { 137, 80, 78, 71, 1, 2, 3 });
            Document loaded = SaveAndOpen(SaveAndOpen(BookWithLinkedPen(picture, LinkType.Attachment), "first.peb"), "second.peb");
            Assert.Single(loaded.Attachments);
            Assert.Same(loaded.Attachments[0], loaded.Pages[0][0].Link.LinkObject);
        }

        /// <summary>
        /// Video and Flash objects (Insert > Tpfmedia) each come back with their player, loaded with its file
        /// from the book, at the saved size and loop.
        /// </summary>
        [Fact]
        public void VideoAndFlashComeBackWithTheirPlayers()
        {
            IEBProperties properties = ServiceManager.GetEBConfigManager().GetProperties();
            properties.VideoControl = "1";
            properties.FlashControl = "1";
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
            Document loaded = SaveAndOpen(book, "book.peb");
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
