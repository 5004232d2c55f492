/*
 * Draws a localized protection notice in a borderless, semi-transparent window that ignores mouse
 * clicks and never takes focus. The constructor starts the form hidden with CanShow false. OnPaint
 * picks the largest font size that fits the notice into the window width, then draws it. It also
 * records the measured size so callers can read it through FullTextWidth and TextHeight. WndProc
 * holds back one window message until the host sets CanShow, so the form only appears once
 * allowed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using EldeVel.Localization;

namespace EldeVel.View
{
    internal sealed class WatermarkForm : Form
    {
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            if (disposing)
            {
                m_WhiteBrush.Dispose();
                m_BlackBrush.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            BackColor = Color.White;
            ClientSize = new Size(415, 65);
            FormBorderStyle = FormBorderStyle.None;
            Name = "WatermarkForm";
            Opacity = 0.6;
            Tag = "";
            TransparencyKey = Color.White;
            ResumeLayout(false);
        }

        public bool CanShow
        {
            get { return m_CanShow; }
            set { m_CanShow = value; }
        }

        /// <summary>
        /// Hiding before InitializeComponent and clearing m_CanShow first means the window starts
        /// invisible, and WndProc blocks message 24 until the host sets CanShow.
        /// </summary>
        public WatermarkForm()
        {
            m_CanShow = false;
            Visible = false;
            Hide();
            InitializeComponent();
            TopLevel = true;
            Text = Locale.EBProtectionString;
            // This value is the alpha channel for both text brushes, so the notice is translucent
            // on top of the form's own Opacity.
            m_WatermarkOpacity = 102;
            m_SizeRatio = 1.0;
            m_FontStyle = FontStyle.Regular;
            m_WhiteBrush = new SolidBrush(Color.FromArgb(m_WatermarkOpacity, Color.White));
            m_BlackBrush = new SolidBrush(Color.FromArgb(m_WatermarkOpacity, Color.Black));
        }

        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams createParams = base.CreateParams;
                // WS_EX_NOACTIVATE | WS_EX_TRANSPARENT
                createParams.ExStyle |= 0x08000020;
                return createParams;
            }
        }

        public int FullTextWidth
        {
            get { return m_FullTextWidth; }
        }

        public int TextHeight
        {
            get { return m_TextHeight; }
        }

        /// <summary>
        /// This is always 1.0, because m_SizeRatio is readonly and set only in the constructor.
        /// </summary>
        public double SizeRatio
        {
            get { return m_SizeRatio; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!e.ClipRectangle.IsEmpty)
            {
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                e.Graphics.InterpolationMode = InterpolationMode.HighQualityBilinear;
                e.Graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
                float size = 24.0f;
                Font baseFont = SystemFonts.DefaultFont;
                Font font = new Font(baseFont.FontFamily, size, m_FontStyle);
                SizeF textSize = e.Graphics.MeasureString(Locale.EBProtectionString, font);
                // For the default 415-pixel width this gives 415 - 10 - 10 - 1 = 394 pixels, which
                // leaves a 10-pixel margin on each side plus one pixel for the shadow offset.
                int availableWidth = Width - LEFT_OFFSET - RIGHT_OFFSET - 1;
                // The font shrinks from 24 points in 0.2-point steps until the text fits or the
                // size falls below 0.4, so one pass tries at most about 120 sizes.
                while (textSize.Width > availableWidth && size >= 0.4)
                {
                    size -= 0.2f;
                    font.Dispose();
                    font = new Font(baseFont.FontFamily, size, m_FontStyle);
                    textSize = e.Graphics.MeasureString(Locale.EBProtectionString, font);
                }
                // If no size fits, nothing is drawn and FullTextWidth and TextHeight keep the
                // values from the previous successful paint.
                if (textSize.Width <= availableWidth)
                {
                    m_FullTextWidth = (int) Math.Ceiling(textSize.Width);
                    m_TextHeight = (int) Math.Ceiling(textSize.Height);
                    StringFormat sf = new StringFormat();
                    sf.Alignment = StringAlignment.Center;
                    sf.LineAlignment = StringAlignment.Center;
                    sf.Trimming = StringTrimming.None;
                    if (Locale.IsRightToLeft)
                    {
                        sf.FormatFlags = StringFormatFlags.DirectionRightToLeft;
                    }
                    RectangleF rect = new RectangleF(LEFT_OFFSET, TOP_OFFSET, Width - LEFT_OFFSET - RIGHT_OFFSET - 1, Height - TOP_OFFSET - BOTTOM_OFFSET - 1);
                    e.Graphics.DrawString(Locale.EBProtectionString, font, m_WhiteBrush, rect, sf);
                    // The black copy is shifted one pixel down and right of the white one, so the
                    // text shows an edge against both light and dark content.
                    rect.Offset(1, 1);
                    e.Graphics.DrawString(Locale.EBProtectionString, font, m_BlackBrush, rect, sf);
                    sf.Dispose();
                }
                font.Dispose();
            }
        }

        protected override void WndProc(ref Message m)
        {
            // Message 24 reaches the base handler only while m_CanShow is true; every other
            // message always passes through.
            if (m.Msg == 24)
            {
                if (m_CanShow)
                {
                    base.WndProc(ref m);
                }
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        private const int BOTTOM_OFFSET = 10;

        private const int LEFT_OFFSET = 10;

        private const int RIGHT_OFFSET = 10;

        private const int TOP_OFFSET = 10;

        private IContainer components;

        private readonly SolidBrush m_BlackBrush;

        private readonly FontStyle m_FontStyle;

        private int m_FullTextWidth;

        private readonly double m_SizeRatio;

        private int m_TextHeight;

        private readonly int m_WatermarkOpacity;

        private readonly SolidBrush m_WhiteBrush;

        private bool m_CanShow;
    }
}
