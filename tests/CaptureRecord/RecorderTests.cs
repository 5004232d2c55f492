using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using CaptureRecord;
using Xunit;

namespace CaptureRecord.Tests
{
    public class RecorderTests
    {
        private static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        private static void Pump(int milliseconds)
        {
            for (DateTime end = DateTime.Now.AddMilliseconds(milliseconds); DateTime.Now < end; Thread.Sleep(10))
                Application.DoEvents();
        }

        /// <summary>
        /// Reads an AVI file's frame width and the number of video chunks in its index that hold
        /// a picture.
        /// </summary>
        private static int CountFrames(string aviFile, out int width)
        {
            using (BinaryReader r = new BinaryReader(File.OpenRead(aviFile)))
            {
                Assert.Equal("RIFF", Encoding.ASCII.GetString(r.ReadBytes(4)));
                r.ReadInt32();
                Assert.Equal("AVI ", Encoding.ASCII.GetString(r.ReadBytes(4)));
                r.BaseStream.Position = 64;   // dwWidth in the main header
                width = r.ReadInt32();
                int frames = 0;
                r.BaseStream.Position = 12;
                while (r.BaseStream.Position + 8 <= r.BaseStream.Length)
                {
                    string id = Encoding.ASCII.GetString(r.ReadBytes(4));
                    int size = r.ReadInt32();
                    if (id == "LIST")
                    {
                        r.ReadInt32();
                        r.BaseStream.Position += size - 4 + (size & 1);
                    }
                    else if (id == "idx1")
                    {
                        for (int n = size / 16; n > 0; n--)
                        {
                            string chunk = Encoding.ASCII.GetString(r.ReadBytes(4));
                            r.ReadBytes(8);
                            if (chunk == "00dc" && r.ReadInt32() > 0)
                                frames++;
                        }
                    }
                    else
                        r.BaseStream.Position += size + (size & 1);
                }
                return frames;
            }
        }

        [Fact]
        public void RecordingTheScreenWritesAnAviWithFrames()
        {
            using (MainForm form = new MainForm())
            {
                form.Show();
                Pump(300);   // the load timer picks the folder for temporary files
                ((Button)Field(form, "btnCaptureScreen")).PerformClick();
                Pump(2500);
                form.GetType().GetMethod("btnPause_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { form, EventArgs.Empty });
                ((Thread)Field(form, "backgroundThread")).Join(5000);
                string aviFile = (string)Field(form, "szTmpAviFilePath");
                form.prepareStop(false);

                int width;
                Assert.True(CountFrames(aviFile, out width) >= 2);
                Assert.Equal(((Rectangle)Field(form, "rFrame")).Width, width);
                form.DeleteTmpFiles(false, false);
            }
        }

        [Fact]
        public void WmvCopiedOverALargerFileLeavesNoOldBytesBehind()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + "/";
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(dir + "video0.wmv", new byte[] { 1, 2, 3 });
            File.WriteAllBytes(dir + "take.wmv", new byte[100]);
            using (MainForm form = new MainForm())
            {
                form.GetType().GetField("szSessionDir", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, dir);
                Assert.Equal(1, form.StartConvertionForWMV(dir + "take.wmv"));
                Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(dir + "take.wmv"));
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void CaptureRectanglePartlyOffEveryScreenIsWhiteOutsideThem()
        {
            Rectangle desk = SystemInformation.VirtualScreen;
            using (Form red = new Form())
            {
                red.FormBorderStyle = FormBorderStyle.None;
                red.StartPosition = FormStartPosition.Manual;
                red.Bounds = new Rectangle(desk.Left, desk.Top, 100, 100);
                red.BackColor = Color.Red;
                red.TopMost = true;
                red.Show();
                Pump(300);
                using (Bitmap bmp = new ScreenCapture().CaptureScreenPart(desk.Left - 20, desk.Top - 20, 60, 60))
                {
                    Assert.Equal(0xFFFFFF, bmp.GetPixel(5, 5).ToArgb() & 0xFFFFFF);
                    Assert.Equal(0xFF0000, bmp.GetPixel(40, 40).ToArgb() & 0xFFFFFF);
                }
            }
        }

        [Fact]
        public void HighlightFrameOverOneScreenIsTrimmedToItsWorkingArea()
        {
            Rectangle work = Screen.PrimaryScreen.WorkingArea;
            using (FormFrame frame = new FormFrame())
            {
                frame.SetFrame(work.Right - 50, work.Bottom - 40, 100, 100);
                Rectangle r = Rectangle.Empty;
                frame.GetFrame(ref r);
                Assert.Equal(new Rectangle(work.Right - 50, work.Bottom - 40, 50, 40), r);
            }
        }

        [Fact]
        public void SettingsTakenWithOkAreKeptInTheConfiguration()
        {
            using (MainForm form = new MainForm())
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer())
            {
                timer.Interval = 100;
                timer.Tick += delegate
                {
                    foreach (Form open in Application.OpenForms)
                    {
                        if (!(open is RecorderGDI.ParametersDlg))
                            continue;
                        timer.Stop();
                        foreach (Control c in open.Controls)
                            if (c is ComboBox && ((ComboBox)c).Items.Contains("10"))
                                ((ComboBox)c).SelectedItem = "10";
                        ((Button)open.AcceptButton).PerformClick();
                        return;
                    }
                };
                form.Show();
                Pump(300);   // the load timer picks the folder for temporary files
                timer.Start();
                form.Action_Settings();
                Assert.Equal(10, Consts.GetInstance().GetIntValue("nFps"));
            }
        }

        [Fact]
        public void SettingsFileWithARepeatedEntryFallsBackToTheDefaults()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<Consts><config><nFps Value=\"9\"/><nVideoQuality Value=\"1\"/><nVideoQuality Value=\"2\"/></config></Consts>");
            Consts.GetInstance().LoadConfigurationFromFile(file);
            File.Delete(file);
            Assert.Equal(5, Consts.GetInstance().GetIntValue("nFps"));
            Assert.Equal(4, Consts.GetInstance().GetIntValue("nVideoQuality"));
        }
    }
}
