/*
 * Shows an about box that centres itself on the main form, swaps in localized texts and, on load,
 * fills a two-column list with the name and version of each .dll and .exe in the application base
 * directory. GetfileInfo tries up to four sources per file, in order: the file version of a
 * matching module loaded in this process, then the managed assembly version, then the product
 * version from the native Win32 version resource, and finally a row with no version. Enter or
 * Escape closes the dialog, and Ctrl+C or Ctrl+Insert copies the selected rows. The form icon is
 * painted by hand inside a label.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using EldeVel.Localization;

using Win32Interop;
using static Win32Interop.Win32Types;
using System.Runtime.InteropServices;

namespace EldeVel
{
    /// <summary>
    /// About box. It lists the version of each .dll and .exe in the application folder, apart from
    /// excluded names.
    /// </summary>
    public sealed class AboutDialog : Form
    {
        private Button btnOk;
        private System.Windows.Forms.Label lblVersion;
        private System.Windows.Forms.Label lblCopyright;
        private System.Windows.Forms.Label lblIcon;
        private System.Windows.Forms.ColumnHeader columnFile;
        private System.Windows.Forms.ColumnHeader columnVersion;
        private System.Windows.Forms.ListView listViewFileVersions;
        /// <summary>
        /// Set once in the constructor from the icon that InitializeComponent loaded from
        /// resources; if it is null, lblIcon_Paint draws nothing.
        /// </summary>
        private readonly Icon m_AboutIcon;

        #region Constructor
        /// <summary>
        /// mainForm must not be null, because its DesktopBounds are read to place the dialog.
        /// </summary>
        public AboutDialog(Form mainForm)
        {
            // Must run first, because the centring below reads this.Width and this.Height, which
            // take their values from the designer's ClientSize.
            InitializeComponent();
            RTLUtility.SetRightToLeft(this);

            // Without Manual, the Location assigned below would not be used for placing the form.
            StartPosition = FormStartPosition.Manual;
            int ctrWidth,ctrHeight;
            // The dialog is centred on the main form's desktop bounds, not on the screen.
            ctrWidth = (mainForm.DesktopBounds.Width - this.Width) / 2;
            // Integer division. For example, a 1000 wide main form at X=100 and a 360 wide dialog
            // give ctrWidth 320 and X 420. If the dialog is larger than the main form, the offset
            // is negative and the dialog starts left of or above the main form.
            ctrHeight = (mainForm.DesktopBounds.Height - this.Height) / 2;
            this.Location = new System.Drawing.Point(mainForm.DesktopBounds.X + ctrWidth, mainForm.DesktopBounds.Y + ctrHeight);

            // Runs after InitializeComponent so the localized strings replace the designer's fixed
            // texts; lblVersion is left alone here and is set in AboutDialog_Load.
            SetLocalization();
            // The form icon is saved so lblIcon_Paint can draw it centred in the label.
            m_AboutIcon = this.Icon;
        }
        #endregion

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutDialog));
            this.btnOk = new System.Windows.Forms.Button();
            this.lblVersion = new System.Windows.Forms.Label();
            this.lblCopyright = new System.Windows.Forms.Label();
            this.lblIcon = new System.Windows.Forms.Label();
            this.listViewFileVersions = new System.Windows.Forms.ListView();
            this.columnFile = new System.Windows.Forms.ColumnHeader();
            this.columnVersion = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.Location = new System.Drawing.Point(264, 420);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "OK";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // lblVersion
            // 
            this.lblVersion.Location = new System.Drawing.Point(96, 32);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(228, 28);
            this.lblVersion.TabIndex = 0;
            this.lblVersion.Text = "Interactive Veltetor Software Version  4.01";
            // 
            // lblCopyright
            // 
            this.lblCopyright.Location = new System.Drawing.Point(24, 72);
            this.lblCopyright.Name = "lblCopyright";
            this.lblCopyright.Size = new System.Drawing.Size(320, 48);
            this.lblCopyright.TabIndex = 0;
            this.lblCopyright.Text = "© Lorvolin System Networks Co., Ltd. 2007-2010";
            // 
            // lblIcon
            // 
            this.lblIcon.BackColor = System.Drawing.Color.Transparent;
            this.lblIcon.Location = new System.Drawing.Point(24, 20);
            this.lblIcon.Name = "lblIcon";
            this.lblIcon.Size = new System.Drawing.Size(48, 48);
            this.lblIcon.TabIndex = 0;
            this.lblIcon.Paint += new System.Windows.Forms.PaintEventHandler(this.lblIcon_Paint);
            // 
            // listViewFileVersions
            // 
            this.listViewFileVersions.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnFile,
            this.columnVersion});
            this.listViewFileVersions.FullRowSelect = true;
            this.listViewFileVersions.GridLines = true;
            this.listViewFileVersions.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listViewFileVersions.HideSelection = false;
            this.listViewFileVersions.Location = new System.Drawing.Point(24, 124);
            this.listViewFileVersions.Name = "listViewFileVersions";
            this.listViewFileVersions.Size = new System.Drawing.Size(316, 280);
            this.listViewFileVersions.TabIndex = 3;
            this.listViewFileVersions.UseCompatibleStateImageBehavior = false;
            this.listViewFileVersions.View = System.Windows.Forms.View.Details;
            // 
            // columnFile
            // 
            this.columnFile.Text = "File";
            this.columnFile.Width = 194;
            // 
            // columnVersion
            // 
            this.columnVersion.Text = "Version";
            this.columnVersion.Width = 97;
            // 
            // AboutDialog
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(358, 464);
            this.Controls.Add(this.listViewFileVersions);
            this.Controls.Add(this.lblIcon);
            this.Controls.Add(this.lblCopyright);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(352, 496);
            this.Name = "AboutDialog";
            this.ShowInTaskbar = false;
            this.Text = "About elite Veltetor book";
            this.Load += new System.EventHandler(this.AboutDialog_Load);
            this.ResumeLayout(false);
        }
        #endregion

        private void SetLocalization()
        {
            // special rtl text format
            if (Locale.IsRightToLeft)
            {
                this.lblCopyright.Text = RTLUtility.StringFormatLRO(Locale.Ncopyrights);
            }
            else
            {
                this.lblCopyright.Text = Locale.Ncopyrights;
            }
            this.btnOk.Text = Locale.Ok;
            this.Text = Locale.NAboutTitle;
        }

        #region Feature development functions

        /// <summary>
        /// Check the file is excluded 
        /// common dlls and exes we have
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private bool IsDLLExcluded(string fileName)
        {

            // Matching is case-insensitive and on the end of the name, so any name ending in a
            // listed suffix is hidden.
            string lowerName = fileName.ToLower();
            // Example: "MFC90.DLL" is lowered to "mfc90.dll" and matches; "mymfc90.dll" matches
            // too, because only the suffix is compared.
            if (lowerName.EndsWith("mfc90.dll")
                || lowerName.EndsWith("msvcr90.dll")
                || lowerName.EndsWith("msvcp90.dll")
                || lowerName.EndsWith("msvcm90.dll")
                || lowerName.EndsWith("zlibwapi.dll")
                || lowerName.EndsWith("msftedit.dll")
                || lowerName.EndsWith("axinterop.shockwaveflashobjects.dll")
                || lowerName.EndsWith("axinterop.wmplib.dll")
                || lowerName.EndsWith("interop.shockwaveflashobjects.dll")
                || lowerName.EndsWith("interop.wmplib.dll")
                || lowerName.EndsWith("iacore.dll")
                || lowerName.EndsWith("ialoader.dll")
                || lowerName.EndsWith("office.dll")
                || lowerName.EndsWith("microsoft.ink.analysis.dll")

                || lowerName.EndsWith("windows7.multitouch.dll")
                || lowerName.EndsWith("pbtooldraw.dll")
                || lowerName.EndsWith("trayapp.dll")
                || lowerName.EndsWith("eliteboard.exe")
                || lowerName.EndsWith("calibrationtool.exe")

                || lowerName.EndsWith("inknote.utility.dll")
                || lowerName.EndsWith("inknote.loader.dll")
                || lowerName.EndsWith("inknotetool.dll")
                || lowerName.EndsWith("toollocalizationcpp.dll")
                || lowerName.EndsWith("toollocalizationcs.dll")
                

                )
            {

                return true;
            }

            return false;
        }

        /// <summary>
        /// Form loader
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AboutDialog_Load(object sender, EventArgs e)
        {
            // Only the top level of the base directory is searched. DLLs are listed before EXEs.
            System.IO.FileInfo[] modulesDLL = new System.IO.DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).GetFiles("*.dll");
            System.IO.FileInfo[] modulesEXE = new System.IO.DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).GetFiles("*.exe");

            // Rows are appended in call order and the list has no sorting set, so each group keeps
            // the order GetFiles returned.
            GetfileInfo(modulesDLL);
            GetfileInfo(modulesEXE);

            // Uses the version of the assembly that contains this class, not the entry assembly,
            // and overwrites the designer text.
            lblVersion.Text = Locale.Neliteversion + " " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();


            // The column headers are hidden anyway, and their text is cleared as well.
            listViewFileVersions.Columns[0].Text = "";
            listViewFileVersions.Columns[1].Text = "";
        }

        /// <summary>
        /// Scans the modules of the current process one by one and compares only the bare module
        /// name, not the path. GetfileInfo calls it once per file.
        /// </summary>
        public static FileVersionInfo GetVersion(string moduleName)
        {
            FileVersionInfo info = null;
            // Returns version info only for modules loaded into this process, matched by name
            // without case; otherwise null.
            foreach (ProcessModule module in Process.GetCurrentProcess().Modules)
            {
                // Example: "EldeVel.exe" matches a module named "eldevel.exe".
                if (module.ModuleName.ToLower().Equals(moduleName.ToLower()))
                {
                    info = module.FileVersionInfo;
                    break;
                }
            }

            return info;
        }

        /// <summary>
        /// Adds the version of each file to the list and returns the version of the entry assembly.
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        private string GetfileInfo(FileInfo[] info)
        {
            // Stays empty unless a loaded module turns out to be the entry assembly.
            string mainVersion = "";

            foreach (FileInfo file in info)
            {
                // Any exception raised for this file moves it to the native version fallback in
                // the catch.
                try
                {
                    // Excluded files add no row and never reach the catch.
                    if (!IsDLLExcluded(file.Name))
                    {
                        // Modules that are loaded give their file version. Files that are not
                        // loaded fall back to reading the assembly version below.
                        FileVersionInfo version = GetVersion(file.Name);
                        if (version != null)
                        {
                            //file exists: GetVersionInfo
                            //有些档案的FileVersion会是  1,1,0,0 
                            //有些档案的FileVersion会是  1.1.0.0
                            //威力让它们显示一致
                            string fileVersionInfo = version.FileVersion;
                            if (fileVersionInfo.IndexOf(',') != -1)
                            {
                                fileVersionInfo = fileVersionInfo.Replace(',', '.');
                                fileVersionInfo = fileVersionInfo.Replace(" ", "");
                            }

                            System.Windows.Forms.ListViewItem item1 = new System.Windows.Forms.ListViewItem(file.Name.ToString());
                            item1.SubItems.Add(fileVersionInfo);
                            listViewFileVersions.Items.Add(item1);

                            if (fileVersionInfo != "")
                            {

                                // The version is only recorded as mainVersion when the file is the
                                // entry assembly. Callers here ignore the return value.
                                Assembly asm = Assembly.GetEntryAssembly();
                                
                                // Unlike GetVersion, this name comparison is case-sensitive.
                                if (Path.GetFileName(asm.Location).Equals(file.Name))
                                mainVersion = version.FileVersion;

                            }

                        }
                        else
                        {
                            //file doesn't exists
                            //GetVersionInfo(Version)
                            string Fileversion = System.Reflection.AssemblyName.GetAssemblyName(file.FullName).Version.ToString();

                            // Reaching this line means GetAssemblyName succeeded, so the file is a
                            // managed assembly; its assembly version is shown, and it can differ
                            // from the file version.
                            System.Windows.Forms.ListViewItem item1 = new System.Windows.Forms.ListViewItem(file.Name.ToString());
                            item1.SubItems.Add(Fileversion);

                            listViewFileVersions.Items.Add(item1);
                        }
                    }
                }
                catch
                {
                    // Runs when the assembly load fails, for example for native DLLs. It reads the
                    // fixed version block through the Win32 version API.
                    try
                    {

                        // Filled by GetFileVersionInfoSize and passed on as the second argument of
                        // GetFileVersionInfo.
                        int puSize = 0;

                        // Returns 0 when the file has no version resource or cannot be read.
                        int dwVerInfoSize = Win32Functions.GetFileVersionInfoSize(file.FullName, ref puSize);

                        // Any failure throws into the inner catch, which lists the name with no
                        // version.
                        if (dwVerInfoSize == 0)
                        {
                            // The exception type only signals failure; the inner catch accepts any
                            // exception.
                            throw new System.ArgumentNullException();
                        }

                        // Allocate buffer
                        IntPtr lpBuffer = Marshal.AllocCoTaskMem(dwVerInfoSize);

                        // Copies the whole version resource into lpBuffer, which is sized from the
                        // call above. Both failure branches below free the buffer before throwing.
                        int dwVerInfo = Win32Functions.GetFileVersionInfo(file.FullName,
                                                                               puSize,
                                                                               dwVerInfoSize,
                                                                               lpBuffer);


                        if (dwVerInfo == 0)
                        {
                            Marshal.FreeCoTaskMem(lpBuffer);
                            throw new System.ArgumentNullException();
                        }

                        // MajorVer MinorVer FileBuildPart FilePrivatePart
                        int puLenFile = 0;

                        // void *
                        IntPtr valHandle = IntPtr.Zero;
                        // iptrVal holds the address of the local valHandle, and VerQueryValue
                        // writes into valHandle a pointer into lpBuffer. This needs an unsafe
                        // build.
                        IntPtr iptrVal;
                        unsafe
                        {
                            iptrVal = new IntPtr(&valHandle);
                        }

                        // The "\\" sub-block is the root block, which yields the VS_FIXEDFILEINFO
                        // structure.
                        int realValHandle = Win32Functions.VerQueryValue(lpBuffer,
                                                                         "\\",
                                                                         iptrVal,
                                                                         ref puLenFile);

                        if (realValHandle == 0)
                        {
                            Marshal.FreeCoTaskMem(lpBuffer);
                            throw new System.ArgumentNullException();
                        }

                        unsafe
                        {
                            // The structure is copied out before FreeCoTaskMem, because the
                            // pointer read from valHandle points inside lpBuffer.
                            VS_FIXEDFILEINFO vsfinfo = (VS_FIXEDFILEINFO)Marshal.PtrToStructure(Marshal.ReadIntPtr(iptrVal),
                                                                                                typeof(VS_FIXEDFILEINFO));

                            //Clean up 
                            Marshal.FreeCoTaskMem(lpBuffer);



                            long majorV = (vsfinfo.dwProductVersionMS & 0xFFFF0000) >> 16;
                            long minorV = vsfinfo.dwProductVersionMS & 0x0000FFFF;
                            long buildV = (vsfinfo.dwProductVersionLS & 0xFFFF0000) >> 16;
                            long lastV = vsfinfo.dwProductVersionLS & 0x0000FFFF;

                            string productVersion = majorV + "." + minorV + "." + buildV + "." + lastV;

                            System.Windows.Forms.ListViewItem item1 = new System.Windows.Forms.ListViewItem(file.Name.ToString());
                            item1.SubItems.Add(productVersion);

                            listViewFileVersions.Items.Add(item1);

                        }

                    }
                    catch
                    {
                     
                            // The last fallback still lists the file, with a blank version.
                            System.Windows.Forms.ListViewItem item1 = new System.Windows.Forms.ListViewItem(file.Name.ToString());
                            // This row has no version sub-item, so a copy from ProcessCmdKey
                            // writes the name alone.
                            listViewFileVersions.Items.Add(item1);
                    }

                }


            }

            return mainVersion;

        }
        #endregion


        /// <summary>
        /// Closing form
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOk_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Masks off modifier bits, so Ctrl+C still yields Keys.C here while keyData keeps the
            // Control flag.
            Keys key = (keyData & Keys.KeyCode);
            // Enter and Escape close the dialog from anywhere.
            if ((key == Keys.Return) || (key == Keys.Escape))
            {
                Close();
                return true;
            }
            // Ctrl+C and Ctrl+Insert copy the selected rows as name, a tab and the version, one
            // row per line.
            if ((((keyData & Keys.Control) != Keys.None) && (key == Keys.C)) || (((keyData & Keys.Control) != Keys.None) && (key == Keys.Insert)))
            {
                string str = "";

                // With no selection nothing is copied and the clipboard is left as it was.
                if (listViewFileVersions.SelectedItems != null && listViewFileVersions.SelectedItems.Count > 0)
                {
                    foreach (System.Windows.Forms.ListViewItem lvi in listViewFileVersions.SelectedItems)
                    {
                        if(lvi.SubItems.Count>1)
                        {
                            str += lvi.Text + "\t" + lvi.SubItems[1].Text + "\r\n";
                        }
                        else
                        {
                            str += lvi.Text + "\r\n";   
                        }
                    
                    }
                     // The second argument true keeps the text on the clipboard after the
                     // application exits.
                     Clipboard.SetDataObject(str, true);    
                }
               
            }


            // Returns false even after a copy, so the key is passed on as usual.
            return false;
        }

        private void lblIcon_Paint(object sender, PaintEventArgs e)
        {
            System.Drawing.Graphics g = e.Graphics;
            // Guards against a form with no icon, since m_AboutIcon is only a copy of this.Icon.
            if (m_AboutIcon != null)
            {
                // The saved icon is drawn centred in the 48x48 label.
                g.DrawIcon(m_AboutIcon, (lblIcon.Width / 2) - (m_AboutIcon.Width / 2), (lblIcon.Height / 2) - (m_AboutIcon.Height / 2));
            }
        }
    }
}
