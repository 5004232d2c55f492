using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text.RegularExpressions;
using EldeVel.Graphics;
using EldeVel.GUI;
using EldeVel.Model;
using EldeVel.Model.Interface;
using PdfSharp.Pdf.IO;
using Xunit;

namespace EldeVelGUI.Tests
{
    public class ExportHTMLAndPDFTests : System.IDisposable
    {
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "eldevel-export-" + Path.GetRandomFileName());
        private readonly Document m_Doc = new Document();
        private readonly GDIEngine2 m_Engine = new GDIEngine2();

        public ExportHTMLAndPDFTests()
        {
            m_Doc.AddPage(new Page());
            m_Doc.AddPage(new Page());
        }

        public void Dispose()
        {
            m_Engine.Dispose();
            Directory.Delete(m_Dir, true);
        }

        /// <summary>Answers every property read on T with the value given (the controller's ActiveView, the view's Engine).</summary>
        private sealed class Answer<T> : RealProxy
        {
            private readonly object m_Value;
            public Answer(object value) : base(typeof(T)) { m_Value = value; }
            public override IMessage Invoke(IMessage msg)
            {
                return new ReturnMessage(m_Value, null, 0, null, (IMethodCallMessage)msg);
            }
        }

        [Fact]
        public void HTMLLinksEachPageToItsImageAndThumbnail()
        {
            var export = new ExportHTML { Doc = m_Doc, m_nTotalPages = 2, m_pEngine = m_Engine, m_pDirName = m_Dir, m_nScaleI = 100, m_nScaleT = 20 };
            export.Export();

            string index = File.ReadAllText(Path.Combine(m_Dir, "index.html"));
            for (int n = 1; n <= 2; n++)
            {
                Assert.Contains("page_" + n + ".html", index);
                string page = File.ReadAllText(Path.Combine(m_Dir, "page_" + n + ".html"));
                string image = Regex.Match(page, "<img src=\"([^\"]+)\"").Groups[1].Value;
                Assert.Equal("img_" + n + ".png", image);
                Assert.True(File.Exists(Path.Combine(m_Dir, image)));
                Assert.True(File.Exists(Path.Combine(m_Dir, "thumb_" + n + ".png")));
            }
        }

        [Fact]
        public void PDFHasAPageForEachBookPageBesideTheBook()
        {
            var view = (IView)new Answer<IView>(m_Engine).GetTransparentProxy();
            m_Doc.Filename = Path.Combine(m_Dir, "book.peb");
            Directory.CreateDirectory(m_Dir);
            using (var export = new ExportPDF { Doc = m_Doc, m_nTotalPages = 2, m_pPresenter = (IController)new Answer<IController>(view).GetTransparentProxy() })
            {
                export.Show();
                export.Export();
            }

            using (var pdf = PdfReader.Open(Path.Combine(m_Dir, "book.pdf"), PdfDocumentOpenMode.Import))
                Assert.Equal(2, pdf.PageCount);
        }
    }
}
