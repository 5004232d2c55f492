/*
 * The recorder's settings dialog. It edits a copy of the recorder's parameters: video and sound
 * quality, frame rate (from a list or a custom value), the folder for temporary files, the video
 * format and the two minimize options, and shows how long the free space of that folder lasts.
 * OK hands the copy back through Param with Result set to OK; otherwise Result stays Cancel.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using CaptureRecord;
using ToolLocalizationCS;

namespace RecorderGDI
{
    public class ParametersDlg : Form
    {
        /// <summary>
        /// The values with sound come first; each value without sound is 3 above its value with
        /// sound.
        /// </summary>
        public enum Quality { Best, High, Normal, Best_no_sound, High_no_sound, Normal_no_sound }

        public enum CaptureMode { CM_Screen, CM_Window, CM_Region }

        /// <summary>
        /// The frame rates offered; nFrameRate is an index into this list.
        /// </summary>
        private static readonly int[] FrameRates = { 1, 2, 5, 10, 15, 20, 25, 30 };

        public MainForm.Parameters Param;
        public DialogResult Result = DialogResult.Cancel;

        private readonly MainForm m_Recorder;
        private readonly ComboBox cbQuality = new ComboBox(), cbFrameRate = new ComboBox(), cbFormat = new ComboBox();
        private readonly CheckBox chkCustom = new CheckBox(), chkMinRecStart = new CheckBox(), chkMinSysTray = new CheckBox();
        private readonly NumericUpDown numCustom = new NumericUpDown();
        private readonly TextBox txtTmpDir = new TextBox();
        private readonly Label lblRecTime = new Label();

        public ParametersDlg(MainForm.Parameters param, MainForm recorder)
        {
            Param = param.Clone();
            m_Recorder = recorder;

            Text = Locale.Settings;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(340, 290);

            cbQuality.DropDownStyle = cbFrameRate.DropDownStyle = cbFormat.DropDownStyle = ComboBoxStyle.DropDownList;
            cbQuality.Items.AddRange(new object[] { Locale.VAQ_High_wA, Locale.VAQ_Normal_wA, Locale.VAQ_Low_wA, Locale.VAQ_High, Locale.VAQ_Normal, Locale.VAQ_Low });
            cbQuality.SelectedIndex = Math.Max(0, Math.Min(Param.nVideoQuality, cbQuality.Items.Count - 1));
            foreach (int fps in FrameRates)
                cbFrameRate.Items.Add(fps.ToString());
            cbFrameRate.SelectedIndex = Math.Max(0, Math.Min(Param.nFrameRate, FrameRates.Length - 1));
            numCustom.Minimum = 1;
            numCustom.Maximum = 30;
            numCustom.Value = Math.Max(1, Math.Min(Param.nFPSCustom, 30));
            chkCustom.Text = Locale.Custom;
            chkCustom.Checked = Param.bFPSCustom;
            cbFormat.Items.AddRange(new object[] { Locale.FormatAVI, Locale.FormatWMV });
            cbFormat.SelectedIndex = (int)Param.nVideoFormat;
            txtTmpDir.Text = Param.szTmpDir;
            chkMinRecStart.Text = Locale.MinRecStart;
            chkMinRecStart.Checked = Param.bMinRecStart;
            chkMinSysTray.Text = Locale.MinSysTray;
            chkMinSysTray.Checked = Param.bMinSysTray;

            Button btnBrowse = new Button(), btnOK = new Button(), btnCancel = new Button();
            btnBrowse.Text = Locale.Brawse;
            btnOK.Text = Locale.Ok;
            btnCancel.Text = Locale.Cancel;
            btnBrowse.Click += btnBrowse_Click;
            btnOK.Click += btnOK_Click;
            btnCancel.Click += delegate { Close(); };
            AcceptButton = btnOK;
            CancelButton = btnCancel;

            Place(NewLabel(Locale.VAQuality), 10, 12, 110); Place(cbQuality, 120, 10, 210);
            Place(NewLabel(Locale.FrameRate), 10, 42, 110); Place(cbFrameRate, 120, 40, 60);
            Place(chkCustom, 190, 40, 80); Place(numCustom, 275, 40, 55);
            Place(NewLabel(Locale.VideoFormat), 10, 72, 110); Place(cbFormat, 120, 70, 210);
            Place(NewLabel(Locale.tmpFileDir), 10, 102, 320);
            Place(txtTmpDir, 10, 122, 235); Place(btnBrowse, 250, 120, 80);
            Place(lblRecTime, 10, 152, 320);
            Place(chkMinRecStart, 10, 180, 320); Place(chkMinSysTray, 10, 206, 320);
            Place(btnOK, 170, 250, 75); Place(btnCancel, 255, 250, 75);

            EventHandler changed = delegate { ShowRecTime(); };
            cbQuality.SelectedIndexChanged += changed;
            cbFrameRate.SelectedIndexChanged += changed;
            cbFormat.SelectedIndexChanged += changed;
            chkCustom.CheckedChanged += changed;
            numCustom.ValueChanged += changed;
            txtTmpDir.TextChanged += changed;
            ShowRecTime();
            EldeVel.Localization.RTLUtility.SetRightToLeft(this);
        }

        private static Label NewLabel(string text)
        {
            Label label = new Label();
            label.Text = text;
            return label;
        }

        private void Place(Control control, int x, int y, int width)
        {
            control.SetBounds(x, y, width, control.Height);
            Controls.Add(control);
        }

        /// <summary>
        /// Frames per second as chosen: the custom value when that box is ticked.
        /// </summary>
        private int Fps
        {
            get { return chkCustom.Checked ? (int)numCustom.Value : FrameRates[cbFrameRate.SelectedIndex]; }
        }

        private string TmpDir
        {
            get
            {
                string dir = txtTmpDir.Text;
                return dir.Length == 0 || dir.EndsWith(Path.DirectorySeparatorChar.ToString()) ? dir : dir + Path.DirectorySeparatorChar;
            }
        }

        /// <summary>
        /// Shows the recordable time as hours and minutes, from the recorder's estimate for the
        /// chosen settings; "-" while the folder does not exist.
        /// </summary>
        private void ShowRecTime()
        {
            numCustom.Enabled = chkCustom.Checked;
            cbFrameRate.Enabled = !chkCustom.Checked;
            string text = "-";
            if (Directory.Exists(TmpDir))
            {
                long minutes = cbFormat.SelectedIndex == (int)MainForm.Parameters.VideoFormat.WMV
                    ? m_Recorder.CalcRecTime_WMV(Param.nWMVProfile, Param.sWMVDefPIndex, cbQuality.SelectedIndex, TmpDir)
                    : m_Recorder.CalcRecTime(cbQuality.SelectedIndex, Fps, TmpDir);
                text = string.Format("{0}:{1:00}:00", minutes / 60, minutes % 60);
            }
            lblRecTime.Text = Locale.RecTime + " " + text;
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dlg = new FolderBrowserDialog())
            {
                dlg.SelectedPath = txtTmpDir.Text;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    txtTmpDir.Text = dlg.SelectedPath;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Param.nVideoQuality = cbQuality.SelectedIndex;
            Param.nFrameRate = cbFrameRate.SelectedIndex;
            Param.bFPSCustom = chkCustom.Checked;
            Param.nFPSCustom = (int)numCustom.Value;
            Param.nFps = Fps;
            Param.nVideoFormat = (MainForm.Parameters.VideoFormat)cbFormat.SelectedIndex;
            Param.szTmpDir = TmpDir;
            Param.bMinRecStart = chkMinRecStart.Checked;
            Param.bMinSysTray = chkMinSysTray.Checked;
            Result = DialogResult.OK;
            Close();
        }
    }
}
