using System.Windows.Forms;
using EldeVel.Localization;
using EldeVel.Model;

namespace EldeVel
{
    /// <summary>
    /// Shows and edits the title, comments and author of the open book.
    /// </summary>
    public sealed class FileInformation : EldeVelDialog
    {
        private readonly Document m_Document;
        private readonly TextBox m_Title = new TextBox();
        private readonly TextBox m_Comments = new TextBox { Multiline = true, Height = 60 };
        private readonly TextBox m_Author = new TextBox();

        public FileInformation(Document document)
        {
            m_Document = document;
            Text = Locale.RemoveAmps(Locale.Tinftitlename);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            m_Title.Text = document.Title;
            m_Comments.Text = document.Comments;
            m_Author.Text = document.Author;
            DialogLayout.Build(this, new Control[] { m_Title, m_Comments, m_Author },
                               new[] { Locale.Tinftitle, Locale.Tinfcomments, Locale.Tinfauthor }, OK);
        }

        protected override void OK()
        {
            m_Document.Title = m_Title.Text;
            m_Document.Comments = m_Comments.Text;
            m_Document.Author = m_Author.Text;
            base.OK();
        }
    }

    /// <summary>Lays a dialog out as labelled rows with OK and Cancel below.</summary>
    internal static class DialogLayout
    {
        public static void Build(Form form, Control[] fields, string[] labels, System.Action ok)
        {
            var table = new TableLayoutPanel { ColumnCount = 2, Dock = DockStyle.Fill, Padding = new Padding(8), AutoSize = true };
            for (int i = 0; i < fields.Length; i++)
            {
                table.Controls.Add(new Label { Text = Locale.RemoveAmps(labels[i]), AutoSize = true, Anchor = AnchorStyles.Left }, 0, i);
                fields[i].Width = 240;
                table.Controls.Add(fields[i], 1, i);
            }
            var okButton = new Button { Text = Locale.RemoveAmps(Locale.Ok) };
            var cancelButton = new Button { Text = Locale.RemoveAmps(Locale.Cancel), DialogResult = DialogResult.Cancel };
            okButton.Click += delegate { ok(); };
            var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Dock = DockStyle.Fill };
            buttons.Controls.AddRange(new Control[] { cancelButton, okButton });
            table.Controls.Add(buttons, 1, fields.Length);
            form.Controls.Add(table);
            form.AcceptButton = okButton;
            form.CancelButton = cancelButton;
            form.AutoSize = true;
            form.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        }
    }
}
