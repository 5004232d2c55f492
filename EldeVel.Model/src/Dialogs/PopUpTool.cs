/*
 * Shows a PopUpMenu docked at the top of a small fixed tool window that stays out of the taskbar
 * and is placed by its caller. The constructor builds the controls and then replaces the designer
 * caption with the localized one. WndProc calls the menu's HideChar whenever a non-client
 * left-button press arrives.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using EldeVel.Localization;

namespace EldeVel.Model.Dialogs
{
    /// <summary>
    /// Floating tool window that hosts the pop-up menu.
    /// </summary>
    public class PopUpTool : System.Windows.Forms.Form
    {
        /// <summary>
        /// Variable of class PopUpMenu
        /// </summary>
        public EldeVel.Model.Dialogs.PopUpMenu popUpMenu1;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public PopUpTool()
        {
            // InitializeComponent must run first because it creates popUpMenu1 and sets a fixed
            // Text, which SetLocalization then overwrites.
            InitializeComponent();
            SetLocalization();
            SetStyle(ControlStyles.Selectable, false);
            
        }
        

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);

        }
        /// <summary>
        /// Override of WndProc, to handle with window messages
        /// </summary>
        /// <param name="m">Windows message</param>
        protected override void WndProc(ref Message m)
        {
            switch(m.Msg)
            {
                // HideChar runs before base handling, and the message is still passed on, so the
                // press keeps its normal title-bar behavior such as dragging.
                case 0xA1:          // WM_NCLBUTTONDOWN
                    this.popUpMenu1.HideChar();
                    break;
            }
            base.WndProc(ref m);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.popUpMenu1 = new EldeVel.Model.Dialogs.PopUpMenu();
            this.SuspendLayout();
            // 
            // popUpMenu1
            // 
            this.popUpMenu1.Dock = System.Windows.Forms.DockStyle.Top;
            this.popUpMenu1.Location = new System.Drawing.Point(0, 0);
            this.popUpMenu1.Name = "popUpMenu1";
            this.popUpMenu1.Size = new System.Drawing.Size(610, 40);
            this.popUpMenu1.TabIndex = 0;
            // 
            // PopUpTool
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(610, 37);
            this.Controls.Add(this.popUpMenu1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PopUpTool";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "PopUpTool";
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Sets localization for PopUpTool form
        /// </summary>
        private void SetLocalization()
        {
            this.Text = Locale.PopupTool;
        }
    }
}
