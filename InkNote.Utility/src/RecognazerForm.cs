using System;
using System.Windows.Forms;

namespace InkNote.Utility
{
    /// <summary>
    /// Lets the user pick one of the recognizer's candidate strings; OK returns it in
    /// SelectedString, Cancel leaves it empty.
    /// </summary>
    public class RecognazerForm : Form
    {
        private readonly ListBox m_List = new ListBox();

        public RecognazerForm(string[] strList)
        {
            Text = ToolLocalizationCS.Locale.InkAwareMsgCaption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new System.Drawing.Size(240, 190);
            m_List.SetBounds(8, 8, 224, 140);
            m_List.Items.AddRange(strList);
            m_List.SelectedIndex = 0;
            m_List.DoubleClick += (s, e) => { DialogResult = DialogResult.OK; };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            ok.SetBounds(76, 156, 75, 25);
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            cancel.SetBounds(157, 156, 75, 25);
            Controls.AddRange(new Control[] { m_List, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public string SelectedString
        {
            get { return DialogResult == DialogResult.OK ? (string)m_List.SelectedItem ?? "" : ""; }
        }
    }
}
