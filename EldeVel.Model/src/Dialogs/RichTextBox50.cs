/*
 * Makes a WinForms RichTextBox create its window from the Rich Edit 5.0 class in msftedit.dll,
 * optionally with the transparent extended style. CreateHandle loads the library once per process
 * before the window is made, and CreateParams supplies the RICHEDIT50W class name. SetWYSIWYGMode
 * builds a memory device context compatible with the screen and hands it to the control as its
 * target device; Dispose deletes that context.
 */
using Win32Interop;
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace EldeVel.Model.Dialogs
{
    /// <summary>
    /// RichTextBox50 extends the RichTextBox control to allow for
    /// displaying WYSIWYG views of print layouts.
    /// 
    /// Notes: This control although inherited from user32's Richedit20 class,
    /// it uses Richedit50's class name in order to take full advantage of
    /// Richedit 5.0 features.
    /// 
    /// To see real WYSIWYG results, call the SetWYSIWYGMode method from your
    /// form's constructor. Be sure that the right constructor is used.
    /// 
    /// </summary>
    public class RichTextBox50 : System.Windows.Forms.RichTextBox
    {
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Static, so the library is loaded at most once per process and shared by all instances;
        /// nothing here frees it.
        /// </summary>
        private static IntPtr m_hInstRichEdit50W = IntPtr.Zero;
        /// <summary>
        /// Read by CreateParams, so it has to be set before the handle exists, which is why it is
        /// set only in the constructor.
        /// </summary>
        private bool m_Transparent;
        /// <summary>
        /// Memory device context made by SetWYSIWYGMode and deleted in Dispose; zero means none was
        /// created.
        /// </summary>
        private IntPtr m_hdc = IntPtr.Zero;
        /// <summary>
        /// Horizontal DPI captured along with the device context; it stays 96 until SetWYSIWYGMode
        /// runs.
        /// </summary>
        private float m_DPI = 96F;

        public RichTextBox50()
        {
            InitializeComponent();
        }

        public RichTextBox50(bool transparent)
        {
            // constructor to dynamically set the transparency
            // of the control at creation time
            m_Transparent = transparent;
            InitializeComponent();
        }

        #region "Overrides"

        /// <summary>
        /// We override CreateHandle, set LibraryHandle to load
        /// the Rich Edit 5.0 DLL
        /// </summary>
        protected override void CreateHandle()
        {
            // The RICHEDIT50W class named in CreateParams comes from this library, so the library
            // must be loaded before the base creates the window.
            if (m_hInstRichEdit50W.Equals(IntPtr.Zero))
                m_hInstRichEdit50W = Kernel32.LoadLibrary("msftedit.dll");
            base.CreateHandle();
        }

        protected override CreateParams CreateParams
        {
            get
            {
                // A fresh CreateParams copies every field of the base one except ClassName, which
                // is replaced so the window is built from the 5.0 class.
                CreateParams cp = new CreateParams();
                cp.Caption = base.CreateParams.Caption;
                cp.ClassName = "RICHEDIT50W";
                cp.ClassStyle = base.CreateParams.ClassStyle;
                cp.ExStyle = base.CreateParams.ExStyle;
                cp.Height = base.CreateParams.Height;
                cp.Width = base.CreateParams.Width;
                cp.Param = base.CreateParams.Param;
                cp.Parent = base.CreateParams.Parent;
                cp.Style = base.CreateParams.Style;
                cp.X = base.CreateParams.X;
                cp.Y = base.CreateParams.Y;
                if (m_Transparent)
                    cp.ExStyle |= 0x20; //WS_Ex_Transparent
                return cp;
            }
        }

        /// <summary>
        /// Mono's RichTextBox walks back over wrapped lines to the selection's paragraph start and, in a
        /// first paragraph that wraps, steps past line 1 (NullReferenceException in Document.ParagraphStart)
        /// once the selection starts on its second line. That paragraph starts at 0, so there the selection
        /// is widened to 0 for the read or write, then put back.
        /// </summary>
        public new HorizontalAlignment SelectionAlignment
        {
            get
            {
                try
                {
                    return base.SelectionAlignment;
                }
                catch (NullReferenceException)
                {
                    HorizontalAlignment align = HorizontalAlignment.Left;
                    FromFirstParagraph(delegate { align = base.SelectionAlignment; });
                    return align;
                }
            }
            set
            {
                try
                {
                    base.SelectionAlignment = value;
                }
                catch (NullReferenceException)
                {
                    FromFirstParagraph(delegate { base.SelectionAlignment = value; });
                }
            }
        }

        /// <summary>
        /// Mono's RichTextBox never raises ContentsResized (Windows raises it as the text grows), so a box
        /// shown on the screen raises it here as its text changes, with the height from the first
        /// character's top to the bottom of the last line.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (IsHandleCreated)
            {
                int height = GetPositionFromCharIndex(TextLength).Y - GetPositionFromCharIndex(0).Y + (SelectionFont ?? Font).Height;
                OnContentsResized(new ContentsResizedEventArgs(new Rectangle(0, 0, ClientSize.Width, height)));
            }
        }

        #endregion

        #region "Private methods"

        private void FromFirstParagraph(MethodInvoker access)
        {
            int start = SelectionStart, length = SelectionLength;
            Select(0, start + length);
            access();
            Select(start, length);
        }

        /// <summary>
        /// Converts pixels to twips at 1440 per inch, since pixels divided by dpi gives inches.
        /// Example: 96 pixels at 96 dpi gives 1440, and 100 pixels at 120 dpi gives 1200.
        /// </summary>
        private int PixelsToTwips(int n, float dpi)
        {
            return (int)Math.Round(n / dpi * 1440F);
        }

        #endregion

        #region "Public Methods"

        public void SetWYSIWYGMode()
        {
            // The device context and DPI are created only on the first call; later calls resend
            // the existing context.
            if (m_hdc == IntPtr.Zero)
            {
                using (Graphics g = this.CreateGraphics())
                {
                    // obtain screen's dpi
                    m_DPI = g.DpiX;

                    // create HDC
                    IntPtr hdc = g.GetHdc();
                    // A memory context compatible with the screen is kept, because the Graphics
                    // context itself is valid only until ReleaseHdc.
                    m_hdc = Gdi32.CreateCompatibleDC(hdc);
                    g.ReleaseHdc(hdc);
                }
            }

            // trick the control to operate under WYSIWYG mode
            // via the print/preview interface
            User32.SendMessage(this.Handle, User32.EM_SETTARGETDEVICE, (int)m_hdc, (IntPtr)PixelsToTwips(this.Width, m_DPI));
        }

        #endregion

        #region "Dispose"

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // base.Dispose runs first; the context made by SetWYSIWYGMode is then deleted on both
            // the disposing and the finalizer paths.
            base.Dispose(disposing);

            // clean HDC
            if (m_hdc != IntPtr.Zero)
                Gdi32.DeleteDC(m_hdc);
        }

        #endregion

        #region "Designer generated code"

        private void InitializeComponent()
        {
            this.Name = "Rich50";
            this.Size = new System.Drawing.Size(360, 272);
        }

        #endregion
    }
}
