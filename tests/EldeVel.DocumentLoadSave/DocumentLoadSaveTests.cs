using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using EldeVel.DocumentLoadSave;
using EldeVel.DocumentLoadSave.DocumentLoad;
using EldeVel.DocumentLoadSave.DocumentLoad.Clipboard;
using EldeVel.DocumentLoadSave.DocumentSave;
using EldeVel.DocumentLoadSave.DocumentSave.Clipboard;
using EldeVel.DocumentLoadSave.Exceptions;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Autoshapes;
using EldeVel.Model.Drawn;
using EldeVel.Model.Interface;
using EldeVel.Model.Settings;
using EldeVel.Model.SingletonRepository;
using EldeVel.Model.UndoRedo;
using EldeVel.Model.UndoRedo.Interface;
using Xunit;
using Pen = EldeVel.Model.Drawn.Pen;
using Utility = EldeVel.DocumentLoadSave.Utility;

namespace EldeVelDocumentLoadSave.Tests
{
    internal sealed class TestServices : IServicesFactory
    {
        public object CreateServiceOfType(Type pType)
        {
            if (pType == typeof(IUndoRedoStackService))
                return new UndoRedoStackService();
            return pType == typeof(IEBConfigManager) ? CommonConfiguration.EBConfigManager.Instance() : null;
        }
    }

    public class DocumentLoadSaveTests : IDisposable
    {
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public DocumentLoadSaveTests()
        {
            ServiceManager.Initialize(new TestServices());
            Directory.CreateDirectory(m_Dir);
        }

        public void Dispose()
        {
            Directory.Delete(m_Dir, true);
        }

        private static Document MakeBook()
        {
            var doc = new Document();
            var first = new Page();
            var pen = new Pen();
            pen.Points = new List<PointF> { new PointF(1, 2), new PointF(5, 8), new PointF(9, 3) };
            first.Add(pen);
            var line = new Line();
            line.AbstractLine = new AbstractLine(new PointF(-4, 0), new PointF(4, 2));
            first.Add(line);
            first.Add(new Text(new AbstractTextualObject(RTFFormater.GetRTFFromString("hello"))));
            var second = new Page();
            var square = new Square();
            square.CreateObject();
            square.Position = new PointF(30, 40);
            second.Add(square);
            doc.AddPage(first);
            doc.AddPage(second);
            return doc;
        }

        private static void AssertSameBook(Document pExpected, Document pActual)
        {
            Assert.Equal(pExpected.Pages.Count, pActual.Pages.Count);
            for (int i = 0; i < pExpected.Pages.Count; i++)
                AssertSameObjects(pExpected.Pages[i].ToList(), pActual.Pages[i].ToList());
        }

        private static void AssertSameObjects(List<ObjectWithProperties> pExpected, List<ObjectWithProperties> pActual)
        {
            Assert.Equal(pExpected.Select(o => o.GetType()), pActual.Select(o => o.GetType()));
            for (int i = 0; i < pExpected.Count; i++)
            {
                Assert.Equal(pExpected[i].Position, pActual[i].Position);
                Assert.Equal(pExpected[i].ID, pActual[i].ID);
                if (pExpected[i] is Pen)
                    Assert.Equal(((Pen)pExpected[i]).Points, ((Pen)pActual[i]).Points);
                if (pExpected[i] is Line)
                    Assert.Equal(((Line)pExpected[i]).AbstractLine.Point2, ((Line)pActual[i]).AbstractLine.Point2);
                if (pExpected[i] is FilledObject)
                    Assert.Equal(((FilledObject)pExpected[i]).Path.PathPoints, ((FilledObject)pActual[i]).Path.PathPoints);
                if (pExpected[i] is Text)
                    Assert.Equal(((Text)pExpected[i]).AbstractTextualObject.RTFText, ((Text)pActual[i]).AbstractTextualObject.RTFText);
            }
        }

        private Document SaveAndLoad(DocumentType pType, string pFileName)
        {
            Document book = MakeBook();
            string file = Path.Combine(m_Dir, pFileName);
            Assert.Equal(0, Utility.SaveDocument(pType, new DocumentSaveArgs(book, file, false), null));
            int result;
            Document loaded = Utility.LoadDocument(pType, new DocumentLoadArgs(file, false, m_Dir + Path.DirectorySeparatorChar), out result, null);
            Assert.Equal(0, result);
            AssertSameBook(book, loaded);
            return loaded;
        }

        [Fact]
        public void BookSavedAndOpenedAgainKeepsItsPagesAndObjects()
        {
            Document loaded = SaveAndLoad(DocumentType.Document_4_0, "book.peb");
            Assert.Equal(4000, loaded.Info.m_DocumentVersion);
        }

        [Fact]
        public void RecoveryFileRestoresTheBook()
        {
            SaveAndLoad(DocumentType.Recovery, "book.pe~");
        }

        [Fact]
        public void ObjectsCopiedToTheClipboardFormatPasteBack()
        {
            Document book = MakeBook();
            List<ObjectWithProperties> copied = book.Pages[0].ToList();
            var stream = new MemoryStream();
            ArrayListSerializer.Serialize(m_Dir, stream, copied);
            stream.Position = 0;

            AssertSameObjects(copied, ArrayListDeserializer.Deserialize(m_Dir, stream, book));
        }

        [Fact]
        public void DamagedFilesAreReportedAsLoadFailures()
        {
            string notZip = Path.Combine(m_Dir, "damaged.peb");
            File.WriteAllBytes(notZip, new byte[] { 1, 2, 3, 4, 5 });
            IDocumentLoad loader = Factory.GetDocumentLoader(DocumentType.Document_4_0);
            Assert.Throws<DocumentLoadException>(() => loader.Load(new DocumentLoadArgs(notZip, false, m_Dir)));
            int result;
            Assert.Null(Utility.LoadDocument(loader, new DocumentLoadArgs(notZip, false, m_Dir), out result, null));
            Assert.Equal(-2, result);

            string cut = Path.Combine(m_Dir, "cut.pe~");
            File.WriteAllText(cut, "<Document><Pages>");
            Assert.Null(Utility.LoadDocument(DocumentType.Recovery, new DocumentLoadArgs(cut, false, m_Dir), out result, null));
            Assert.NotEqual(0, result);
        }
    }
}
