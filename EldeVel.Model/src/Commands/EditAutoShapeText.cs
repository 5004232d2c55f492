/*
 * Lets the user type rich text into the text area of the selected filled shape, using a pop-up
 * editor placed over the view. The constructor builds the hidden editor and takes the first
 * selected object. Execute sizes and places the editor over the shape's text rectangle, loads any
 * existing RTF, shows the formatting pop-up and hooks key, close and form-click events. Pressing
 * Escape, closing the pop-up or clicking outside the editor all lead to OnRtbLostFocus, which
 * writes the text back to the shape, disposes the editor, records an undo point and refreshes the
 * view; m_Disposed makes that ending run once.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using EldeVel.Model.Abstractions;
using EldeVel.Model.Dialogs;
using EldeVel.Model.Interface;
using EldeVel.Model.Property;
using EldeVel.Utility;

namespace EldeVel.Model.Commands
{
    internal sealed class EditAutoShapeText : BasePageCommand
    {
        // Engine, View & Presenter
        private readonly IEngine m_Engine;
        private readonly IView m_View;
        private readonly IController m_Presenter;

        // Properties
        private readonly AbstractPropertySet m_Prop;

        // Object & Command
        private readonly FilledObject m_Obj;
        private AbstractTextualObject m_TextOld;
        private AbstractTextualObject m_Text;

        // Control
        private readonly Editor m_Rtb;
        /// <summary>
        /// Set once the editor is torn down or its handle is destroyed; later event callbacks then
        /// do nothing.
        /// </summary>
        private bool m_Disposed;

        #region Constructor

        public EditAutoShapeText(Page pPage,
			Selection pSelection,
            AbstractPropertySet pPropertySet,
			IView pView,
			IEngine pEngine,
            IController pPresenter) : base(CommandName.CreateAutoShapeText, pPage)
        {
            // Engine, View & Presenter
            m_Engine = pEngine;
            m_View = pView;
            m_Presenter = pPresenter;

            // Properties
            m_Prop = pPropertySet;

            // Control
            m_Rtb = new Editor();
            m_Rtb.Presenter = m_Presenter;
            m_Rtb.Font = new Font("Courier New", 16);
            m_Rtb.IsPopUp = true;
            m_Rtb.IsHoldSize = true;
            m_Rtb.Hide();
            m_Rtb.Visible = false;
            m_Rtb.rtbText.WordWrap = true;
            m_Rtb.HandleDestroyed += OnRtbHandleDestroyed;
            m_Rtb.Load += OnRtbLoad;
            m_Rtb.rtbText.SelectionChanged += OnRtbTextSelectionChanged;
            m_Disposed = false;

            // Object
            m_Obj = (FilledObject)pSelection[0];

            // Present option
            m_Rtb.rtbText.ZoomFactor = m_View.Zoom;
            // The editor becomes a child of the view's control, so its Location is in that
            // control's coordinates, matching what WorldPointToViewPoint returns in Execute.
            m_Rtb.Parent = m_View.GetControl();
            m_Rtb.Visible = false;
        }

        #endregion Constructor

        #region Method

        #region Public

        // CanExecute
        public override bool CanExecute(PointF pPoint1, PointF pPoint2)
        {
            // TextRectangle must exist because Execute reads both of its corners to size and place
            // the editor.
            return base.CanExecute(pPoint1, pPoint2) &&
                   m_CurPage != null &&
                   m_Engine != null &&
                   m_View != null &&
                   m_Prop != null &&
                   m_Obj != null &&
                   m_Obj.TextRectangle != null;
        }

        // Execute
        public override void Execute(PointF pPoint1, PointF pPoint2)
        {
            // Update
            m_View.UpdateView();

            // Editor size in pixels is the text-rectangle extent times the absolute scale times
            // zoom. For example, a 100-unit width at scale -2 and zoom 1.5 gives 300 pixels; the
            // absolute value keeps mirrored shapes from producing a negative size.
            float width = ((m_Obj.TextRectangle.Point2.X - m_Obj.TextRectangle.Point1.X) *
                           Math.Abs(m_Obj.Scale.X)) * m_View.Zoom;
            float height = ((m_Obj.TextRectangle.Point2.Y - m_Obj.TextRectangle.Point1.Y) *
                            Math.Abs(m_Obj.Scale.Y)) * m_View.Zoom;

            // Calculate the real size of this text holder according
            // to current angle
            PointF[] arrRotatedText = new[] { m_Obj.TextRectangle.Point1, m_Obj.TextRectangle.Point2 };
            // The corners are rotated by the shape's angle and scaled by its scale, so the half
            // extents below follow the shape's current orientation; the matrix is disposed
            // straight after.
            using (Matrix objMatrix = new Matrix())
            {
                objMatrix.Rotate(m_Obj.Angle);
                objMatrix.Scale(m_Obj.Scale.X, m_Obj.Scale.Y);
                objMatrix.TransformPoints(arrRotatedText);
            }
            // Half extents can be negative after rotation or a negative scale; the comparisons
            // that set x and y below pick the top-left corner either way.
            float halfWidth = (arrRotatedText[1].X - arrRotatedText[0].X) / 2;
            float halfHeight = (arrRotatedText[1].Y - arrRotatedText[0].Y) / 2;

            // Adjust TextHolder
            float left = m_Obj.Position.X - halfWidth;
            float top = m_Obj.Position.Y - halfHeight;
            float right = m_Obj.Position.X + halfWidth;
            float bottom = m_Obj.Position.Y + halfHeight;

            // Caculate real x and y for control
            float x = left <= right ? left : right;
            float y = top <= bottom ? top : bottom;
            // The top-left corner, taken around the shape's position in world coordinates, is
            // converted to view pixels for the editor's location.
            PointF newLocation = m_View.WorldPointToViewPoint(new PointF(x, y));

            // Move it
            m_Rtb.Location = new Point((int)newLocation.X, (int)newLocation.Y);

            m_Rtb.Renovate();
            m_Rtb.Size = new Size((int)width, (int)height);
            m_Rtb.rtbText.ZoomFactor = m_View.Zoom;

            // Bring to front
            m_Rtb.BringToFront();

            // Position popup tool
            Rectangle screenBounds = Screen.GetWorkingArea(m_View.GetControl()); // Screen working bounds
            Point controlBounds = m_View.PointToScreen(new Point(0, 0)); // Control working bounds
            // The pop-up's left edge is clamped so its right edge stays inside the screen working
            // area, and its top sits one pop-up height above the editor but not above that area.
            // Both values are relative to the view origin, hence controlBounds is subtracted.
            // Example: right 1920, pop-up width 300, view X 100 and editor X 1700 give min(1700,
            // 1520) = 1520, so the pop-up ends at screen X 1920.
            int intLeft = Math.Min((int)newLocation.X, screenBounds.Right - m_Rtb.PopUpTool.Size.Width - controlBounds.X);
            int intTop = Math.Max((int)newLocation.Y - m_Rtb.PopUpTool.Size.Height, screenBounds.Top - controlBounds.Y);

            // Set popuptool location
            m_Rtb.PopUpTool.StartPosition = FormStartPosition.Manual;
            m_Rtb.PopUpTool.Location = m_View.PointToScreen(new Point(intLeft, intTop));
            m_Rtb.PopUpTool.Show();
            m_Rtb.PopUpTool.TopMost = false;

            // Set font and color.
            Color color = Color.Black;
            m_Rtb.rtbText.Font = new Font("Times New Roman", 24, FontStyle.Regular);
			// Default style set before any stored RTF is loaded; loaded RTF brings its own
			// formatting.
			TextStyle ts = new TextStyle
				{
					Alignment = HorizontalAlignment.Left,
					EventType = EventType.ALL,
					Style = FontStyle.Regular,
					FontName = "Times New Roman",
					FontSize = 24,
                    Color = color
				};
            m_Rtb.Show();
            m_Rtb.SetTextStyle(ts);

            // Set values
            m_TextOld = m_Obj.AbstractTextualObject;
            // Clearing first means a shape without text starts with an empty editor.
            m_Rtb.rtbText.Clear();
            // Resetting the zoom to 1 means the view zoom is assigned as a change rather than as
            // the current value; the same pair is repeated after the final Show.
            m_Rtb.rtbText.ZoomFactor = 1.0f;
            m_Rtb.rtbText.ZoomFactor = m_View.Zoom;
            if (m_TextOld != null)
            {
                m_Rtb.rtbText.Rtf = m_TextOld.RTFText;
            }

            // Hook events
            m_Rtb.rtbText.KeyDown += OnRtbKeyDown;
            m_Rtb.PopUpTool.Closed += OnPopUpToolClosed;
            Control control = m_View.GetControl();
            // The form-click hook exists only when the view's form carries a Clicker in its Tag;
            // that Clicker's FormClick then reaches OnCreateAutoShapeTextCommandFormClick.
            if (control != null)
            {
                Form form = control.FindForm();
                if (form != null && form.Tag != null)
                {
                    ((Clicker)form.Tag).FormClick += OnCreateAutoShapeTextCommandFormClick;
                }
            }

            // Show
            m_Rtb.Show();
            m_Rtb.rtbText.ZoomFactor = 1.0f;
            m_Rtb.rtbText.ZoomFactor = m_View.Zoom;
            m_Rtb.rtbText.Focus();
            // Setting SelectionStart to 0 and then to the text length leaves the caret after the
            // last character.
            m_Rtb.rtbText.SelectionStart = 0;
            m_Rtb.rtbText.SelectionStart = m_Rtb.rtbText.TextLength;
        }

        #endregion Public

        #region Private

        /// <summary>
        /// Commits the edit and tears the editor down. Non-empty text becomes a new textual object
        /// spanning the shape's text rectangle; an empty editor removes any existing text instead.
        /// </summary>
        private void OnRtbLostFocus(object pSender, EventArgs pEventArgs)
        {
            if (!m_Disposed)
            {
                // Handlers are unhooked before the pop-up is hidden and disposed; m_Disposed also
                // guards against re-entry.
                m_Rtb.rtbText.KeyDown -= OnRtbKeyDown;
                m_Rtb.PopUpTool.Closed -= OnPopUpToolClosed;
                Control control = m_View.GetControl();
                if (control != null)
                {
                    Form form = control.FindForm();
                    if (form != null && form.Tag != null)
                    {
                        ((Clicker)form.Tag).FormClick -= OnCreateAutoShapeTextCommandFormClick;
                    }
                }
                m_Rtb.PopUpTool.Hide();
                if (m_Rtb.rtbText.TextLength > 0)
                {
                    m_Text = new AbstractTextualObject(m_Rtb.rtbText.Rtf)
                                 {
                                     Point1 =
                                         new PointF(
                                         m_Obj.TextRectangle.Point1.X, m_Obj.TextRectangle.Point1.Y),
                                     Point2 =
                                         new PointF(
                                         m_Obj.TextRectangle.Point2.X, m_Obj.TextRectangle.Point2.Y)
                                 };
                    // Flip flags are read from the previous text object before it is replaced;
                    // with no previous text both are false.
                    AbstractTextualObject atobj = m_Obj.AbstractTextualObject;
                    bool hFlipped = atobj != null && atobj.HFlipped;
                    bool vFlipped = atobj != null && atobj.VFlipped;
                    m_Obj.AbstractTextualObject = m_Text;
                    m_Text.HFlipped = hFlipped;
                    m_Text.VFlipped = vFlipped;
                }
                else
                {
                    AbstractTextualObject atobj = m_Obj.AbstractTextualObject;
                    if (atobj != null)
                    {
                        m_Obj.AbstractTextualObject = null;
                    }
                }

                // Hide control
                m_Rtb.Visible = false;
                m_Rtb.Enabled = false;
                m_Rtb.PopUpTool.Dispose();
                m_Rtb.Dispose();
                GC.Collect();
                // m_Disposed is set before the undo point and model-change notice, so any callback
                // they trigger finds the command finished.
                m_Disposed = true;
                m_CurPage.UndoRedoStack.CreateUndoPoint(this, true);
                // The controller's active view goes back to this view, which is redrawn before
                // listeners are told of the change.
                m_Presenter.ActiveView = m_View;
                m_View.UpdateView();
                m_Presenter.FireModelChanged(this);
            }
        }

        private void OnRtbKeyDown(object pSender, KeyEventArgs pEventArgs)
        {
            // Escape ends editing and keeps the typed text, the same as the other exits.
            if (pEventArgs.KeyCode == Keys.Escape)
            {
                OnRtbLostFocus(pSender, pEventArgs);
            }
        }

        /// <summary>
        /// Closing the formatting pop-up also commits the edit.
        /// </summary>
        private void OnPopUpToolClosed(object pSender, EventArgs pEventArgs)
        {
            OnRtbLostFocus(pSender, pEventArgs);
        }

        private void OnCreateAutoShapeTextCommandFormClick(object pSender, Point pPoint)
        {
            if (!m_Disposed)
            {
                // Tests if the mouse click is located within the owner's bounds
                if (!m_Rtb.ClientRectangle.Contains(m_Rtb.PointToClient(pPoint)))
                {
                    // OnRtbLostFocus removes this handler again; removing a delegate that is no
                    // longer attached does nothing.
                    Control control = m_View.GetControl();
                    if (control != null)
                    {
                        Form form = control.FindForm();
                        if (form != null && form.Tag != null)
                        {
                            ((Clicker)form.Tag).FormClick -= OnCreateAutoShapeTextCommandFormClick;
                        }
                    }

                    OnRtbLostFocus(null, null);
                }
            }
        }

        /// <summary>
        /// Once the handle is destroyed, later callbacks must not touch the editor.
        /// </summary>
        private void OnRtbHandleDestroyed(object pSender, EventArgs pEventArgs)
        {
            m_Disposed = true;
        }

        /// <summary>
        /// Reapplies the view zoom when the editor loads.
        /// </summary>
        private void OnRtbLoad(object pSender, EventArgs pEventArgs)
        {
            m_Rtb.rtbText.ZoomFactor = m_View.Zoom;
        }

        private void OnRtbTextSelectionChanged(object pSender, EventArgs pEventArgs)
        {
            // Reapplied on each selection change so the editor text stays at the view's zoom.
            m_Rtb.rtbText.ZoomFactor = m_View.Zoom;
        }

        #endregion Private

        #endregion Method
    }
}
