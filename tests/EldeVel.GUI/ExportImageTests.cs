using System.Drawing;
using System.IO;
using EldeVel.Graphics;
using EldeVel.GUI;
using EldeVel.Model;
using Xunit;

namespace EldeVelGUI.Tests
{
    public class ExportImageTests
    {
        [Fact]
        public void ExportWritesOneImageOfTheSetSizeForEachPage()
        {
            string dir = Path.Combine(Path.GetTempPath(), "eldevel-export-" + Path.GetRandomFileName());
            var doc = new Document();
            doc.AddPage(new Page());
            doc.AddPage(new Page());
            using (var engine = new GDIEngine2())
            {
                var export = new ExportImage { Doc = doc, m_nTotalPages = 2, m_pEngine = engine, m_pDirName = dir, m_nCodec = 1, m_nQuality = 70, m_nSizeMode = 2, m_nSize = new Size(200, 150) };
                export.Export();
            }

            string[] files = Directory.GetFiles(dir);
            System.Array.Sort(files);
            Assert.Equal(new[] { "Page_1.jpg", "Page_2.jpg" }, System.Array.ConvertAll(files, Path.GetFileName));
            using (var image = Image.FromFile(files[1]))
                Assert.Equal(new Size(200, 150), image.Size);
            Directory.Delete(dir, true);
        }
    }
}
