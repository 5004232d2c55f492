/*
 * Lets the user type new text into an autoshape's text area through a pop-up rich text editor laid
 * over the shape. The constructor takes the first selected object and builds a hidden editor.
 * Execute sizes and places the editor from the shape's text rectangle, scale, rotation and the
 * view zoom, shows its tool window, applies a default style and subscribes to key, close and
 * form-click events. Escape, closing the tool window, or a click outside the editor all lead to
 * OnRtbLostFocus. That method runs once: it stores the typed RTF on the shape or calls Cancel,
 * disposes the editor, records an undo point and refreshes the view.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Dialogs;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.Model.Commands
{
    /// <summary>
    /// Used to replace the text in an autoshape with a text: basrically places the rich text box on that shape, and puts the text there.
    /// Activated by clicking on the text object of an autoshape.
    /// </summary>
    internal sealed class CreateAutoShapeTextCommand : BasePageCommand
    {
        private readonly IEngine m_Engine;
        private readonly FilledObject m_Obj;
        private readonly IController m_Presenter;
        private readonly Editor m_Rtb;
        private readonly IView m_View;
        /// <summary>
        /// Set once editing has been torn down or the editor's handle is destroyed; OnRtbLostFocus
        /// and the form-click handler do nothing while it is true, so teardown runs at most once.
        /// </summary>
        private bool m_Disposed;

        public CreateAutoShapeTextCommand(Page pPage, Selection pSelection, IView pView, IEngine pEngine, IController pPresenter)
            : base(CommandName.CreateAutoShapeText, pPage)
        {
            m_Engine = pEngine;
            m_View = pView;
            m_Presenter = pPresenter;
            m_Rtb = new Editor();
            m_Rtb.Presenter = m_Presenter;
            m_Rtb.Font = new Font("Courier New", 16);
            m_Rtb.IsPopUp = true;
            m_Rtb.IsHoldSize = true;
            m_Rtb.Hide();
            m_Rtb.Visible = false;
            m_Rtb.rtbText.WordWrap = true;
            m_Rtb.HandleDestroyed += OnRtbHandleDestroyed;
            m_Disposed = false;
            // Only the first selected object is used, and it must be a FilledObject or the cast
            // throws InvalidCastException.
            m_Obj = (FilledObject)pSelection[0];
        }

        public override bool CanExecute(PointF pPoint1, PointF pPoint2)
        {
            // The text rectangle must exist because Execute and OnRtbLostFocus read its corners
            // without further checks.
            return base.CanExecute(pPoint1, pPoint2) && m_CurPage != null && m_Obj != null &&
                   m_Obj.TextRectangle != null;
        }

        public override void Execute(PointF pPoint1, PointF pPoint2)
        {
            m_View.UpdateView();
            m_Rtb.Parent = m_View.GetControl();
            // Editor size in view pixels is the local text-rectangle extent times the absolute
            // scale, so a flipped shape still gets a positive size, times zoom; for example,
            // extent 100, scale -2 and zoom 1.5 give 300.
            float width = (m_Obj.TextRectangle.Point2.X - m_Obj.TextRectangle.Point1.X) *
                          Math.Abs(m_Obj.Scale.X) * m_View.Zoom;
            float height = (m_Obj.TextRectangle.Point2.Y - m_Obj.TextRectangle.Point1.Y) *
                           Math.Abs(m_Obj.Scale.Y) * m_View.Zoom;
            PointF[] points = new PointF[] {m_Obj.TextRectangle.Point1, m_Obj.TextRectangle.Point2};
            // With the default prepend order, Rotate followed by Scale scales the corners first
            // and then rotates them about the origin, which gives their offsets in world
            // orientation.
            using (Matrix translationMatrix = new Matrix())
            {
                translationMatrix.Rotate(m_Obj.Angle);
                translationMatrix.Scale(m_Obj.Scale.X, m_Obj.Scale.Y);
                translationMatrix.TransformPoints(points);
            }
            // Half of the transformed diagonal is the offset from the shape's Position, so the box
            // is centred on Position; for example, corners (-50,-20) and (50,20) with scale (-1,1)
            // become (50,-20) and (-50,20), giving offsets of -50 and 20.
            float absXOffset = (points[1].X - points[0].X)/2;
            float absYOffset = (points[1].Y - points[0].Y)/2;
            float l = m_Obj.Position.X - absXOffset;
            float t = m_Obj.Position.Y - absYOffset;
            float r = m_Obj.Position.X + absXOffset;
            float b = m_Obj.Position.Y + absYOffset;
            // A negative scale or a rotation can swap the corners, so the smaller coordinate is
            // taken; in the example above r = X-50 is below l = X+50, so left becomes X-50.
            float left = l;
            if (r < left)
                left = r;
            float top = t;
            if (b < top)
                top = b;
            // The world top-left is mapped to the view's client coordinates, which the editor's
            // parent uses.
            PointF p = m_View.WorldPointToViewPoint(new PointF(left, top));
            m_Rtb.Location = new Point((int) p.X, (int) p.Y);
            m_Rtb.rtbText.ZoomFactor = m_View.Zoom;
            m_Rtb.Renovate();
            m_Rtb.Size = new Size((int) width, (int) height);
            m_Rtb.BringToFront();
            m_Rtb.Show();
            m_Rtb.rtbText.ZoomFactor = m_View.Zoom;
            // The tool window is placed in the view's client coordinates and then mapped to the
            // screen, so the working-area edges are shifted by the parent's screen origin before
            // clamping.
            Rectangle ScreenRectangle = Screen.GetWorkingArea(m_View.GetControl());
            Point ParentTopLeft = m_View.PointToScreen(new Point(0, 0));
            int UsedScreenPos_X = Math.Min(
                (int) p.X,
                ScreenRectangle.Right - m_Rtb.PopUpTool.Size.Width - ParentTopLeft.X);
            // The tool window sits its own height above the editor but is not allowed above the
            // working area; for example, p.Y = 30, height 50 and parent origin at screen y 10 give
            // max(-20, -10) = -10, which is screen y 0.
            int UsedScreenPos_Y = Math.Max((int) p.Y - m_Rtb.PopUpTool.Size.Height,
                ScreenRectangle.Top - ParentTopLeft.Y);
            m_Rtb.PopUpTool.StartPosition = FormStartPosition.Manual;
            m_Rtb.PopUpTool.Location = m_View.PointToScreen(new Point(UsedScreenPos_X, UsedScreenPos_Y));
            m_Rtb.PopUpTool.Show();
            m_Rtb.PopUpTool.TopMost = false;
            Color color = Color.Black;
            // Typing starts in 24-point black regular Times New Roman, left aligned; the EventType
            // flags select which style parts SetTextStyle applies.
            m_Rtb.rtbText.Font = new Font("Times New Roman", 24, FontStyle.Regular);
            TextStyle style = new TextStyle();
            style.Alignment = HorizontalAlignment.Left;
            style.EventType = EventType.Style | EventType.Font | EventType.Size | EventType.Color | EventType.Alignment |
                              EventType.Direction;
            style.Style = FontStyle.Regular;
            style.FontName = "Times New Roman";
            style.FontSize = 24;
            style.Color = color;
            m_Rtb.SetTextStyle(style);

            m_Rtb.rtbText.KeyDown += OnRtbKeyDown;
            m_Rtb.PopUpTool.Closed += OnPopUpToolClosed;
            // The owning form's Tag, when it is set, is cast to Clicker so that clicks anywhere on
            // the form can end editing.
            Control _Control = m_View.GetControl();
            if (_Control != null)
            {
                Form _Form = _Control.FindForm();
                if (_Form != null)
                {
                    if (_Form.Tag != null)
                    {
                        Clicker _Clicker = (Clicker)_Form.Tag;
                        _Clicker.FormClick += CreateAutoShapeTextCommand_FormClick;
                    }
                }
            }
            // Make the text field visible BEFORE setting the focus.  This is to
            // ensure that Win32 message CM_SETFOCUS is fired prior to the
            // key down message.
            m_Rtb.Visible = true;
            float zoom = m_View.Zoom;
            // The text box is scaled by the view zoom in both directions just before it takes
            // focus.
            m_Rtb.rtbText.Scale(new SizeF(zoom, zoom));
            m_Rtb.rtbText.Focus();
        }

        /// <summary>
        /// Ends editing. It is called by Escape, by closing the tool window and by a click outside
        /// the editor, and it ignores its arguments. Non-empty text becomes the shape's textual
        /// object; empty text calls Cancel. An undo point is created on both paths.
        /// </summary>
        private void OnRtbLostFocus(object pSender, EventArgs pEventArgs)
        {
            if (!m_Disposed)
            {
                // Handlers are detached first so that no further key, close or click events reach
                // this method once teardown starts.
                m_Rtb.rtbText.KeyDown -= OnRtbKeyDown;
                m_Rtb.PopUpTool.Closed -= OnPopUpToolClosed;
                Control _Control = m_View.GetControl();
                Form _Form = _Control != null ? _Control.FindForm() : null;
                if (_Form != null && _Form.Tag != null)
                    ((Clicker)_Form.Tag).FormClick -= CreateAutoShapeTextCommand_FormClick;
                m_Rtb.PopUpTool.Hide();
                if (m_Rtb.rtbText.TextLength > 0)
                {
                    // The text keeps the editor's RTF and copies of the text-rectangle corners in
                    // the shape's local, unscaled coordinates; the shape's transform is not baked
                    // in.
                    AbstractTextualObject text = new AbstractTextualObject(m_Rtb.rtbText.Rtf);
                    text.Point1 = new PointF(m_Obj.TextRectangle.Point1.X, m_Obj.TextRectangle.Point1.Y);
                    text.Point2 = new PointF(m_Obj.TextRectangle.Point2.X, m_Obj.TextRectangle.Point2.Y);
                    m_Obj.AbstractTextualObject = text;
                    // A negative scale on an axis is recorded as a flip, so the text renders
                    // mirrored along with the shape.
                    if (m_Obj.Scale.X < 0)
                    {
                        text.HFlipped = true;
                    }
                    if (m_Obj.Scale.Y < 0)
                    {
                        text.VFlipped = true;
                    }
                }
                else
                    Cancel();
                m_Rtb.Visible = false;
                m_Rtb.Enabled = false;
                m_Rtb.PopUpTool.Dispose();
                m_Rtb.Dispose();
                //after disposing, it is appropriate to force the garbage collector to run
                GC.Collect();
                // It may already be true if disposing the editor raised HandleDestroyed; it is set
                // here either way.
                m_Disposed = true;
                // The undo point is recorded after the shape has been updated or Cancel has run,
                // and before the view refreshes and listeners are told that the model changed.
                m_CurPage.UndoRedoStack.CreateUndoPoint(this, true);
                m_Presenter.ActiveView = m_View;
                m_View.UpdateView();
                m_Presenter.FireModelChanged(this);
            }
        }


        /// <summary>
        /// Only Escape ends editing; other keys pass through to the text box.
        /// </summary>
        private void OnRtbKeyDown(object pSender, KeyEventArgs pEventArgs)
        {
            if (pEventArgs.KeyCode == Keys.Escape)
            {
                OnRtbLostFocus(pSender, pEventArgs);
            }
        }

        private void OnPopUpToolClosed(object pSender, EventArgs pEventArgs)
        {
            OnRtbLostFocus(pSender, pEventArgs);
        }

        /// <summary>
        /// pPoint is in screen coordinates, because PointToClient converts from the screen. Clicks
        /// inside the editor's client area are ignored and any other click ends editing.
        /// </summary>
        private void CreateAutoShapeTextCommand_FormClick(object pSender, Point pPoint)
        {
            if (!m_Disposed)
            {
                if (!m_Rtb.ClientRectangle.Contains(m_Rtb.PointToClient(pPoint)))
                {
                    Control _Control = m_View.GetControl();
                    if (_Control != null)
                    {
                        Form _Form = _Control.FindForm();
                        if (_Form != null)
                        {
                            if (_Form.Tag != null)
                            {
                                Clicker _Clicker = (Clicker)_Form.Tag;
                                _Clicker.FormClick -= CreateAutoShapeTextCommand_FormClick;
                            }
                        }
                    }
                    // Null arguments are acceptable because OnRtbLostFocus does not read its
                    // parameters.
                    OnRtbLostFocus(null, null);
                }
            }
        }

        /// <summary>
        /// If the editor's handle is destroyed, this blocks any later teardown from touching the
        /// disposed controls.
        /// </summary>
        private void OnRtbHandleDestroyed(object pSender, EventArgs pEventArgs)
        {
            m_Disposed = true;
        }
    }
}
