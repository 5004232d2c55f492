/*
 * Creates a text object on a page through an inline rich-text editor. While the user drags, a
 * dashed Square is shown as a temporary outline and scaled to the dragged rectangle. Execute
 * removes the outline, places a ResizeBox holding an Editor over that rectangle in view
 * coordinates, shows the popup toolbar and loads the font from the created object's properties.
 * When editing ends through Escape, the popup closing or the box's visibility changing,
 * OnRtbLostFocus measures the text and maps the box back to world coordinates. It then adds the
 * Text object or cancels, disposes the controls and records an undo point. A static flag lets only
 * one instance own the editor at a time.
 */
using System;
using System.Collections.Generic;
using EldeVel.Model.Interface;
using EldeVel.Model.Factory;
using System.Drawing;
using EldeVel.Utility;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;
using EldeVel.Model.Dialogs;
using EldeVel.Localization;
using System.Windows.Forms;
using EldeVel.Model.Property;
using EldeVel.Model.Commands;

namespace EldeVel.Model.Commands
{
    public sealed class CreateTextCommand : BaseCreateObjectCommand
    {
        readonly Editor m_Rtb;
        readonly ResizeBox m_Rbox;
        readonly IView m_View;
        readonly IController m_Controller;
        readonly IEngine m_Engine;
        readonly EldeVel.Model.Autoshapes.Square m_Square;
        /// <summary>
        /// Set once the editor's handle is destroyed or the controls are disposed; it stops
        /// OnRtbLostFocus from working on dead controls.
        /// </summary>
        bool m_Disposed;
        /// <summary>
        /// World coordinates of the text's top-left corner; Execute sets them and OnRtbLostFocus
        /// recomputes them from the box location.
        /// </summary>
        float x1;
        float y1;
        /// <summary>
        /// Shared by all instances: true while some CreateTextCommand has an editor open, so a
        /// second instance cancels itself in its constructor.
        /// </summary>
        private static bool m_isTextboxOnFocus;
        /// <summary>
        /// True only on the instance that set the static flag, so Cancel clears that flag only for
        /// its owner.
        /// </summary>
        private bool m_isCommandHoldFocus;

        static CreateTextCommand()
        {
            m_isTextboxOnFocus = false;
        }

        public CreateTextCommand(Page pParent, CreationFactory pFactory, IView pView, IEngine pEngine, IController pController)
            : base(CommandName.Text, pParent, pFactory)
        {
            // When another instance already owns the editor, this one cancels and returns with its
            // fields unset. Every override below checks IsCanceled first, so those null fields are
            // never touched.
            if (m_isTextboxOnFocus == true)
            {
                Cancel();
                return;
            }
            m_isTextboxOnFocus = true;
            m_isCommandHoldFocus = true;

            m_Engine = pEngine;
            m_View = pView;
            m_Controller = pController;
            // Dashed square with a line weight of 1, used only as the rubber-band outline during
            // the drag.
            m_Square = new EldeVel.Model.Autoshapes.Square();
            m_Square.CreateObject();
            m_Square.Properties = new AbstractPropertySet();
            m_Square.Properties.Add(PropertyTypes.LineWeight, new LineWeightPropertyValue(1));
            m_Square.Properties.Add(PropertyTypes.LineStyle, new LineStylePropertyValue(LineStylePropertyValues.Dash));
            x1 = 0;
            y1 = 0;

            // Editor and box start hidden and unparented; Execute sizes, parents and shows them.
            m_Rtb = new Editor();
            m_Rtb.Presenter = m_Controller;
            m_Rbox = new ResizeBox(m_View.GetControl());
            m_Rbox.ImeMode = ImeMode.On;
            m_Rtb.ImeMode = ImeMode.On;
            m_Rtb.rtbText.ImeMode = ImeMode.On;
            m_Rtb.rtbText.WordWrap = true;
            m_Rtb.rtbText.ScrollBars = RichTextBoxScrollBars.None;
            m_Rbox.Visible = false;
            m_Rbox.Hide();
            m_Rtb.IsPopUp = true;
            m_Rtb.Hide();
            m_Rtb.Visible = false;
            m_Disposed = false;
            
            // Destruction of the editor's handle flips m_Disposed, so later focus or close events
            // skip the finishing work.
            m_Rtb.HandleDestroyed +=new EventHandler(OnRtbHandleDestroyed);
        }

        /// <summary>
        /// Counts only newlines and spaces as invisible. For example, " \n " gives false, while
        /// "\t" gives true because tabs are not stripped.
        /// </summary>
        public static bool IsTextContainsVisibleSimbols(string pText)
        {
            string r = pText.Replace("\n", string.Empty).Replace(" ", string.Empty);
            return r.Length > 0;
        }

        protected override void InitializeNewObjectOutline()
        {
            if (IsCanceled)
            {
                return;
            }

            base.InitializeNewObjectOutline();
            // The outline square lives as a temporary object for the drag; Execute removes it
            // again.
            Parent.AddTemporaryObjects(
                new ObjectWithProperties[]{
                    m_Square
                });
        }

        public override void Execute(System.Drawing.PointF pPoint1, System.Drawing.PointF pPoint2)
        {
            if (IsCanceled)
            {
                return;
            }

            // The outline is removed before the base Execute runs, so it does not stay on the page
            // next to the real object.
            Parent.RemoveTemporaryObjects(
                new ObjectWithProperties[]{
                    m_Square
                });

            base.Execute(pPoint1, pPoint2);
            m_View.UpdateView();
            // Normalizes the two drag points so that left is not greater than right and top is not
            // greater than bottom, whatever direction the drag went.
            float left = pPoint1.X;
            if (pPoint2.X < left)
            {
                left = pPoint2.X;
            }
            float top = pPoint1.Y;
            if (pPoint2.Y < top)
            {
                top = pPoint2.Y;
            }
            float right = pPoint1.X;
            if (pPoint2.X > right)
            {
                right = pPoint2.X;
            }
            float bottom = pPoint1.Y;
            if (pPoint2.Y > bottom)
            {
                bottom = pPoint2.Y;
            }
            x1 = left;
            y1 = top;
            PointF lLeftTop = m_View.WorldPointToViewPoint(new PointF(left, top));
            PointF lRightBottom = m_View.WorldPointToViewPoint(new PointF(right, bottom));
            float width = lRightBottom.X - lLeftTop.X;
            float height = lRightBottom.Y - lLeftTop.Y;
            // A click without a drag gives zero width or height; a default square of 250 * Zoom
            // pixels is used instead, so zoom 0.5 gives 125.
            if ((width == 0) || (height == 0))
            {
                width = height = 250 * m_View.Zoom;
            }

            // The box is shifted up and left by its border, so its inner area, where the docked
            // editor sits, starts at the dragged top-left corner.
            m_Rbox.Location = new Point((int)lLeftTop.X - m_Rbox.BorderWidth, (int)lLeftTop.Y - m_Rbox.BorderWidth);

            m_Rtb.Name = "Rich";
            m_Rtb.rtbText.ImeMode = ImeMode.NoControl;

            // Size is the rectangle plus both borders, clipped to the view's edge. For example,
            // width 300, border 4, view width 800 and box X 600 give min(308, 200) = 200.
            int lWidth = Math.Min((int)(width + m_Rbox.BorderWidth * 2), m_View.Width - m_Rbox.Location.X);
            int lHeight = Math.Min((int)(height + m_Rbox.BorderWidth * 2), m_View.Height - m_Rbox.Location.Y);
            m_Rbox.Size = new Size(lWidth, lHeight);
            m_Rtb.TabIndex = 0;
            m_Rtb.Text = "";
            m_Rbox.Parent = m_View.GetControl();
            m_Rbox.Controls.Add(m_Rtb);
            m_Rtb.Dock = DockStyle.Fill;
            m_Rtb.rtbText.ZoomFactor = m_View.Zoom;
            m_Rtb.Renovate();

            Rectangle screenRectangle = Screen.GetWorkingArea(m_View.GetControl());
            Point viewScreenCoords = m_View.PointToScreen(new Point(0, 0));

            // Places the toolbar just above the box. X is capped so its right edge stays inside
            // the screen working area, and Y is raised to at least the working area's top. Both
            // are computed in view-local coordinates and then converted to screen coordinates.
            int pux = Math.Min((int)lLeftTop.X - m_Rbox.BorderWidth, screenRectangle.Right - m_Rtb.PopUpTool.Size.Width - viewScreenCoords.X);
            int puy = Math.Max((int)lLeftTop.Y - (m_Rtb.PopUpTool.Size.Height + m_Rbox.BorderWidth), screenRectangle.Top - viewScreenCoords.Y);
            m_Rtb.PopUpTool.StartPosition = FormStartPosition.Manual;
            m_Rtb.PopUpTool.Location = m_View.PointToScreen(new Point(pux, puy));

            m_Rtb.PopUpTool.Show();
            m_Rtb.Visible = true;
            m_Rbox.Visible = true;
            m_Rtb.Show();
            m_Rtb.Focus();

            // These handlers are attached only after the box became visible, so showing it does
            // not fire VisibleChanged and end editing at once. All three handlers finish the edit.
            m_Rbox.VisibleChanged += new EventHandler(OnRtbVisibleChanged);
            m_Rtb.rtbText.KeyDown += new KeyEventHandler(OnRtbKeyDown);
            m_Rtb.PopUpTool.Closed += new EventHandler(OnPopUpToolClosed);

            // Defaults used for any font property that the created object does not carry.
            string f_family = "Courier New";
            int f_size = 16;
            System.Drawing.Color f_color = System.Drawing.Color.Empty;
            System.Drawing.FontStyle f_style = System.Drawing.FontStyle.Regular;
            HorizontalAlignment f_alignment = HorizontalAlignment.Left;

            foreach (KeyValuePair<PropertyTypes, AbstractPropertyValue> pair in
                this.CreatedObject.Properties)
            {
                switch (pair.Key)
                {
                    case PropertyTypes.FontFamily:
                        f_family = ((FontFamilyPropertyValue)pair.Value).Family;
                        break;
                    case PropertyTypes.FontSize:
                        // The property's size is truncated to a whole number, so 10.5 becomes 10.
                        f_size = (int)(((FontSizePropertyValue)pair.Value).Size);
                        break;
                    case PropertyTypes.FontBold:
                        if (((FontBoldPropertyValue)pair.Value).Bold)
                        {
                            f_style |= System.Drawing.FontStyle.Bold;
                        }
                        break;
                    case PropertyTypes.FontItalic:
                        if (((FontItalicPropertyValue)pair.Value).Italic)
                        {
                            f_style |= System.Drawing.FontStyle.Italic;
                        }
                        break;
                    case PropertyTypes.FontUnderline:
                        if (((FontUnderlinePropertyValue)pair.Value).Underline)
                        {
                            f_style |= System.Drawing.FontStyle.Underline;
                        }
                        break;
                    case PropertyTypes.Color:
                        System.Drawing.Color clr = ((ColorPropertyValue)pair.Value).Color;
                        // The color is rebuilt from RGB alone, so any transparency in the property
                        // is dropped and the text color is opaque.
                        f_color = System.Drawing.Color.FromArgb(clr.R, clr.G, clr.B);
                        break;
                    case PropertyTypes.FontAlignment:
                        switch (((FontAlignmentPropertyValue)pair.Value).Align)
                        {
                            case FontAlignmentPropertyValues.Center:
                                f_alignment = HorizontalAlignment.Center;
                                break;
                            case FontAlignmentPropertyValues.Left:
                                // In a right-to-left locale, the Left and Right alignment values
                                // are swapped before they reach the editor.
                                if (Locale.IsRightToLeft)
                                {
                                    f_alignment = HorizontalAlignment.Right;
                                }
                                else
                                {
                                    f_alignment = HorizontalAlignment.Left;
                                }
                                break;
                            case FontAlignmentPropertyValues.Right:
                                if (Locale.IsRightToLeft)
                                {
                                    f_alignment = HorizontalAlignment.Left;
                                }
                                else
                                {
                                    f_alignment = HorizontalAlignment.Right;
                                }
                                break;
                        }
                        break;
                    // Indent properties are read but have no effect on the editor.
                    case PropertyTypes.FontIndentLeft:
                        break;
                    case PropertyTypes.FontIndentRight:
                        break;
                }
            }

            m_Rtb.rtbText.Font = new Font(
                f_family, f_size, f_style);


            TextStyle ts = new TextStyle();
            ts.Alignment = f_alignment;
            // TEXT_ALL applies the whole style to the editor's text.
            ts.EventType = UIEvents.TEXT_ALL;
            ts.Style = f_style;
            ts.FontName = f_family;
            ts.FontSize = f_size;
            ts.Color = f_color;

            m_Rtb.SetTextStyle(ts);
        }

        /// <summary>
        /// Fits the outline square to the dragged rectangle: its position becomes the rectangle's
        /// center, and its scale is the rectangle size divided by the square's unscaled frame size.
        /// </summary>
        protected override void ProcessNewObjectOutline(
            IView pView, IEngine pEngine,
            System.Drawing.PointF pPoint1, System.Drawing.PointF pPoint2)
        {
            if (IsCanceled)
            {
                return;
            }

            if (CreatedObject != null)
            {   
                float left = pPoint1.X;
                if (pPoint2.X < left)
                {
                    left = pPoint2.X;
                }
                float top = pPoint1.Y;
                if (pPoint2.Y < top)
                {
                    top = pPoint2.Y;
                }
                float right = pPoint1.X;
                if (pPoint2.X > right)
                {
                    right = pPoint2.X;
                }
                float bottom = pPoint1.Y;
                if (pPoint2.Y > bottom)
                {
                    bottom = pPoint2.Y;
                }
                float width = right - left;
                float height = bottom - top;

                m_Square.Position = new PointF(left + (width / 2), top + (height / 2));
                if (m_Square.Frame != null)
                {
                    float cwidth = m_Square.Frame.Point2.X - m_Square.Frame.Point1.X;
                    float cheight = m_Square.Frame.Point2.Y - m_Square.Frame.Point1.Y;
                    // The scale is updated only for drags larger than 1 unit each way. For
                    // example, frame width 100 and drag width 250 give scale X 2.5.
                    if ((width > 1) && (height > 1))
                    {
                        m_Square.Scale = new PointF(width / cwidth, height / cheight);
                        pEngine.InvalidateRegion(pView, Parent, m_Square.GetSelectionBounds());
                    }
                }
            }
        }

        /// <summary>
        /// Finishes the edit for Escape, the popup closing or the box's visibility changing. It can
        /// be reached more than once, so it unhooks those handlers first and relies on m_Disposed.
        /// </summary>
        void OnRtbLostFocus(object pSender, EventArgs pEventArgs)
        {
            if (IsCanceled)
            {
                return;
            }

            // Unhooked before Hide below, which raises VisibleChanged and would otherwise call
            // this method again.
            m_Rbox.VisibleChanged -= OnRtbVisibleChanged;
            m_Rtb.rtbText.KeyDown -= OnRtbKeyDown;
            m_Rtb.PopUpTool.Closed -= OnPopUpToolClosed;

            if (!m_Disposed)
            {
                // The measured size starts from ActualTextSize and grows to the furthest character
                // origin found over the whole selected text; its height is then capped at the
                // editor's height.
                m_Rtb.rtbText.SelectAll();
                SizeF size = (SizeF)m_Rtb.ActualTextSize;

                for (int i = 0; i < m_Rtb.rtbText.SelectedText.Length; i++)
                {
                    if (m_Rtb.rtbText.GetPositionFromCharIndex(i).X > size.Width)
                    {
                        size.Width = m_Rtb.rtbText.GetPositionFromCharIndex(i).X;
                    }
                    if (m_Rtb.rtbText.GetPositionFromCharIndex(i).Y > size.Height)
                    {
                        size.Height = m_Rtb.rtbText.GetPositionFromCharIndex(i).Y;
                    }
                }

                if (size.Height > m_Rtb.Height)
                {
                    size.Height = m_Rtb.Height;
                }

                if (m_Rbox.Visible)
                {
                    m_Rbox.Hide();
                }
                m_Rtb.PopUpTool.Hide();

                // Empty or whitespace-only text cancels the command instead of adding an object.
                if ((m_Rtb.rtbText.TextLength > 0) 
                    && (IsTextContainsVisibleSimbols(m_Rtb.rtbText.Text)) )
                {
                    // In a right-to-left locale, unless the RTF contains either marker string,
                    // paragraph direction is rewritten. Existing \rtlpar becomes \rtlch first, and
                    // only then does \ltrpar become \rtlpar, so the second replacement is not
                    // undone by the first.
                    if (EldeVel.Localization.Locale.IsRightToLeft 
                        && !m_Rtb.rtbText.Rtf.Contains("Arabic")
                        && !m_Rtb.rtbText.Rtf.Contains("B7\\tab"))
                    {
                        m_Rtb.rtbText.Rtf =
                            m_Rtb.rtbText.Rtf.Replace("\\rtlpar", "\\rtlch");
                        m_Rtb.rtbText.Rtf =
                            m_Rtb.rtbText.Rtf.Replace("\\ltrpar", "\\rtlpar");
                    }
                    AbstractTextualObject abstractTextualObject = new AbstractTextualObject(m_Rtb.rtbText.Rtf);

                    // The box location plus its border gives the editor's top-left in view
                    // coordinates; adding the measured size gives the bottom-right. Both are
                    // mapped to world coordinates.
                    PointF lLeftTop = m_View.ViewPointToWorldPoint(new PointF(m_Rbox.Location.X + m_Rbox.BorderWidth, m_Rbox.Location.Y + m_Rbox.BorderWidth));
                    PointF lRightBottom = m_View.ViewPointToWorldPoint(new PointF(m_Rbox.Location.X + size.Width + m_Rbox.BorderWidth, m_Rbox.Location.Y + size.Height + m_Rbox.BorderWidth));

                    x1 = lLeftTop.X;
                    y1 = lLeftTop.Y;

                    // The frame runs from the origin to the size, the position is the center, and
                    // the textual object spans minus half to plus half. For example, corners
                    // (10,20) and (110,70) give frame (0,0)-(100,50), position (60,45) and text
                    // points (-50,-25) to (50,25).
                    CreatedObject.Frame = new AbstractRectangle(
                        new PointF(0, 0),
                        new PointF(lRightBottom.X - lLeftTop.X, lRightBottom.Y - lLeftTop.Y)
                        );
                    CreatedObject.Position = new PointF(
                        x1 + (CreatedObject.Frame.Point2.X / 2),
                        y1 + (CreatedObject.Frame.Point2.Y / 2));
                    CreatedObject.Scale = new PointF(1.0f, 1.0f);
                    abstractTextualObject.Point1 = new PointF(
                        -Math.Abs((CreatedObject.Frame.Point2.X / 2)),
                        -Math.Abs((CreatedObject.Frame.Point2.Y / 2)));
                    abstractTextualObject.Point2 = new PointF(
                        Math.Abs((CreatedObject.Frame.Point2.X / 2)),
                        Math.Abs((CreatedObject.Frame.Point2.Y / 2)));

                    ((Text)(CreatedObject)).AbstractTextualObject = abstractTextualObject;

                    Parent.Add(CreatedObject);
                }
                else
                {
                    Cancel();
                }

                // The controls are hidden, disabled and disposed here; m_Disposed then makes any
                // later call skip this block.
                m_Rtb.Visible = false;
                m_Rbox.Visible = false;
                m_Rtb.Enabled = false;
                m_Rbox.Enabled = false;
                m_Rtb.PopUpTool.Dispose();
                m_Rtb.Dispose();
                m_Rbox.Dispose();
                System.GC.Collect();

                m_Disposed = true;

                // Runs after both the add and the cancel branches.
                Parent.UndoRedoStack.CreateUndoPoint(this, true);
                

                m_View.UpdateView();
                m_Controller.FireModelChanged(this);
            }
            // Cleared even when the block was skipped, releasing the one-editor slot for the next
            // text command.
            m_isTextboxOnFocus = false;
            m_isCommandHoldFocus = false;
        }

        public override void Cancel()
        {
            // Only the instance that took the slot releases it. A command cancelled in its
            // constructor because another owns the editor leaves that owner's flag intact.
            if (m_isCommandHoldFocus == true)
            {
                m_isTextboxOnFocus = false;
                m_isCommandHoldFocus = false;
            }

            base.Cancel();
        }

        void OnRtbKeyDown(object pSender, KeyEventArgs pEventArgs)
        {
            // Escape ends editing like losing focus: typed text is kept and added, not discarded.
            if (pEventArgs.KeyCode == Keys.Escape)
            {
                OnRtbLostFocus(pSender, pEventArgs);
            }
        }

        void OnPopUpToolClosed(object pSender, EventArgs pEventArgs)
        {
            OnRtbLostFocus(pSender, pEventArgs);
        }

        void OnRtbVisibleChanged(object pSender, EventArgs pEventArgs)
        {
            OnRtbLostFocus(pSender, pEventArgs);
        }
        
        void OnRtbHandleDestroyed(object pSender, EventArgs pEventArgs)
        {
            m_Disposed = true;
        }

    }
}
