using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EldeVel.Model;
using Extensibility;
using InkNote.Utility;
using Microsoft.Office.Core;
using Xunit;
using Excel = Microsoft.Office.Interop.Excel;
using Locale = ToolLocalizationCS.Locale;
using Pen = EldeVel.Model.Drawn.Pen;

namespace InkNoteTool.Tests
{
    /// <summary>Each test loads the add-in into an Excel stand-in as Office does.</summary>
    public class ConnectTests : IDisposable
    {
        private readonly string m_Config = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly Excel.Application m_Excel = new Excel.Application();
        private readonly Connect m_AddIn = new Connect();
        private Array m_Custom = new object[0];

        public ConnectTests()
        {
            // The add-in keeps its settings and the drawing tool's ink file under ApplicationData.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", m_Config);
            m_AddIn.OnConnection(m_Excel, ext_ConnectMode.ext_cm_Startup, new COMAddIn(), ref m_Custom);
        }

        public void Dispose()
        {
            if (Directory.Exists(m_Config))
                Directory.Delete(m_Config, true);
        }

        private static CommandBar Bar(Excel.Application app)
        {
            return app.CommandBars[Locale.InkAwareToolbarCaption];
        }

        /// <summary>Runs run; each modal window it opens is handed to answer and closed. Returns their titles.</summary>
        private static List<string> Answering(Action run, Action<Form> answer)
        {
            List<string> titles = new List<string>();
            using (Timer timer = new Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    {
                        titles.Add(f.Text);
                        answer(f);
                        f.Close();
                    }
                };
                timer.Start();
                run();
            }
            return titles;
        }

        private static IEnumerable<T> All<T>(Control c)
        {
            return c.Controls.Cast<Control>().SelectMany(x => All<T>(x)).Concat(c.Controls.OfType<T>());
        }

        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void InsertCommand_WithoutDrawingTool_ReportsItAndPlacesNothing(int button)
        {
            List<string> titles = Answering(((CommandBarButton)Bar(m_Excel).Controls[button]).Execute, f => { });

            Assert.Equal(new[] { Locale.InkAwareMsgCaption }, titles);
            Assert.Empty(((Excel.Worksheet)m_Excel.ActiveSheet).Shapes.Items);
            Assert.Null(m_Excel.ActiveCell.FormulaR1C1);
        }

        [Fact]
        public void Settings_PickFromList_IsKeptForTheNextSession()
        {
            Answering(((CommandBarButton)Bar(m_Excel).Controls[3]).Execute, f =>
            {
                All<RadioButton>(f).Last().Checked = true;
                ((Button)f.AcceptButton).PerformClick();
            });
            m_AddIn.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref m_Custom);

            Consts.GetInstance().LoadConfigurationFromFile(Consts.GetInstance().GetFullFileName());
            Assert.Equal(5, Consts.GetInstance().GetIntValue("nTextSelect"));
        }

        [Fact]
        public void Toolbar_DockAndVisibility_AreRestoredAtNextConnection()
        {
            Bar(m_Excel).Position = MsoBarPosition.msoBarLeft;
            Bar(m_Excel).Visible = false;
            Bar(m_Excel).Left = 40;
            m_AddIn.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref m_Custom);
            Assert.Null(Bar(m_Excel));

            Excel.Application next = new Excel.Application();
            new Connect().OnConnection(next, ext_ConnectMode.ext_cm_Startup, new COMAddIn(), ref m_Custom);

            Assert.Equal(MsoBarPosition.msoBarLeft, Bar(next).Position);
            Assert.False(Bar(next).Visible);
            Assert.Equal(40, Bar(next).Left);
        }

        /// <summary>
        /// The drawing tool's half (saving its transparent page) and the add-in's half (loading it
        /// into the sheet), without the window message between them.
        /// </summary>
        [Fact]
        public void InkSavedByDrawingTool_IsPlacedInSheetAsOneGroup()
        {
            Directory.CreateDirectory(Path.Combine(m_Config, "Lorvolin", "InkNote"));
            Document doc = new Document();
            Page page = new Page { Caption = "Transparent" };
            foreach (int y in new[] { 10, 40 })
            {
                Pen pen = new Pen();
                pen.Points = new List<PointF> { new PointF(0, y), new PointF(30, y + 5), new PointF(60, y) };
                page.Add(pen);
            }
            // The drawing tool's first ten pages are its own; the ink is on the page after them.
            for (int i = 0; i < 10; i++)
                doc.InsertPage(new Page(), i);
            doc.InsertPage(page, 10);
            Assert.Equal(InkAwareReturnCode.Done, InkAwareInterop.SaveDocument(doc));

            INKAWAREINFO info = new INKAWAREINFO();
            PointF[] pts = null;
            int ret = 0;
            Answering(() => ret = InkAwareInterop.GetShapeData(ref info, ref pts, new ExcelObj(m_Excel) { Version = 14 }), f => { });

            Assert.Equal(1, ret);
            Excel.Shape group = Assert.Single(((Excel.Worksheet)m_Excel.ActiveSheet).Shapes.Items);
            Assert.Equal(2, group.GroupItems.Count);
            Assert.Equal(MsoTriState.msoTrue, group.Visible);
            Assert.All(group.GroupItems, s => Assert.Equal(3, s.Points.Count));
        }
    }
}
