/*
 * Edits the selected Text object in place: Execute hides it and overlays a rich-text Editor inside
 * a ResizeBox placed over the object's on-screen rectangle, using font settings read from the
 * object's properties and the view's zoom. If the selection is a single FilledObject, the command
 * forwards to the mouse action's double-click instead and builds nothing. Closing the popup tool
 * window, pressing Escape or a visibility change of the ResizeBox all lead to OnRtbLostFocus. That
 * handler measures the typed text, converts the box back to world coordinates, and writes frame,
 * position, scale and RTF into the object. It then passes an EditTextCommand to the CommandManager
 * when something changed. The m_Old* fields are filled by Execute and the m_New* fields by
 * OnRtbLostFocus, so the handler relies on Execute having run first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Commands;
using EldeVel.Model.Dialogs;
using EldeVel.Model.Drawn;
using EldeVel.Model.Interface;
using EldeVel.Model.Interface.Parameters;
using EldeVel.Utility;
using EldeVel.Model.Property;
using SingletonRepository = EldeVel.Model.SingletonRepository;

namespace EldeVel.DrawingTool.GuiCommands
{
    internal sealed class WBEditTextGuiCommand : AbstractGuiCommand
    {
        private readonly IController m_Controller;
        private AbstractTextualObject m_AText;
        private Page m_Parent;
        private Text m_Text;
        private ResizeBox m_Rbox;
        private Editor m_Rtb;
        /// <summary>
        /// Set once the editor's window handle is destroyed; after that OnRtbLostFocus only makes
        /// the object visible again and skips everything else.
        /// </summary>
        private Boolean m_Disposed;

        private PointF m_NewPosition;
        private String m_NewRtf;
        private PointF m_NewScale;
        private AbstractRectangle m_NewSize;
        private PointF m_OldPosition;
        private String m_OldRtf;
        private PointF m_OldScale;
        /// <summary>
        /// True when editing ended with no visible characters; in that case the object is not put
        /// back on the page, and the flag is passed on to EditTextCommand.
        /// </summary>
        private Boolean m_NewEmpty;
        private AbstractRectangle m_OldSize;
        private ICommand m_EditTextCommand;


        public WBEditTextGuiCommand(IPerson pPerson, IController pController)
            : base(pPerson, GuiCommandType.WbEditText, Locale.TextEdit)
        {
            m_Controller = pController;
        }

        public override void Execute()
        {
            m_Parent = m_Controller.GetCurrentPage();
            // This check comes before any controls are created, so the double-click path leaves no
            // editor behind.
            if (m_Controller.ActiveView.GetSelection().Count == 1 &&
                m_Controller.ActiveView.GetSelection()[0] is FilledObject)
            {
                ((IPointerActionListener)SingletonRepository.ServiceManager.GetPersonManager().GetMousePerson().GetActionByID(EldeVel.Controller.Person.MOUSE_ACTION_ID)).OnDoubleClick();
                return;
            }
            m_NewEmpty = false;
            m_Disposed = false;
            m_Rtb = new Editor
            {
                Presenter = m_Controller
            };
            m_Rbox = new ResizeBox(m_Controller.ActiveView.GetControl()) { Visible = false };
            m_Rtb.rtbText.WordWrap = true;
            m_Rtb.rtbText.ScrollBars = RichTextBoxScrollBars.None;
            m_Rbox.Hide();
            m_Rtb.IsPopUp = true;
            m_Rtb.Hide();
            m_Rtb.Visible = false;
            m_Rtb.HandleDestroyed += OnRtbHandleDestroyed;
            // Anything other than exactly one selected Text throws here, after the editor and box
            // have been created but before they are shown.
            if (m_Controller.ActiveView.GetSelection().Count == 1)
            {
                if (m_Controller.ActiveView.GetSelection()[0] is Text)
                {
                    m_Text = (Text)(m_Controller.ActiveView.GetSelection()[0]);
                    m_AText = m_Text.AbstractTextualObject;
                }
                else
                {
                    throw new ArgumentNullException();
                }
            }
            else
            {
                throw new ArgumentNullException();
            }

            // сохраняем предыдущее состояние
            m_OldSize = m_Text.Frame.Clone();
            m_OldPosition = new PointF(m_Text.Position.X, m_Text.Position.Y);
            m_OldScale = new PointF(m_Text.Scale.X, m_Text.Scale.Y);

            // The frame is centred on Position with Point2 as its extent, so half of Point2 is
            // subtracted; e.g. Position (100,50) and Point2 (40,20) give (80,40). Its view point,
            // start, is used to place the box and the popup.
            var topLeft = new PointF(m_Text.Position.X - m_Text.Frame.Point2.X / 2,
                                           m_Text.Position.Y - m_Text.Frame.Point2.Y / 2);

            var start = m_Controller.ActiveView.WorldPointToViewPoint(topLeft);

            m_Rtb.TabIndex = 0;
            m_Rtb.Text = "";
            m_Rbox.Parent = m_Controller.ActiveView.GetControl();
            m_Rbox.Controls.Add(m_Rtb);
            m_Rtb.Dock = DockStyle.Fill;

            // Absolute scale keeps extents positive for mirrored objects; e.g. Point2.X 40 with
            // Scale.X -2 gives x = 80 and x1 = Position.X - 40.
            var x = m_Text.Frame.Point2.X * Math.Abs(m_Text.Scale.X);
            var y = m_Text.Frame.Point2.Y * Math.Abs(m_Text.Scale.Y);

            float x1 = m_Text.Position.X - x / 2;
            float y1 = m_Text.Position.Y - y / 2;

            PointF leftTop = m_Controller.ActiveView.WorldPointToViewPoint(new PointF(x1, y1));

            float x2 = m_Text.Position.X + x / 2;
            float y2 = m_Text.Position.Y + y / 2;

            PointF rightBottom = m_Controller.ActiveView.WorldPointToViewPoint(new PointF(x2, y2));

            // The pixel size is the view extent plus a border on each side, with 2 extra pixels of
            // width; e.g. a view width of 80 and a border of 3 give 80 + 2 + 6 = 88.
            var size = new Size((int)Math.Round(rightBottom.X - leftTop.X) + 2 + (int)(m_Rbox.BorderWidth) * 2,
                              (int)Math.Round(rightBottom.Y - leftTop.Y) + (int)m_Rbox.BorderWidth * 2);

            m_Rtb.Name = "Rich";

            m_Rtb.Renovate();

            // tmp is the view origin in screen coordinates. The popup's left edge is clamped so
            // its right edge stays inside the working area, e.g. min(500-3, 1920-300-100) = 497.
            // Its top sits above the box but not above the working area's top.
            var tmpScreen = Screen.GetWorkingArea(m_Controller.ActiveView.GetControl());
            var tmp = m_Controller.ActiveView.PointToScreen(new Point(0, 0));

            var tmp2 = Math.Min(((int)start.X - (int)m_Rbox.BorderWidth), tmpScreen.Right - m_Rtb.PopUpTool.Size.Width - tmp.X);
            var tmp3 = Math.Max(((int)start.Y - (m_Rtb.PopUpTool.Size.Height + (int)m_Rbox.BorderWidth)), tmpScreen.Top - tmp.Y);

            m_Rtb.PopUpTool.StartPosition = FormStartPosition.Manual;
            m_Rtb.PopUpTool.Location = m_Controller.ActiveView.PointToScreen(new Point(tmp2, tmp3));

            // Defaults used for any font property the object does not carry.
            var fontName = "Courier New";
            var fontSize = 16;
            Color fontColor = Color.Empty;
            var fontStyle = FontStyle.Regular;
            var fontAlignment = HorizontalAlignment.Left;

            // применяем настрйоки объекта 
            foreach (KeyValuePair<PropertyTypes, AbstractPropertyValue> kvp in m_Text.Properties)
            {
                // Style flags accumulate with OR, the font size is truncated to int, and the
                // colour loses its alpha channel; FontMask, New and unlisted keys leave the
                // defaults untouched.
                switch (kvp.Key)
                {
                    case PropertyTypes.FLAG_FontFamily:
                        fontName = (kvp.Value as FontFamilyPropertyValue).Family;
                        break;
                    case PropertyTypes.FLAG_FontSize:
                        fontSize = (int)(kvp.Value as FontSizePropertyValue).Size;
                        break;
                    case PropertyTypes.FLAG_FontBold:
                        if ((kvp.Value as FontBoldPropertyValue).Bold) { fontStyle |= FontStyle.Bold; }
                        break;
                    case PropertyTypes.FLAG_FontItalic:
                        if ((kvp.Value as FontItalicPropertyValue).Italic) { fontStyle |= FontStyle.Italic; }
                        break;
                    case PropertyTypes.FLAG_FontUnderline:
                        if ((kvp.Value as FontUnderlinePropertyValue).Underline) { fontStyle |= FontStyle.Underline; }
                        break;
                    case PropertyTypes.FLAG_Color:
                        var color = (kvp.Value as ColorPropertyValue).Color;
                        fontColor = Color.FromArgb(color.R, color.G, color.B);
                        break;
                    case PropertyTypes.FLAG_FontAlignment:
                        // Any alignment value other than the three listed keeps the current
                        // alignment.
                        switch ((kvp.Value as FontAlignmentPropertyValue).Align)
                        {
                            case FontAlignmentPropertyValues.Justify:
                                fontAlignment = HorizontalAlignment.Center;
                                break;
                            case FontAlignmentPropertyValues.Left:
                                fontAlignment = HorizontalAlignment.Left;
                                break;
                            case FontAlignmentPropertyValues.Right:
                                fontAlignment = HorizontalAlignment.Right;
                                break;
                        }
                        break;
                    case PropertyTypes.FLAG_FontMask:
                        break;
                    case PropertyTypes.FLAG_New:
                        break;
                }
            }

            // применяем текст объекта
            m_OldRtf = m_AText.RTFText;
            // This TextStyle is filled in after the controls are shown and applied through
            // SetTextStyle.
            var zoomFactor = new TextStyle();
            if (m_OldRtf != "")
            {
                RTFFormater.GetTextStyle(m_OldRtf);
            }

            // The original is hidden so that only the editor appears in its place; OnRtbLostFocus
            // makes it visible again.
            m_Text.Visible = false;
            m_Controller.ActiveView.UpdateView();

            m_Rbox.Location = new Point((int)Math.Round(start.X) - (int)(m_Rbox.BorderWidth), (int)Math.Round(start.Y) - (int)(m_Rbox.BorderWidth));
            m_Rbox.Size = size;

            m_Rtb.PopUpTool.TopMost = true;
            m_Rtb.PopUpTool.Show();
            m_Rtb.Visible = true;
            m_Rbox.Visible = true;
            m_Rtb.Show();
            m_Rtb.Focus();

            // The handlers are attached only after the box and editor have been shown, so the Show
            // and Visible calls above do not end editing straight away.
            m_Rbox.VisibleChanged += OnRboxVisibleChanged;
            m_Rtb.rtbText.KeyDown += OnRtbTextKeyDown;
            m_Rtb.PopUpTool.Closed += OnRtbLostFocus;

            m_Rtb.rtbText.Font = new Font(fontName, fontSize, fontStyle);
            zoomFactor.Alignment = fontAlignment;
            zoomFactor.EventType = EventType.TEXT_APPLY_SETTINGS;
            zoomFactor.Style = fontStyle;
            zoomFactor.FontName = m_Rtb.rtbText.Font.Name;
            zoomFactor.FontSize = fontSize;
            zoomFactor.Color = fontColor;
            // IsHoldSize stays true while the style, zoom and RTF are applied, and the box size is
            // reassigned before it is released. ZoomFactor is reset to 1 and then set to the view
            // zoom both before and after the RTF is loaded.
            m_Rtb.IsHoldSize = true;
            m_Rtb.SetTextStyle(zoomFactor);
            m_Rtb.rtbText.ZoomFactor = 1;
            m_Rtb.rtbText.ZoomFactor = m_Controller.ActiveView.Zoom;
            m_Rtb.rtbText.Rtf = m_OldRtf;
            m_Rbox.Size = size;
            m_Rtb.IsHoldSize = false;
            m_Rtb.rtbText.ZoomFactor = 1;
            m_Rtb.rtbText.ZoomFactor = m_Controller.ActiveView.Zoom;
            // Moves the caret to the end of the loaded text.
            m_Rtb.rtbText.SelectionStart = 0;
            m_Rtb.rtbText.SelectionStart = m_Rtb.rtbText.TextLength;
        }

        #region Obsitively code

        private void OnRtbHandleDestroyed(Object pSender, EventArgs pEventArgs)
        {
            m_Disposed = true;
        }

        /// <summary>
        /// All three triggers end here. The handlers are detached before the box is hidden and the
        /// popup closed, so those steps cannot re-enter this method.
        /// </summary>
        private void OnRtbLostFocus(Object pSender, EventArgs pEventArgs)
        {
            // The index is taken before removal so that a non-empty result can be reinserted at
            // the same position in the page.
            Int32 tmpIndex = m_Parent.IndexOf(m_Text);
            if (!m_Disposed)
            {
                m_Parent.Remove(m_Text);
            }
            m_Text.Visible = true;

            PointF temp;

            if (!m_Disposed)
            {
                var temp1 = m_Rtb.rtbText.Text.Length;
                m_Rbox.VisibleChanged -= OnRboxVisibleChanged;
                m_Rtb.rtbText.KeyDown -= OnRtbTextKeyDown;
                m_Rtb.PopUpTool.Closed -= OnRtbLostFocus;

                // Starts from the editor's reported text size and grows it to the farthest
                // character origin from GetPositionFromCharIndex; the height is then capped at the
                // editor's height.
                var tmp = (SizeF)m_Rtb.ActualTextSize;

                for (int i = 0; i < temp1; i++)
                {
                    Point tmpPos = m_Rtb.rtbText.GetPositionFromCharIndex(i);
                    if (tmpPos.X > tmp.Width)
                    {
                        var pos = m_Rtb.rtbText.GetPositionFromCharIndex(i);
                        tmp.Width = pos.X;
                    }
                    if (m_Rtb.rtbText.GetPositionFromCharIndex(i).Y > tmp.Height)
                    {
                        var pos = m_Rtb.rtbText.GetPositionFromCharIndex(i);
                        tmp.Height = pos.Y;
                    }
                }

                if (tmp.Height > m_Rtb.Height)
                {
                    tmp.Height = m_Rtb.Height;
                }

                if (m_Rbox.Visible)
                {
                    m_Rbox.Hide();
                }

                m_Rtb.PopUpTool.Hide();

                // The content corners of the box (inside the border) are converted to world
                // coordinates. Their difference is the new frame and its midpoint the new
                // position; e.g. (10,20) and (90,60) give size (80,40) and position (50,40).
                temp = m_Controller.ActiveView.ViewPointToWorldPoint(new PointF(m_Rbox.Location.X + m_Rbox.BorderWidth, m_Rbox.Location.Y + m_Rbox.BorderWidth));
                PointF temp2 = m_Controller.ActiveView.ViewPointToWorldPoint(new PointF(m_Rbox.Location.X + tmp.Width + m_Rbox.BorderWidth, m_Rbox.Location.Y + tmp.Height + m_Rbox.BorderWidth));
                m_NewSize = new AbstractRectangle(new PointF(0, 0), new PointF(temp2.X - temp.X, temp2.Y - temp.Y));
                m_NewPosition = new PointF(temp.X + m_NewSize.Point2.X / 2, temp.Y + m_NewSize.Point2.Y / 2);
                // Only the sign of the old scale is kept, because the measured frame already holds
                // the magnitude; e.g. (-2,3) becomes (-1,1).
                m_NewScale = new PointF(m_OldScale.X / Math.Abs(m_OldScale.X), m_OldScale.Y / Math.Abs(m_OldScale.Y));

                m_Text.Position = m_NewPosition;
                m_Text.Frame = m_NewSize;
                m_Text.Scale = m_NewScale;
                // The textual object's rectangle is centred on the origin and spans the new frame.
                m_AText.Point1 = new PointF(-Math.Abs(m_Text.Frame.Point2.X / 2), -Math.Abs(m_Text.Frame.Point2.Y / 2));
                m_AText.Point2 = new PointF(Math.Abs(m_Text.Frame.Point2.X / 2), Math.Abs(m_Text.Frame.Point2.Y / 2));
                m_NewRtf = m_Rtb.rtbText.Rtf;
                m_AText.RTFText = m_NewRtf;

                // Empty or invisible-only text leaves the object off the page; its audio device is
                // closed unless the status is "no file".
                if (m_Rtb.rtbText.TextLength == 0 || !CreateTextCommand.IsTextContainsVisibleSimbols(m_Rtb.rtbText.Text))
                {
                    m_NewEmpty = true;

                    if (m_Text.AudioDeviceStatus != "no file")
                    {
                        m_Text.CloseAudioDevice(false);
                    }
                }
                else
                {
                    // An index of -1 means the object was not on the page before, so it is
                    // appended.
                    if (tmpIndex != -1)
                    {
                        m_Parent.Insert(tmpIndex, m_Text);
                    }
                    else
                    {
                        m_Parent.Add(m_Text);
                    }
                }

                m_Rtb.Visible = false;
                m_Rbox.Visible = false;
                m_Rtb.Enabled = false;
                m_Rbox.Enabled = false;

                // Disposing the box also disposes its child editor, and the destroyed handle sets
                // m_Disposed, so any later call returns almost at once.
                m_Rbox.Dispose();
                m_Rtb.PopUpTool.Dispose();
                m_Rtb.Dispose();

                GC.Collect();

                m_Controller.ActiveView.UpdateView();

                // The command carries both the old and the new state and is submitted only when
                // the RTF, the frame, the position or the scale differs.
                if (m_OldRtf != m_NewRtf ||
                    (m_NewSize.Point1.X != m_OldSize.Point1.X &&
                    m_NewSize.Point1.Y != m_OldSize.Point1.Y &&
                    m_NewSize.Point2.X != m_OldSize.Point2.X &&
                    m_NewSize.Point2.Y != m_OldSize.Point2.Y) ||
                    !m_NewPosition.Equals(m_OldPosition) ||
                    !m_NewScale.Equals(m_OldScale))
                {
                    m_EditTextCommand = new EditTextCommand(
                        m_Controller,
                        m_Controller.GetCurrentPage(),
                        m_Text,
                        m_OldSize, m_OldPosition, m_OldScale, m_OldRtf,
                        m_NewRtf, m_NewSize, m_NewPosition, m_NewScale, m_NewEmpty);
                    CommandManager.Instance.ModifySelection(m_EditTextCommand, PointF.Empty, PointF.Empty, false, m_Controller);
                }
            }
        }

        private void OnRtbTextKeyDown(Object pSender, KeyEventArgs pEventArgs)
        {
            // Escape ends editing the same way as closing the popup.
            if (pEventArgs.KeyCode == Keys.Escape)
            {
                OnRtbLostFocus(null, null);
            }
        }

        private void OnRboxVisibleChanged(Object pSender, EventArgs pEventArgs)
        {
            // Any visibility change of the box ends editing.
            OnRtbLostFocus(pSender, pEventArgs);
        }


        #endregion
    }
}
