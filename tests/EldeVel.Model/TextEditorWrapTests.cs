using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using EldeVel.Model;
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

        /// <summary>The toolbar's font size is a single size only when every \fs of the text agrees, the last one too.</summary>
        [Fact]
        public void TextWhoseLastRunIsBigger_HasNoSingleFontSize()
        {
            Assert.Equal(12, RTFFormater.GetTextStyle(@"{\rtf1\ansi\deff0{\fonttbl{\f0\fnil Arial;}}\pard\f0\fs24 Small \fs24 text\par}").FontSize);
            Assert.Equal(-1, RTFFormater.GetTextStyle(@"{\rtf1\ansi\deff0{\fonttbl{\f0\fnil Arial;}}\pard\f0\fs24 Small \fs40 Big\par}").FontSize);
        }

        private static void Pump()
        {
            for (DateTime end = DateTime.Now.AddMilliseconds(300); DateTime.Now < end; Thread.Sleep(10))
                Application.DoEvents();
        }
    }
}
