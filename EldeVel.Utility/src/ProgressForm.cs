/*
 * Runs a caller-supplied callback while showing progress, and keeps the callback's result or
 * exception for the caller to read after the form closes. OnLoad clips the window to a 1x1 region
 * so it is effectively invisible, then starts a short timer that runs the callback on the UI
 * thread, passing the form itself so the callback can report progress. SetProgress extrapolates
 * the elapsed time to the whole job and unclips the window only when the job looks slow. After the
 * callback returns or throws, the form closes itself. Setting the job label reduces it to a file
 * name, shortened with "..." to fit.
 */
using EldeVel.Localization;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace EldeVel.Utility
{
    public class ProgressForm : Form, IProgressForm
    {
        /// <summary>
        /// Used both as the projected-duration limit in SetProgress and as the show timer's
        /// interval, in milliseconds.
        /// </summary>
        private const int timeTrashValue = 700;

        public delegate object ProgressCallBack(IProgressForm sender, object args);

        public Label m_jobName;
        public ProgressBar m_jobProgress;
        /// <summary>
        /// Holds the callback's return value; it stays null if the callback throws or is null.
        /// </summary>
        public object m_ReturnParams;
        private readonly ProgressCallBack m_CallBack;
        private Container components;
        private Exception m_Exception;
        private bool m_Hided;
        private readonly object m_CallbackArgs;
        private readonly Timer m_ShowTimer;
        private readonly Timer m_StartTimer;
        private DateTime m_Start;
        private Delegate showDel;

        public ProgressBar JobProgress
        {
            get
            {
                return m_jobProgress;
            }
        }

        public Label JobName
        {
            get
            {
                return m_jobName;
            }
        }

        public string FormTitle
        {
            get { return Text; }
            set { Text = value; }
        }

        public Exception Exception
        {
            get { return m_Exception; }
            set { m_Exception = value; }
        }

        public void SetWmShowHideDelegate(Delegate del)
        {
            showDel = del;
        }

        private void ProgressForm_VisibleChanged(object sender, EventArgs e)
        {
            if (showDel != null)
            {
                // DynamicInvoke passes Visible as the only argument, so the delegate must take a
                // single bool parameter.
                showDel.DynamicInvoke(Visible);
            }
        }

        public void HideProgressForm()
        {
            m_Hided = true;
            // The window stays open but is clipped to one pixel, so it is not seen;
            // ShowProgressForm restores the full region.
            Region = new Region(new Rectangle(0, 0, 1, 1));
            Application.DoEvents();
        }

        public void SetProgress(int newValue)
        {
            // A value of 0 only restarts the clock that the slowness check measures from.
            if (newValue == 0)
            {
                m_Start = DateTime.Now;
                return;
            }

            if (newValue != m_jobProgress.Value)
            {
                if (m_Hided)
                {
                    DateTime dt = DateTime.Now;
                    TimeSpan span = dt - m_Start;
                    // Elapsed time is scaled to a value of 100 to project the whole job's length:
                    // 400 ms at value 50 gives 800, which is over 700, so the form is shown; 100
                    // ms at value 20 gives 500, so it stays hidden.
                    double totalMsPerValue = (span.TotalMilliseconds * 100) / ((double)newValue);

                    if (totalMsPerValue > timeTrashValue)
                        ShowProgressForm();
                }

                m_jobProgress.Value = newValue;
                // The callback runs on the UI thread, so pumping messages here is what lets the
                // bar repaint.
                Application.DoEvents();
            }
        }

        public void ShowProgressForm()
        {
            if (m_Hided)
            {
                Region = new Region(new Rectangle(0, 0, Width, Height));
                m_Hided = false;
                Application.DoEvents();
            }
        }

        public void UpdateAll()
        {
            Application.DoEvents();
        }

        public ProgressForm(ProgressCallBack callback, object args)
        {
            InitializeComponent();
            RTLUtility.SetRightToLeft(this);
            m_Hided = true;
            m_ReturnParams = null;
            m_Exception = null;
            m_CallbackArgs = args;
            m_CallBack = callback;
            m_StartTimer = new Timer();
            m_StartTimer.Enabled = false;
            m_StartTimer.Interval = 10;
            m_StartTimer.Tick += new System.EventHandler(m_StartTimer_Tick);
            m_ShowTimer = new Timer();
            m_ShowTimer.Enabled = false;
            m_ShowTimer.Interval = timeTrashValue;
            m_ShowTimer.Tick += new System.EventHandler(m_ShowTimer_Tick);
            // Sets a start time in case the callback never calls SetProgress(0).
            m_Start = DateTime.Now;
            this.VisibleChanged+=new EventHandler(ProgressForm_VisibleChanged);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Starts clipped so that quick jobs never flash a window.
            Region = new Region(new Rectangle(0, 0, 1, 1));
            m_ShowTimer.Enabled = true;
            m_StartTimer.Enabled = true;
            m_ReturnParams = null;
        }

        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(EldeVel.Utility.ProgressForm));
            this.m_jobProgress = new System.Windows.Forms.ProgressBar();
            this.m_jobName = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_jobProgress
            // 
            this.m_jobProgress.Location = new System.Drawing.Point(8, 53);
            this.m_jobProgress.Name = "m_jobProgress";
            this.m_jobProgress.Size = new System.Drawing.Size(336, 24);
            this.m_jobProgress.TabIndex = 0;
            // 
            // m_jobName
            // 
            this.m_jobName.Location = new System.Drawing.Point(8, 20);
            this.m_jobName.Name = "m_jobName";
            this.m_jobName.Size = new System.Drawing.Size(336, 15);
            this.m_jobName.TabIndex = 1;
            this.m_jobName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_jobName.TextChanged += new System.EventHandler(this.m_jobName_TextChanged);
            // 
            // ProgressForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(354, 112);
            this.ControlBox = false;
            this.Controls.Add(this.m_jobName);
            this.Controls.Add(this.m_jobProgress);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProgressForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ProgressForm";
            this.ResumeLayout(false);

        }

        private void m_jobName_TextChanged(object sender, EventArgs e)
        {
            Graphics g = m_jobName.CreateGraphics();
            // Setting Text here raises this handler again, but the second pass finds a plain name
            // that already fits.
            m_jobName.Text = Path.GetFileName(m_jobName.Text);
            string s = Path.GetFileName(m_jobName.Text);
            SizeF stringSize = g.MeasureString(s, m_jobName.Font);
            int width = (int)stringSize.Width;

            if (m_jobName.Width < width)
            {
                string fileName = Path.GetFileNameWithoutExtension(m_jobName.Text);
                string fileExtention = Path.GetExtension(m_jobName.Text);
                // Drops one character at a time from the name, keeping the extension:
                // "report_final.xlsx" may become "report_fi....xlsx".
                while ((int)g.MeasureString(fileName + "..." + fileExtention, m_jobName.Font).Width > m_jobName.Width)
                    fileName = fileName.Substring(0, fileName.Length - 1);

                m_jobName.Text = fileName + "..." + fileExtention;
            }
            g.Dispose();
        }

        private void m_ShowTimer_Tick(object sender, EventArgs e)
        {
            m_ShowTimer.Enabled = false;
            if (!m_Hided)
                Region = new Region(new Rectangle(0, 0, Width, Height));
        }

        private void m_StartTimer_Tick(object sender, EventArgs e)
        {
            // Disabled first so the callback runs only once.
            m_StartTimer.Enabled = false;
            Cursor = Cursors.WaitCursor;
            m_Exception = null;
            try
            {
                if (m_CallBack != null)
                {
                    m_ReturnParams = m_CallBack(this, m_CallbackArgs);
                }
            }
            catch (Exception ex)
            {
                ExceptionService.Instance.HandleException("There was an error at callback function execution.", ex);
                m_Exception = ex;
            }
            // Closes on success and on failure alike; the caller tells the two apart by Exception.
            this.Close();
        }
    }
}
