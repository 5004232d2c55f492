using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using EldeVel.GUI;
using Xunit;

namespace EldeVelGUI.Tests
{
    public class ExportImageSetupTests
    {
        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        // Shows the dialog with the caller's fields, lets edit change its boxes, then presses Ok.
        private static ExportImageSetup Run(Size size, int prop, System.Action<NumericUpDown, NumericUpDown> edit)
        {
            var dialog = new ExportImageSetup { m_nSize = size, m_nProp = prop, m_nSizeMode = 2, m_nScale = 50 };
            dialog.Show();
            edit(Field<NumericUpDown>(dialog, "numericUpDown3"), Field<NumericUpDown>(dialog, "numericUpDown4"));
            Field<Button>(dialog, "btnOk").PerformClick();
            return dialog;
        }

        [Fact]
        public void OkReturnsTheEditedSizeWithTheHeightKeptInProportion()
        {
            ExportImageSetup dialog = Run(new Size(800, 600), 1, (width, height) => width.Value = 400);

            Assert.Equal(DialogResult.OK, dialog.DialogResult);
            Assert.Equal(new Size(400, 300), dialog.m_nSize);
            Assert.Equal(2, dialog.m_nSizeMode);
            Assert.Equal(50, dialog.m_nScale);
            Assert.Equal(1, dialog.m_nProp);
        }

        [Fact]
        public void EmptyOrUnreadableEntriesAreRefusedAndTooSmallOnesRaisedToTheMinimum()
        {
            ExportImageSetup refused = Run(new Size(800, 600), 0, (width, height) => { width.Text = ""; height.Text = "abc"; });
            Assert.Equal(new Size(800, 600), refused.m_nSize);

            ExportImageSetup raised = Run(new Size(800, 600), 0, (width, height) => { width.Text = "10"; height.Text = "20"; });
            Assert.Equal(new Size(80, 60), raised.m_nSize);
        }
    }
}
