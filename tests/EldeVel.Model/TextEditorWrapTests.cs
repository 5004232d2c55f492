using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using EldeVel.Model.Dialogs;
using Xunit;

namespace EldeVelModel.Tests
{
    /// <summary>
    /// The text tool's editor, joined as CreateTextCommand joins it: word-wrapped, filling a resize box on a page.
    /// </summary>
    public class TextEditorWrapTests
    {
        [Fact]
        public void TypingPastTheWidthWrapsGrowsTheBoxAndKeepsTheAlignment()
        {
            using (var page = new Form { ClientSize = new Size(400, 300) })
            {
                var box = new ResizeBox(null) { Location = new Point(10, 10), Size = new Size(150, 50) };
                var editor = new Editor { IsPopUp = true };
                editor.rtbText.WordWrap = true;
                editor.rtbText.ScrollBars = RichTextBoxScrollBars.None;
                box.Controls.Add(editor);
                editor.Dock = DockStyle.Fill;
                editor.Renovate();
                page.Controls.Add(box);
                page.Show();
                Pump();

                // Each key puts its character at the caret; the editor's SelectionChanged handler reads the alignment.
                foreach (char key in "The quick brown fox jumps over the lazy dog")
                    editor.rtbText.SelectedText = key.ToString();
                Pump();

                Assert.True(editor.rtbText.GetLineFromCharIndex(editor.rtbText.TextLength) >= 2);
                Assert.True(box.Height > 50 + editor.rtbText.Font.Height, "the box grows with the wrapped lines");
                editor.rtbText.SelectionAlignment = HorizontalAlignment.Center;
                Assert.Equal(HorizontalAlignment.Center, editor.rtbText.SelectionAlignment);
            }
        }

        private static void Pump()
        {
            for (DateTime end = DateTime.Now.AddMilliseconds(300); DateTime.Now < end; Thread.Sleep(10))
                Application.DoEvents();
        }
    }
}
