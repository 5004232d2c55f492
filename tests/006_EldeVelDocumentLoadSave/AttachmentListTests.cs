using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using EldeVel.DocumentLoadSave;
using EldeVel.DocumentLoadSave.DocumentLoad;
using EldeVel.DocumentLoadSave.DocumentSave;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Model.SingletonRepository;
using EldeVel.Utility;
using Xunit;
using Pen = EldeVel.Model.Drawn.Pen;
using Utility = EldeVel.DocumentLoadSave.Utility;

namespace EldeVelDocumentLoadSave.Tests
{
    public class AttachmentListTests : IDisposable
    {
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public AttachmentListTests()
        {
            ServiceManager.Initialize(new TestServices());
            Directory.CreateDirectory(m_Dir);
        }

        public void Dispose()
        {
            Directory.Delete(m_Dir, true);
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
        /// A file in the attachments pane that an object links to (Format > Link > CurrentAttachments) is
        /// one attachment of the book, saved and opened twice, and the link points at that one.
        /// </summary>
        [Fact]
        public void LinkedAttachmentIsListedOnceAfterSaveAndOpen()
        {
            string picture = Path.Combine(m_Dir, "red.png");
            File.WriteAllBytes(picture, new byte[] { 137, 80, 78, 71, 1, 2, 3 });
            var book = new Document();
            var page = new Page();
            var pen = new Pen();
            pen.Points = new List<PointF> { new PointF(1, 2), new PointF(9, 3) };
            pen.Link = new Link(LinkType.Attachment, book.AddAttachment(picture));
            page.Add(pen);
            book.AddPage(page);

            Document loaded = SaveAndOpen(SaveAndOpen(book, "first.peb"), "second.peb");
            Assert.Single(loaded.Attachments);
            Assert.Same(loaded.Attachments[0], loaded.Pages[0][0].Link.LinkObject);
        }
    }
}
