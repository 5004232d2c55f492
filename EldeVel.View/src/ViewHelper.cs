/*
 * Sits between a view and the objects that react to it: it turns view pixel positions into world
 * coordinates, reads the modifier keys, and passes mouse, drag-drop and view-rectangle events to
 * the listeners registered in its lists. It also runs rubber-band selection in three steps.
 * BeginSelection stores the start point, UpdateSelection is called during the drag to size a
 * temporary dotted square and recompute the covered objects, and EndSelection removes the square
 * and commits the final set. Every path that changes the shared Selection leads, through its
 * SelectionChanged handler, to a redraw of the view. The mouse cursor is chosen from the presenter
 * mode, markers, icons and figures under the pointer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using EldeVel.Configuration;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Autoshapes;
using EldeVel.Model.Drawn;
using EldeVel.Model.Interface;
using EldeVel.Model.Interface.Parameters;
using EldeVel.Model.Property;
using EldeVel.Utility;
using EldeVel.Utility.Logger;
using SingletonRepository = EldeVel.Model.SingletonRepository;

namespace EldeVel.View
{
    public sealed class ViewHelper
    {
        /// <summary>
        /// Drag-drop listeners in registration order; duplicates are not filtered, so a listener
        /// added twice is notified twice.
        /// </summary>
        private readonly List<IDragDropListener> m_DragListeners;
        /// <summary>
        /// The selection shared with callers through GetSelection; its SelectionChanged event is
        /// wired once in the constructor.
        /// </summary>
        private Selection m_Selection;
        private readonly List<IPointerActionListener> m_MouseListeners;


        /// <summary>
        /// The view this helper serves; it supplies size, zoom, page and engine for every
        /// conversion and hit test.
        /// </summary>
        private readonly IView m_View;
        private readonly List<IForm> m_ViewRectangleListeners;

        //Used for selection
        private PointF? m_StartSelectionPoint;

        //Selection autoshape
        private Square m_SelectionFrame;

        /// <summary>
        /// The initializer value is replaced in the constructor by GlobalSettings.MarkerROI, which
        /// is allowed because the field is readonly.
        /// </summary>
        private readonly int m_MarkerROI = 15;


        /// <summary>
        /// Creates empty listener lists and a fresh Selection, then subscribes to it so that any
        /// selection change redraws pView.
        /// </summary>
        public ViewHelper(IView pView)
        {
            m_View = pView;
            m_MouseListeners = new List<IPointerActionListener>();
            m_DragListeners = new List<IDragDropListener>();
            m_ViewRectangleListeners = new List<IForm>();
            m_StartSelectionPoint = null;
            m_MarkerROI = GlobalSettings.MarkerROI;
            m_Selection = new Selection();
            m_Selection.SelectionChanged += Selection_SelectionChanged;
        }

        /// <summary>
        /// Unlike AddMouseListener, this does not check for an existing entry.
        /// </summary>
        public void AddDragDropListener(IDragDropListener pListener)
        {
            m_DragListeners.Add(pListener);
        }

        /// <summary>
        ///     Adds the mouse listener.
        /// </summary>
        /// <param name="pListener">The new listener to be added.</param>
        public void AddMouseListener(IPointerActionListener pListener)
        {
            // Deduplicates, so registering the same listener again does not make it receive each
            // pointer event twice.
            if (!m_MouseListeners.Contains(pListener))
            {
                m_MouseListeners.Add(pListener);
            }
        }

        /// <summary>
        ///     Adds the view rectangle listener.
        /// </summary>
        /// <param name="pListener">The new listener to be added.</param>
        public void AddViewRectangleListener(IForm pListener)
        {
            m_ViewRectangleListeners.Add(pListener);
        }

        /// <summary>
        ///     Begins the selection.
        /// </summary>
        /// <param name="pPoint">The point the selection will start from.</param>
        public void BeginSelection(PointF pPoint)
        {
            // Only the start is stored here; nothing is drawn until UpdateSelection is called with
            // a cursor position.
            m_StartSelectionPoint = pPoint;
        }

        public void ClearSelection()
        {
            if (m_Selection != null)
                m_Selection.Clear();
        }


        /// <summary>
        /// Builds a new Selection holding only the objects whose IsObjectContainsPens is true; the
        /// input selection is left unchanged. An empty input gives an empty result.
        /// </summary>
        public Selection FilterSelectionForTxtRecognition(Selection selection)
        {
            var ss = new Selection();
            foreach (ObjectWithProperties owp in selection)
            {
                if (owp.IsObjectContainsPens())
                    ss.Add(owp);
            }
            return ss;
        }

        /// <summary>
        ///     Fires the view rectangle changed.
        /// </summary>
        /// <param name="pNewRect">The new rectangle of view.</param>
        public void FireViewRectangleChanged(RectangleF pNewRect)
        {
            // Each listener receives this helper's view as the sender, along with the new
            // rectangle.
            foreach (IForm listener in m_ViewRectangleListeners)
            {
                listener.ViewRectangleChangedListener(m_View, pNewRect);
            }
        }

        /// <summary>
        ///     Gets the selection.
        /// </summary>
        /// <returns>Selection.</returns>
        public Selection GetSelection()
        {
            return m_Selection;
        }


        public void OnDragDrop(object pSender, DragEventArgs pEventArgs)
        {
            // The listener whose runtime type name matches the presenter's full name is handled
            // first, and every other listener follows in registration order.
            IDragDropListener presenter = null;
            List<IDragDropListener> other = new List<IDragDropListener>();
            //Find the presenter
            foreach (IDragDropListener listener in m_DragListeners)
            {
                // The match compares the full type name as a string, so a subclass or a renamed
                // type counts as an ordinary listener.
                if (listener.GetType().ToString() == "EldeVel.Controller.Presenter")
                    presenter = listener;
                else
                    other.Add(listener);
            }
            // With no matching listener, the others are still notified.
            if (presenter != null)
                presenter.DragDrop_list(m_View, pSender, pEventArgs);
            foreach (IDragDropListener listener in other)
            {
                listener.DragDrop_list(m_View, pSender, pEventArgs);
            }
        }

        public void OnDragEnter(object pSender, DragEventArgs pEventArgs)
        {
            foreach (IDragDropListener listener in m_DragListeners)
            {
                listener.DragEnter_list(m_View, pSender, pEventArgs);
            }
        }

        public void OnDragLeave(object pSender, EventArgs pEventArgs)
        {
            foreach (IDragDropListener listener in m_DragListeners)
            {
                listener.DragLeave_list(m_View, pSender, pEventArgs);
            }
        }

        public void OnDragOver(object pSender, DragEventArgs pEventArgs)
        {
            foreach (IDragDropListener listener in m_DragListeners)
            {
                listener.DragOver_list(m_View, pSender, pEventArgs);
            }
        }

        /// <summary>
        ///     Passes the double click to all listeners
        /// </summary>
        public void OnMouseDoubleClick()
        {
            foreach (IPointerActionListener l in m_MouseListeners)
            {
                l.OnDoubleClick();
            }
        }

        /// <summary>
        ///     Called by the View when pointers goes down.
        /// </summary>
        /// <param name="pLocation">Cursor location.</param>
        /// <param name="pButtons">Buttons.</param>
        public void OnMouseDown(PointF pLocation, MouseButtons pButtons)
        {
            // Pointer events are dropped while the view has no engine, because hit testing and
            // drawing depend on it.
            if (m_View.Engine != null)
            {
                // The conversion and the key-state read happen once per event, so every listener
                // sees the same world point and modifiers.
                PointF worldPoint = ViewPointToWorldPoint(pLocation);
                Keys keyModifier = GetModifierKeys();

                foreach (IPointerActionListener pl in m_MouseListeners)
                {
                    pl.OnPointerDown(new PointerActionParameters(worldPoint, pButtons, keyModifier));
                }
            }
        }

        public void OnMouseMove(PointF pLocation, MouseButtons pButtons)
        {
            // Logs at the start, for each listener and at the end of every move, even when the
            // event is dropped for lack of an engine.
            EldeVelLogManager.Logger.LogInfo("ViewHelper. MouseMove handling begin.");

            if (m_View.Engine != null)
            {
                PointF worldPoint = ViewPointToWorldPoint(pLocation);
                Keys keyModifier = GetModifierKeys();

                foreach (var pointerActionListener in m_MouseListeners)
                {
                    EldeVelLogManager.Logger.LogInfo("ViewHelper. MouseMove sending to " + pointerActionListener.GetType());

                    pointerActionListener.OnPointerMove(new PointerActionParameters(worldPoint, pButtons, keyModifier));
                }
            }

            EldeVelLogManager.Logger.LogInfo("ViewHelper. MouseMove handling end.");
        }

        public void OnMouseUp(PointF pLocation, MouseButtons pButtons)
        {
            if (m_View.Engine != null)
            {
                PointF worldPoint = ViewPointToWorldPoint(pLocation);
                Keys keyModifier = GetModifierKeys();

                foreach (IPointerActionListener pl in m_MouseListeners)
                {
                    pl.OnPointerUp(new PointerActionParameters(worldPoint, pButtons, keyModifier));
                }
            }
        }

        public void RemoveDragDropListener(IDragDropListener pListener)
        {
            // List.Remove drops only the first matching entry, so a listener added twice still
            // gets one notification per event.
            m_DragListeners.Remove(pListener);
        }

        /// <summary>
        ///     Removes the mouse listener.
        /// </summary>
        /// <param name="pListener">The pListener to remove.</param>
        public void RemoveMouseListener(IPointerActionListener pListener)
        {
            m_MouseListeners.Remove(pListener);
        }

        /// <summary>
        ///     Removes the view rectangle listener.
        /// </summary>
        /// <param name="pListener">The pListener.</param>
        public void RemoveViewRectangleListener(IForm pListener)
        {
            m_ViewRectangleListeners.Remove(pListener);
        }


        /// <summary>
        /// Replaces the selection with every unlocked object on the page. Locked objects of any
        /// mode are left out.
        /// </summary>
        public void SelectAll()
        {
            if (m_Selection != null)
            {
                // The clear and the refill sit inside one BeginUpdate/EndUpdate pair, so the whole
                // change is reported as a single update.
                m_Selection.BeginUpdate();

                m_Selection.Clear();

                var person = SingletonRepository.ServiceManager.GetPersonManager().GetMousePerson();
                // The text-recognition flag comes from the mouse person's current tool.
                // UpdateSelectionContent uses this flag later to keep only pen-bearing objects.
                m_Selection.IsSelectionForTxtRecognition = person.Profile.SelectedTool.ToolType == GuiCommandType.RecognizeText;

                foreach (ObjectWithProperties owp in m_View.Page)
                {
                    if (owp.LockMode == LockMode.Unlocked)
                    {
                        m_Selection.Add(owp);
                    }
                }

                m_Selection.EndUpdate();
            }
        }

        /// <summary>
        /// The complement of SelectAll: it selects every object whose LockMode is anything other
        /// than Unlocked.
        /// </summary>
        public void SelectAllLockObj()
        {
            if (m_Selection != null)
            {
                m_Selection.BeginUpdate();

                m_Selection.Clear();

                var person = SingletonRepository.ServiceManager.GetPersonManager().GetMousePerson();
                m_Selection.IsSelectionForTxtRecognition = person.Profile.SelectedTool.ToolType == GuiCommandType.RecognizeText;

                foreach (ObjectWithProperties owp in m_View.Page)
                {
                    if (owp.LockMode != LockMode.Unlocked)
                    {
                        m_Selection.Add(owp);
                    }
                }
                m_Selection.EndUpdate();
            }
        }

        public void UpdateMouseCursor(PointF pMouseLocation)
        {
            // Recomputes the cursor from the current mode and whatever lies under pMouseLocation;
            // see GetMouseCursorForPoint.
            m_View.MouseCursor = GetMouseCursorForPoint(pMouseLocation);
        }

        #region Private methods

        /// <summary>
        ///     Ends the selection.
        /// </summary>
        /// <param name="cursorLocation">The cursor location.</param>
        public void EndSelection(PointF cursorLocation)
        {
            //Removing temporary square.
            m_View.Page.RemoveTemporaryObjects(m_SelectionFrame);


            // The temporary square is removed from the page before the field is cleared, so the
            // next UpdateSelection builds a new one.
            m_SelectionFrame = null;

            // Without a started drag there is nothing to commit. The guard also keeps the private
            // EndSelection from throwing.
            if (m_StartSelectionPoint != null)
            {
                // The private overload computes the final covered set and resets the start point,
                // ending the drag.
                UpdateSelectionContent(EndSelection(cursorLocation, m_View.Page));
            }

            m_View.Invalidate();
        }

        /// <summary>
        ///     Updates the selection.
        /// </summary>
        /// <param name="pCursorLocation">The cursor location.</param>
        /// <param name="pStartPoint">The start point.</param>
        public void UpdateSelection(PointF pCursorLocation, PointF pStartPoint)
        {
            //Creating temporary square if it does not exist yet.
            if (m_SelectionFrame == null)
            {
                // The frame is styled as a zero-weight, dotted, pure-blue outline and added as a
                // temporary page object, so it is drawn without becoming document content.
                var properties = new AbstractPropertySet();
                properties.Add(PropertyTypes.LineWeight, new LineWeightPropertyValue(0));
                properties.Add(PropertyTypes.LineStyle, new LineStylePropertyValue(LineStylePropertyValues.Dot));
                properties.Add(PropertyTypes.Color, new ColorPropertyValue(Color.FromArgb(0, 0, 255)));
                m_SelectionFrame = new Square();
                m_SelectionFrame.CreateObject();
                m_SelectionFrame.Properties = properties;
                m_View.Page.AddTemporaryObjects(m_SelectionFrame);
            }

            float minx = Math.Min(pStartPoint.X, pCursorLocation.X);
            float miny = Math.Min(pStartPoint.Y, pCursorLocation.Y);
            float maxx = Math.Max(pStartPoint.X, pCursorLocation.X);
            float maxy = Math.Max(pStartPoint.Y, pCursorLocation.Y);

            // A zero extent is widened to one unit, which keeps the scale divisor below non-zero.
            // Example: start (10,10) and cursor (10,40) give minx = maxx = 10, so maxx becomes 11,
            // width 1, height 30 and center (10.5,25).
            if (minx == maxx)
                maxx++;

            if (miny == maxy)
                maxy++;

            // The square's scale is its target size divided by its frame's Point2. Its position is
            // then set to the center of the dragged box.
            float width = maxx - minx;
            float height = maxy - miny;
            float centerx = minx + width / 2;
            float centery = miny + height / 2;


            //Initializing temporary square.
            m_SelectionFrame.Scale = new PointF(width / m_SelectionFrame.Frame.Point2.X, height / m_SelectionFrame.Frame.Point2.Y);
            m_SelectionFrame.Position = new PointF(centerx, centery);
            // The covered set is recomputed from m_StartSelectionPoint, not from pStartPoint, so
            // BeginSelection must already have run.
            UpdateSelectionContent(UpdateSelection(pCursorLocation, m_View.Page));

            m_View.Engine.DrawSelectionRectangle(m_View, pCursorLocation, pStartPoint, true, m_View.Page);
        }

        /// <summary>
        /// Moves the origin to the view's center, then divides by zoom. Example: an 800x600 view at
        /// zoom 2 maps pixel (500,300) to ((500-400)/2,(300-300)/2) = (50,0). A view of zero or
        /// negative size gives PointF.Empty.
        /// </summary>
        public PointF ViewPointToWorldPoint(PointF pPoint)
        {
            if (m_View.Width <= 0 || m_View.Height <= 0)
                return PointF.Empty;

            PointF[] points = {pPoint};
            using (var transform = new Matrix())
            {
                // Matrix calls prepend by default, so the Translate added second is applied to the
                // point first, before the scale.
                transform.Scale(1 / m_View.Zoom, 1 / m_View.Zoom);
                transform.Translate(-m_View.Width / 2f, -m_View.Height / 2f);
                transform.TransformPoints(points);
            }

            return points[0];
        }

        /// <summary>
        /// Calculates widget point from world point.
        /// </summary>
        /// <param name="pPoint">World point.</param>
        /// <returns>Widget point.</returns>
        public PointF WorldPointToViewPoint(PointF pPoint)
        {
            // The inverse of ViewPointToWorldPoint: it multiplies by zoom, then shifts by half the
            // view size. Example: (50,0) at zoom 2 in 800x600 gives (100,0)+(400,300) = (500,300).
            if (m_View.Width <= 0 || m_View.Height <= 0)
                return PointF.Empty;

            PointF[] points = {pPoint};
            using (var transform = new Matrix())
            {
                transform.Translate(m_View.Width / 2f, m_View.Height / 2f);
                transform.Scale(m_View.Zoom, m_View.Zoom);
                transform.TransformPoints(points);
            }

            return points[0];
        }

        /// <summary>
        /// Returns whether the point is in Widget or not.
        /// </summary>
        /// <param name="pPoint">World point.</param>
        /// <returns>Whether it's in view or not.</returns>
        public bool Contains(PointF pPoint)
        {
            // A view with no area contains nothing; the check also avoids WorldPointToViewPoint
            // returning PointF.Empty, which would test as inside.
            if (m_View.Width <= 0 || m_View.Height <= 0)
                return false;

            PointF wdPoint = WorldPointToViewPoint(pPoint);

            // The mapped point is compared against both edges of the view on each axis.
            return (wdPoint.X >= 0 && wdPoint.Y >= 0 && wdPoint.X <= m_View.Width && wdPoint.Y <= m_View.Height);
        }


        /// <summary>
        /// Returns the final covered set and clears m_StartSelectionPoint, so a later
        /// UpdateSelection or EndSelection needs a new BeginSelection.
        /// </summary>
        private Selection EndSelection(PointF pNewPoint, Page pPage)
        {
            if (m_StartSelectionPoint == null)
            {
                throw new InvalidOperationException("Selection was not started.");
            }

            Selection selection = UpdateSelection(pNewPoint, pPage);
            m_StartSelectionPoint = null;
            return selection;
        }


        private Keys GetModifierKeys()
        {
            // Each pressed key adds its flag, so holding Ctrl and Shift yields Keys.Control |
            // Keys.Shift. The state is read live when the event is handled.
            Keys result = Keys.None;

            // The virtual-key codes Menu, ControlKey and ShiftKey are queried and then reported as
            // the modifier flags Alt, Control and Shift.
            if (Model.Utility.IsKeyPressed((int)Keys.Menu))
                result |= Keys.Alt;

            if (Model.Utility.IsKeyPressed((int)Keys.ControlKey))
                result |= Keys.Control;

            if (Model.Utility.IsKeyPressed((int)Keys.ShiftKey))
                result |= Keys.Shift;

            return result;
        }

        private MouseCursor GetMouseCursorForPoint(PointF pMouseLocation)
        {
            MouseCursor mouseCursor;

            var person = SingletonRepository.ServiceManager.GetPersonManager().GetMousePerson();
            // Outside editing mode, the cursor always comes from the controller's creation cursor.
            if (person.Mode == PresenterMode.Editing)
            {
                // A marker under the pointer takes priority over icons and figures.
                MarkerType markerUnderMouse = m_View.Engine.IsPointOnMarker(m_View, pMouseLocation);

                switch (markerUnderMouse)
                {
                    case MarkerType.None:
                        var iconname = "";
                        // iconname is filled by reference, but only the returned object is used
                        // here: any icon hit shows the hand cursor.
                        ObjectWithProperties icon = m_View.Engine.IsPointOnIcon(m_View.Page, pMouseLocation, ref iconname);
                        if (icon != null)
                        {
                            mouseCursor = MouseCursor.Hand;
                        }
                        else
                        {
                            var currentfigure = m_View.Engine.GetFigureAtPoint(m_View, pMouseLocation, m_View.Page);
                            mouseCursor = (currentfigure != null) ? MouseCursor.Move : MouseCursor.Default;
                            // With text recognition checked, TextSelect replaces both Move and
                            // Default whenever no icon is under the pointer.
                            if (person.GuiCommandManager.IsCommandChecked(GuiCommandType.RecognizeText))
                                mouseCursor = MouseCursor.TextSelect;
                        }
                        break;
                    // All four corners plus the bottom, left and right markers show Hand. Any
                    // other marker value falls through to Default.
                    case MarkerType.BottomLeft:
                    case MarkerType.BottomRight:
                    case MarkerType.TopLeft:
                    case MarkerType.TopRight:
                    case MarkerType.Bottom:
                    case MarkerType.Left:
                    case MarkerType.Right:
                        mouseCursor = MouseCursor.Hand;
                        break;
                    default:
                        mouseCursor = MouseCursor.Default;
                        break;
                }
            }
            else
            {
                mouseCursor = SingletonRepository.ServiceManager.GetController().CreationMouseCursor;
            }

            return mouseCursor;
        }

        /// <summary>
        ///     Updates the selection.
        /// </summary>
        /// <param name="pNewPoint">The new selection point.</param>
        /// <param name="pPage">The page.</param>
        /// <returns>The selection.</returns>
        private Selection UpdateSelection(PointF pNewPoint, Page pPage)
        {
            // A new Selection is built on each call; the shared m_Selection is changed only by
            // UpdateSelectionContent.
            Selection selection = new Selection();
            if (m_StartSelectionPoint == null)
            {
                EldeVelLogManager.Logger.LogInfo("NULLLLLLLLLLLLLLLLLLLLLLL");
            }

            EldeVelLogManager.Logger.LogInfo(m_StartSelectionPoint.ToString());
            // The box is normalized, so dragging in any direction gives a non-negative width and
            // height.
            float minx = Math.Min(m_StartSelectionPoint.Value.X, pNewPoint.X);
            float miny = Math.Min(m_StartSelectionPoint.Value.Y, pNewPoint.Y);
            float maxx = Math.Max(m_StartSelectionPoint.Value.X, pNewPoint.X);
            float maxy = Math.Max(m_StartSelectionPoint.Value.Y, pNewPoint.Y);
            float width = maxx - minx;
            float height = maxy - miny;
            // RectangleF.Contains includes the left and top edges but excludes the right and
            // bottom edges, so an object exactly on the far edge is not covered.
            var rect = new RectangleF(minx, miny, width, height);
            foreach (ObjectWithProperties owp in pPage)
            {
                // Hidden objects and objects currently captured are never picked up by the band.
                if (owp.Visible && !owp.IsCaptured)
                {
                    if (owp is Line)
                    {
                        if ((owp as Line).AbstractLine != null)
                        {
                            // A line is tested by the midpoint of its abstract endpoints. For
                            // example, endpoints (0,0) and (10,20) are tested at (5,10). A line
                            // without an AbstractLine is skipped.
                            bool contains =
                                rect.Contains((((owp as Line).AbstractLine.Point1.X + (owp as Line).AbstractLine.Point2.X) / 2.0f),
                                              (((owp as Line).AbstractLine.Point1.Y + (owp as Line).AbstractLine.Point2.Y) / 2.0f));
                            // Lines are added only when unlocked; other objects are also accepted
                            // when locked for text recognition.
                            if (contains && owp.LockMode == LockMode.Unlocked) selection.Add(owp);
                        }
                    }
                    else if (rect.Contains(owp.Position) && (owp.LockMode == LockMode.Unlocked || owp.LockMode == LockMode.LockedTextRecognition))
                    {
                        selection.Add(owp);
                    }
                }
            }
            return selection;
        }

        private void UpdateSelectionContent(Selection pNewSelection)
        {
            // In text-recognition mode, objects without pens are removed before the comparison, so
            // the stored selection holds only pen-bearing objects.
            bool isForTxtRecognition = m_Selection.IsSelectionForTxtRecognition;
            Selection filtered = (isForTxtRecognition) ? FilterSelectionForTxtRecognition(pNewSelection) : pNewSelection;

            // When the content is unchanged, nothing is touched, so dragging inside the same set
            // of objects raises no change and no redraw.
            if (!m_Selection.IsContentEqualsTo(filtered))
            {
                m_Selection.BeginUpdate();
                m_Selection.Clear();
                m_Selection.AddRange(filtered);


                m_Selection.EndUpdate();
            }
        }

        public bool IsPrimaryTouchMouseEvent(int mouseEventTime, int lastTouchTime)
        {
            // Bit 0x80 of the message extra info is tested first, and only then the upper 24 bits
            // are compared with a fixed signature.
            int extraInfo = Win32Interop.User32.GetMessageExtraInfo();
            //see http://msdn.microsoft.com/en-us/library/system.windows.forms.message.getlparam.aspx
            long signalTag = extraInfo & 0x80;
            // When the flag is set but the signature differs, the method goes on to the timing
            // test below.
            if (signalTag != 0L)
            {
                //touch flag is set
                if ((extraInfo & 0xFFFFFF00L) == 0xFF515700L)
                {
                    //this event carries the tablet/touch signature
                    return true;
                }
            }

            //some really old touch devices will send both touch and touchEnter events, but only mouseEnter events 
            //so check if this input is from a recent touch event
            if (mouseEventTime - lastTouchTime < 1000)
            {
                // Example: mouseEventTime 5000 and lastTouchTime 4500 give 500, so the event
                // counts as touch. A difference of exactly 1000 does not count. A negative
                // difference, when the touch time is later, also returns true.
                return true;
            }

            //otherwise assume it is mouse source
            return false;
        }


        #endregion

        /// <summary>
        /// Viewer builds call UpdateView, while other application types call Invalidate to schedule
        /// a repaint.
        /// </summary>
        private void Selection_SelectionChanged(object sender, EventArgs e)
        {
            //Rerender the view.
            if (GlobalSettings.AppType == GlobalSettings.ApplicationType.Viewer)
                m_View.UpdateView();
            else
                m_View.Invalidate();
        }
    }
}
