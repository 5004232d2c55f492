using System;
using System.Windows.Forms;
using InkNote.Utility;
using Locale = ToolLocalizationCS.Locale;

namespace InkNoteTool
{
    /// <summary>
    /// The add-in's settings: the recognition language, and whether recognized text is taken
    /// as is or picked from a list of candidates. OK keeps them in the add-in's configuration.
    /// </summary>
    public class SettingForm : Form
    {
        /// <summary>Candidates asked of the recognizer when the user picks from a list.</summary>
        private const int MAX_ALTERNATIVES = 5;
        private readonly ComboBox m_Language = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly RadioButton m_Auto = new RadioButton();
        private readonly RadioButton m_FromList = new RadioButton();

        public SettingForm()
        {
            Text = Locale.InkAwareSettingFormTitle;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new System.Drawing.Size(300, 200);

            Label language = new Label { Text = Locale.InkAwareLanguageSelect };
            language.SetBounds(8, 8, 284, 20);
            m_Language.SetBounds(8, 30, 284, 24);
            m_Language.Items.AddRange(InkAwareInterop.GetLanguageList());
            m_Language.SelectedItem = InkAwareInterop.GetLanguageName(Consts.GetInstance().GetIntValue("Language"));

            GroupBox textSelect = new GroupBox { Text = Locale.InkAwareTextSelect };
            textSelect.SetBounds(8, 62, 284, 90);
            m_Auto.Text = Locale.InkAwareTextSelectAuto;
            m_Auto.SetBounds(10, 22, 264, 24);
            m_FromList.Text = Locale.InkAwareTextSelectFromList;
            m_FromList.SetBounds(10, 52, 264, 24);
            textSelect.Controls.AddRange(new Control[] { m_Auto, m_FromList });
            m_Auto.Checked = Consts.GetInstance().GetIntValue("nTextSelect") == 1;
            m_FromList.Checked = !m_Auto.Checked;

            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            ok.SetBounds(136, 166, 75, 25);
            ok.Click += OK_Click;
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            cancel.SetBounds(217, 166, 75, 25);
            Controls.AddRange(new Control[] { language, m_Language, textSelect, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        private void OK_Click(object sender, EventArgs e)
        {
            if (m_Language.SelectedItem != null)
            {
                Consts.GetInstance().SetValue("Language", InkAwareInterop.GetLanguageLCID((string)m_Language.SelectedItem));
            }
            Consts.GetInstance().SetValue("nTextSelect", m_Auto.Checked ? 1 : MAX_ALTERNATIVES);
        }
    }
}
