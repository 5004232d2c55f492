using System.Drawing;
using System.IO;
using System.Linq;
using EldeVel.DocumentLoadSave;
using EldeVel.DocumentLoadSave.DocumentLoad;
using EldeVel.DocumentLoadSave.DocumentSave;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Autoshapes;
using EldeVel.Model.SingletonRepository;
using Xunit;
using Utility = EldeVel.DocumentLoadSave.Utility;

namespace EldeVelDocumentLoadSave.Tests
{
    public class ShapeOutlineTests
    {
        [Fact]
        public void ShapeOpenedAgainKeepsItsOutline()
        {
            ServiceManager.Initialize(new TestServices());
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), file = Path.Combine(dir, "shape.peb");
            Directory.CreateDirectory(dir);
            var circle = new Circle();
            circle.CreateObject();
            circle.Position = new PointF(30, 40);
            var page = new Page();
            page.Add(circle);
            var book = new Document();
            book.AddPage(page);
            Assert.Equal(0, Utility.SaveDocument(DocumentType.Document_4_0, new DocumentSaveArgs(book, file, false), null));
            int result;
            Document loaded = Utility.LoadDocument(DocumentType.Document_4_0, new DocumentLoadArgs(file, false, dir + Path.DirectorySeparatorChar), out result, null);
            Directory.Delete(dir, true);

            var shape = (FilledObject)loaded.Pages[0].First();
            Assert.Equal(circle.Path.PathPoints, shape.Path.PathPoints);
            Assert.Equal(circle.Parts.Count, shape.Parts.Count);
            Assert.Equal(circle.Position, shape.Position);
        }
    }
}
