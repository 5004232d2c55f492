/*
 * Turns selected handwriting into rich-text objects through the ink recognizer. Execute stores the
 * click point in view coordinates and calls Recognize. Recognize runs the subclass prologue,
 * clones each selected pen or group and runs RecognizeObject on the clone, which recurses into
 * groups and builds each Text with ChangePenToText. It fills m_NewTexts so that it stays
 * index-aligned with m_OldPens, because WriteChanges pairs the two lists by position. When several
 * alternatives are requested and the top result is short, a chooser window opens and
 * RecognizeForm_Closed later finishes the page update, undo point and epilogue.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Interop;
using EldeVel.InteractionControls;
using EldeVel.Localization;
using EldeVel.Model.Abstractions;
using EldeVel.Configuration;
using EldeVel.Model.Drawn;
using EldeVel.Model.Interface;
using EldeVel.Model.Property;
using EldeVel.Model.Recognition;
using EldeVel.Model.SingletonRepository;
using EldeVel.Model.UndoRedo;
using EldeVel.Utility;
using EldeVel.Utility.LayoutManager;
using Win32Interop;
using Utility = EldeVel.Model.Utility;
using Rectangle = System.Drawing.Rectangle;
using Pen = EldeVel.Model.Drawn.Pen;

namespace EldeVel.Model.Commands
{
    internal abstract class BaseRecognizeSelectionCommand
        : BaseCommand
    {
        #region Variables and Properties
        /// <summary>
        /// Number of candidates requested from the recognizer when the selection's pen-group count
        /// comes out as exactly 1; in every other case one candidate is requested, so the chooser
        /// window never opens.
        /// </summary>
        private const int MAX_ALTERNATIVES = 5;
        /// <summary>
        /// Execution point in rounded view coordinates, used as the anchor rectangle when
        /// positioning the chooser window.
        /// </summary>
        private Point m_pPoint;
        /// <summary>
        /// Locale identifier passed to every recognizer call.
        /// </summary>
        private readonly int m_LCID;
        /// <summary>
        /// Holds one entry for each entry of m_OldPens, in the same order: the recognized
        /// replacement, or the original object when it was neither a pen nor a group.
        /// </summary>
        protected List<ObjectWithProperties> m_NewTexts;
        protected List<ObjectWithProperties> m_OldPens;
        protected readonly Page m_Parent;
        private Recognizer m_Ir;
        protected readonly IPerson m_Person;
        private InteractionRecognizerForm m_RecognizerForm;
        /// <summary>
        /// The cloned object whose conversion waits for the user's pick; RecognizeForm_Closed
        /// converts it and searches m_NewTexts for it by reference.
        /// </summary>
        private ObjectWithProperties m_UserRecognitionVariant;
        #endregion

        #region Function Names
        /// <summary>
        /// Runs once recognition is finished: at the end of Recognize, or in RecognizeForm_Closed
        /// when the chooser window deferred the work.
        /// </summary>
        protected abstract void ExecuteEpilogue();

        /// <summary>
        /// Runs first in Recognize, before any object is cloned or recognized.
        /// </summary>
        protected abstract void ExecutePrologue();
        #endregion

        #region Constructor
        protected BaseRecognizeSelectionCommand(
            CommandName CmdName, Page pPage, Selection pSelection, IPerson Person,
            int LCID)
            : base(CmdName)
        {
            // When no recognizer can be created, the command cancels itself before any field is
            // set, so m_Parent and m_OldPens stay null and CanExecute returns false.
            if (!LateBindInkAnalizer.CreateSelectionRecognizer(out m_Ir))
            {
                Cancel();
                return;
            }
            m_LCID = LCID;
            m_Parent = pPage;
            m_OldPens = new List<ObjectWithProperties>(pSelection);
            m_NewTexts = new List<ObjectWithProperties>();
            m_Person = Person;
            m_UserRecognitionVariant = null;
        }
        #endregion

        #region Interface implementation
        public override bool CanExecute(PointF pPoint1, PointF pPoint2)
        {
            return base.CanExecute(pPoint1, pPoint2) && 
                    (m_Parent != null && m_OldPens != null && m_Ir != null);
        }

        /// <summary>
        /// Swaps each old object for its counterpart at the same index, so a replacement keeps the
        /// old object's page position; if the old object is no longer on the page, its replacement
        /// is appended at the end. Recognize guarantees equal list lengths by adding exactly one
        /// entry per old object.
        /// </summary>
        protected virtual void WriteChanges(IView pView)
        {
            for (int i = 0; i < m_OldPens.Count; i++)
            {
                int index = m_Parent.IndexOf(m_OldPens[i]);
                if (index != -1)
                {
                    m_Parent.Remove(m_OldPens[i]);
                    m_Parent.Insert(index, m_NewTexts[i]);
                }
                else
                {
                    m_Parent.Add(m_NewTexts[i]);
                }

                // The replacement keeps the original's link type even when recognition produced a
                // different one.
                if (m_OldPens[i].Link.LinkType != m_NewTexts[i].Link.LinkType)
                   m_NewTexts[i].Link.LinkType = m_OldPens[i].Link.LinkType;
            }
        }

        public override void Execute(PointF pPoint1, PointF pPoint2)
        {
            // Converted here because the chooser window is placed in view space, not world space.
            m_pPoint =
                Point.Round(ServiceManager.GetController().ActiveView.WorldPointToViewPoint(pPoint2));

            // Recognize may return with the work still pending on the chooser window; the page is
            // then updated when the window closes, after Execute has returned.
            Recognize();
            if (GlobalSettings.AppType == GlobalSettings.ApplicationType.Wacom)
            {
                ServiceManager.GetController().ActiveView.UpdateView();
            }
            var selection = ServiceManager.GetController().ActiveView.GetSelection();
            // The selection loses its text-recognition mark whether or not recognition has
            // finished.
            if (selection != null)
            {
                selection.IsSelectionForTxtRecognition = false;
            }
        }

        /// <summary>
        /// Undoes whatever this command pushed onto the page's undo stack; when construction
        /// failed, m_Parent is null and the revert is skipped.
        /// </summary>
        public override void Cancel()
        {
            base.Cancel();
            if (m_Parent != null)
                m_Parent.UndoRedoStack.Revert(this);
            Selection selection = ServiceManager.GetController().ActiveView.GetSelection();
            if (selection != null)
            {
                selection.IsSelectionForTxtRecognition = false;
            }
        }
        #endregion

        #region Internal Functions
        /// <summary>
        /// Builds a Text for the recognized string by laying it out in an off-screen RichTextBox
        /// sized from the pen's scaled frame, then fitting the font to that box. Color and target
        /// come from the pen; for a group, the color is read from the first leaf found by following
        /// index 0 down through nested groups. Link, shade, parent and, unless the audio status is
        /// "no file", the audio device name are copied over.
        /// </summary>
        protected Text ChangePenToText(ObjectWithProperties pPen, string pStrText, string fontFamily)
        {
            Text text = new Text();
            text.Position = new PointF(0, 0);
            text.Frame = new AbstractRectangle(new PointF(0, 0),
                                               new PointF(100, 100));
            System.Windows.Forms.RichTextBox richTextBox = new System.Windows.Forms.RichTextBox();
            richTextBox.Clear();

            richTextBox.Text = pStrText;
            richTextBox.SelectAll();

            ObjectWithProperties myPen;
            if (pPen is Group)
            {
                myPen = (pPen as Group)[0];
                while (myPen is Group)
                    myPen = (myPen as Group)[0];
            }
            else
                myPen = pPen;
            AbstractPropertyValue apv;
            Color c;
            if (myPen.Properties.TryGetValue(PropertyTypes.Color, out apv))
            {
                c = ((ColorPropertyValue)apv).Color;
                // Only red, green and blue are used, so the text colour is fully opaque whatever
                // the pen's alpha.
                richTextBox.ForeColor = System.Drawing.Color.FromArgb(c.R, c.G, c.B);
            }
            if (myPen.Properties.TryGetValue(PropertyTypes.Target, out apv))
                text.Properties.SetValue(PropertyTypes.Target, apv.Value);
            // Position is rounded to whole units; for example, (10.6, 3.2) becomes (11, 3).
            text.Position = new PointF((int)Math.Round(pPen.Position.X), (int)Math.Round(pPen.Position.Y));
            // Box size is the pen's frame end scaled by the absolute scale, plus 27. For example,
            // a frame end X of 100 with scale X of -2 gives a width of 227, so mirrored pens still
            // get a positive size.
            float MaxPenWidth = pPen.Frame.Point2.X * Math.Abs(pPen.Scale.X) + 27;
            float MaxPenHeight = pPen.Frame.Point2.Y * Math.Abs(pPen.Scale.Y) + 27;
            text.Frame.Point2 = new PointF(MaxPenWidth, MaxPenHeight);

            int Magic_Coeff = 1;
            try
            {
                // The starting size is three quarters of the box height in pixels; dividing by
                // Magic_Coeff, which is 1 here, leaves it unchanged before the fitting loops
                // adjust it.
                richTextBox.Font = new System.Drawing.Font(
                    fontFamily,
                    MaxPenHeight / (float)Magic_Coeff * 0.75f,
                    System.Drawing.FontStyle.Regular,
                    System.Drawing.GraphicsUnit.Pixel);
            }
            catch
            {
                // When the profile's font family cannot be used to build a font, a fixed system
                // family is used instead, so layout still proceeds.
                fontFamily = "Microsoft Sans Serif";
                richTextBox.Font = new System.Drawing.Font(
                    fontFamily,
                    MaxPenHeight / (float)Magic_Coeff * 0.75f,
                    System.Drawing.FontStyle.Regular,
                    System.Drawing.GraphicsUnit.Pixel);
            }

            // Applies start indent, zero hanging offset, zero right indent and space before to the
            // whole selected text through a native rich-edit message, so the measurements below
            // include these margins.
            var paraformat = new Win32Types.PARAFORMAT();
            paraformat.dwMask = Win32Enums.PFM.STARTINDENT | Win32Enums.PFM.OFFSET | Win32Enums.PFM.RIGHTINDENT | Win32Enums.PFM.SPACEBEFORE;
            paraformat.dxStartIndent = 200;
            paraformat.dxOffset = 0;
            paraformat.dxRightIndent = 0;
            paraformat.dySpaceBefore = 80;
            // The native control reads cbSize to know which structure layout it received, so
            // cbSize is set from the marshalled size before sending.
            paraformat.cbSize = Marshal.SizeOf(paraformat);
            User32.SendMessage(richTextBox.Handle, EldeVel.Utility.RTF.EM_SETPARAFORMAT, 4, ref paraformat);


            // Measures the formatted text for a layout width of MaxPenWidth; both loops below
            // measure again after each font change.
            SizeF Size = RTF.ActualSize(richTextBox.Rtf, false, false, (int)MaxPenWidth);
            // Rescales until the measured width lies between 80% and 100% of the box. For example,
            // text 200 wide in a 100-wide box has its size scaled by 0.9*0.5, aiming at 90% of the
            // box. Wrapping can change the measured width, so this loop may run several times.
            while (Size.Width > MaxPenWidth || Size.Width < MaxPenWidth * 0.8f)
            {
                Font f = new System.Drawing.Font(fontFamily, richTextBox.Font.Size *
                                (MaxPenWidth * 0.9f / Size.Width), FontStyle.Regular,
                                GraphicsUnit.Pixel);
                // The previous font is disposed only after the box holds the new one.
                Font previousWidthFont = richTextBox.Font;
                richTextBox.Font = f;
                previousWidthFont.Dispose();
                Size = RTF.ActualSize(richTextBox.Rtf, false, false, (int)MaxPenWidth);
            }
            // After the width fit, the font keeps shrinking toward 90% of the box height while the
            // text is too tall. For example, a height of 150 in a 100-high box scales the size by
            // 0.6. Width is not checked again here, so the final width may end below 80% of the
            // box.
            while (Size.Height > MaxPenHeight)
            {
                Font f = new System.Drawing.Font(fontFamily, richTextBox.Font.Size *
                                (MaxPenHeight * 0.9f / Size.Height), FontStyle.Regular,
                                GraphicsUnit.Pixel);
                Font previousHeightFont = richTextBox.Font;
                richTextBox.Font = f;
                previousHeightFont.Dispose();
                Size = RTF.ActualSize(richTextBox.Rtf, false, false, (int)MaxPenWidth);
            }
            
            // For right-to-left locales, the RTF is rewritten with right-aligned paragraphs after
            // measuring, so alignment does not affect the chosen size.
            if (Locale.IsRightToLeft)
            {
                richTextBox.Rtf = RTFFormater.SetParagrafAlignment(HorizontalAlignment.Right, richTextBox.Rtf);
            }

            AbstractTextualObject object2 = new AbstractTextualObject(richTextBox.Rtf);
            // The textual frame is centred on the origin; for example, a 227 by 127 box spans
            // (-113.5, -63.5) to (113.5, 63.5).
            object2.Point1 = new PointF(-0.5f * MaxPenWidth, -0.5f * MaxPenHeight);
            object2.Point2 = new PointF(0.5f * MaxPenWidth, 0.5f * MaxPenHeight);
            text.AbstractTextualObject = object2;
            text.Link = pPen.Link;
            if (pPen.AudioDeviceStatus != "no file")
            {
                text.AudioDeviceName = pPen.AudioDeviceName;
            }
            text.Shade = pPen.Shade;
            text.Parent = pPen.Parent;

            // The box is disposed first, then its last font, which the loops did not free.
            Font lastFont = richTextBox.Font;
            richTextBox.Dispose();
            lastFont.Dispose();
            return text;
        }

        /// <summary>
        /// Clones each selected pen or group, recognizes the clone and records one entry per
        /// selected object in m_NewTexts. If no chooser window opened and the command was not
        /// cancelled, the page is updated and an undo point is created at once; otherwise both wait
        /// for RecognizeForm_Closed. The epilogue likewise runs here only when nothing is deferred.
        /// </summary>
        protected void Recognize()
        {
            ExecutePrologue();

            int CalcRecognitionAlternatives = 0;
            int iRecognitionAlternatives = 1;
            bool IsDelayed = false;
            foreach (ObjectWithProperties objectWithProperties in m_OldPens)
            {
                objectWithProperties.CountFirst2PenGroups(ref CalcRecognitionAlternatives);
            }
            // Multiple candidates are requested only when the accumulated count is exactly 1; a
            // count of zero, two or more keeps a single candidate and direct conversion.
            if (CalcRecognitionAlternatives == 1)
            {
                iRecognitionAlternatives = MAX_ALTERNATIVES;
            }

            for (int i = 0; i < m_OldPens.Count; i++)
            {
                ObjectWithProperties owp = null;

                #region is it an Object that could be changed
                // A pen clone gets the original's audio device name and link back only when the
                // clone's audio status differs from the original's.
                if (m_OldPens[i] is Pen)
                {
                    owp = (m_OldPens[i] as Pen).Clone();

                    if (owp.AudioDeviceStatus != m_OldPens[i].AudioDeviceStatus)
                    {
                        owp.AudioDeviceName = m_OldPens[i].AudioDeviceName;
                        owp.Link = m_OldPens[i].Link;
                    }
                }
                else if (m_OldPens[i] is Group)
                {
                    // The clone keeps object IDs, which lets the loop below match each cloned leaf
                    // to its original by ID and copy back the audio device name and link; the
                    // group itself gets them too.
                    owp = (m_OldPens[i] as Group).CloneWithObjectsIDs();
                    List<ObjectWithProperties> ungroupedOwp = new List<ObjectWithProperties>();
                    List<ObjectWithProperties> ungroupedOldOwp = new List<ObjectWithProperties>();
                    Utility.GetUngroupedObjects(owp as Group, ungroupedOwp, true, true);
                    Utility.GetUngroupedObjects(m_OldPens[i] as Group, ungroupedOldOwp, true, true);
                    owp.AudioDeviceName = m_OldPens[i].AudioDeviceName;
                    owp.Link = m_OldPens[i].Link;
                    foreach (ObjectWithProperties currentOwp in ungroupedOwp)
                    {
                        foreach (ObjectWithProperties currentOldOwp in ungroupedOldOwp)
                        {
                            if (currentOldOwp.ID == currentOwp.ID)
                            {
                                currentOwp.AudioDeviceName = currentOldOwp.AudioDeviceName;
                                currentOwp.Link = currentOldOwp.Link;
                            }
                        }
                    }
                }
                #endregion

                if (owp != null)
                {
                    RecognizeObject(ref owp, iRecognitionAlternatives, ref IsDelayed);
                    m_NewTexts.Add(owp);
                    // Once a group has been processed, even while a chooser window is still
                    // pending, the audio devices of its pen and highlighter leaves are closed. The
                    // group's own device is closed with true only when every leaf is a pen,
                    // highlighter or group.
                    if (!IsCanceled && m_OldPens[i] is Group)
                    {
                        List<ObjectWithProperties> ungroupedOwp =
                            new List<ObjectWithProperties>();
                        Utility.GetUngroupedObjects(m_OldPens[i] as Group, ungroupedOwp, true, true);
                        bool closeGroup = true;
                        foreach (ObjectWithProperties currentOwp in ungroupedOwp)
                        {
                            if (currentOwp is Pen || currentOwp is Highliter)
                            {
                                currentOwp.CloseAudioDevice(true);
                            }
                            else if (!(currentOwp is Group))
                            {
                                closeGroup = false;
                            }
                        }
                        m_OldPens[i].CloseAudioDevice(closeGroup);
                    }
                }
                else
                {
                    // Objects that are neither pens nor groups pass through, so WriteChanges puts
                    // each one back in its own place.
                    m_NewTexts.Add(m_OldPens[i]);
                }
            }

            if (!IsCanceled && !IsDelayed)
            {
                WriteChanges(null);

                m_Parent.UndoRedoStack.CreateUndoPoint(this, true);
            }

            if (!IsDelayed)
            {
                ExecuteEpilogue();
            }
        }

        /// <summary>
        /// Recognizes an object that contains only pens, either replacing it through the ref
        /// parameter with a Text or opening the chooser window; a null or empty result leaves it as
        /// it was. A group holding anything other than pens is recursed into child by child, each
        /// child is written back, and the group's bounds are recomputed. Any other object is
        /// untouched.
        /// </summary>
        protected void RecognizeObject(
            ref ObjectWithProperties pObjectWithProperties,
            int pAlternatives, ref bool IsDelayed)
        {
            if (pObjectWithProperties.IsOnlyPensInObject())
            {
                String[] strElements = m_Ir.RecognizeOWP(pObjectWithProperties, m_LCID, pAlternatives);
                if (strElements == null || strElements.Length < 1)
                {
                    return;
                }

                if (pAlternatives == 1)
                {
                    pObjectWithProperties = ChangePenToText(pObjectWithProperties,
                        strElements[0], m_Person.Profile.TextRecognitionProfile.FontFamily);
                }
                else
                {
                    // In multi-candidate mode, a top result longer than 20 characters is converted
                    // directly without asking the user.
                    if (strElements[0].Length > 20)
                    {
                        pObjectWithProperties = ChangePenToText(pObjectWithProperties,
                            strElements[0], m_Person.Profile.TextRecognitionProfile.FontFamily);
                    }
                    else
                    {
                        // Shows all candidates; setting IsDelayed makes Recognize defer the page
                        // changes, the undo point and the epilogue to RecognizeForm_Closed.
                        m_RecognizerForm = InteractionRecognizerForm.Create(strElements);
                        m_RecognizerForm.SourceInitialized += m_RecognizerForm_SourceInitialized;
                        m_RecognizerForm.Topmost = true;
                        m_RecognizerForm.Closed += RecognizeForm_Closed;
                        // Page media is paused while the window is open and resumed in
                        // RecognizeForm_Closed.
                        m_Parent.PlayPageMedia(false);
                        ServiceManager.GetToolPalettesForm().AddPersonController(m_Person.PersonID, m_RecognizerForm, true);
                        m_RecognizerForm.SetLocation(new Rectangle(m_pPoint, new Size(1, 1)),
                                                     ServiceManager.GetController().
                                                         ActiveView.GetAvailableAreaRounded());
                        m_RecognizerForm.Show();
                        IsDelayed = true;
                        m_UserRecognitionVariant = pObjectWithProperties;
                    }
                }
            }

            else if (pObjectWithProperties is Group)
            {
                Group gTemp = pObjectWithProperties as Group;
                for (int j = 0; j < gTemp.Count; j++)
                {
                    ObjectWithProperties ptemp1 = gTemp[j];
                    RecognizeObject(ref ptemp1, pAlternatives, ref IsDelayed);
                    gTemp[j] = ptemp1;
                }
                // Bounds are recomputed because children may have been replaced by texts of a
                // different size.
                gTemp.CorrectGroupBounds(false);
            }
        }

        /// <summary>
        /// Registers the chooser window's native handle as an ink-recognition window when a window
        /// register is available.
        /// </summary>
        void m_RecognizerForm_SourceInitialized(object sender, EventArgs e)
        {
            IWindowsRegister wr = ServiceManager.GetWindowsRegister();
            if (wr != null)
            {
                IntPtr WindowHandle = new WindowInteropHelper(sender as System.Windows.Window).Handle;
                wr.RegisterWindow(LayoutWindowType.InkRecognition, new HandleRef(sender, WindowHandle));
            }
        }

        /// <summary>
        /// Follows the pen branch of RecognizeObject, but does not check the object's content or
        /// the candidate count and does not register the window handle. IsDelayed is reset to false
        /// first, so it reports only this call.
        /// </summary>
        protected void RecognizePens(
            ref ObjectWithProperties pObjectWithProperties,
            int pAlternatives, ref bool IsDelayed)
        {
            IsDelayed = false;

            String[] strElements = m_Ir.RecognizeOWP(pObjectWithProperties, m_LCID, pAlternatives);
            if (strElements == null || strElements.Length < 1) 
                return;

            if (strElements[0].Length > 20)
            {
                pObjectWithProperties = ChangePenToText(pObjectWithProperties,
                    strElements[0], m_Person.Profile.TextRecognitionProfile.FontFamily);
            }
            else
            {
                m_RecognizerForm = InteractionRecognizerForm.Create(strElements);
                m_RecognizerForm.Topmost = true;
                m_RecognizerForm.Closed += RecognizeForm_Closed;
                m_Parent.PlayPageMedia(false);
                ServiceManager.GetToolPalettesForm().AddPersonController(m_Person.PersonID, m_RecognizerForm, true);
                m_RecognizerForm.SetLocation(new Rectangle(m_pPoint, new Size(1, 1)),
                                             ServiceManager.GetController().
                                                 ActiveView.GetAvailableAreaRounded());
                m_RecognizerForm.Show();
                IsDelayed = true;
                m_UserRecognitionVariant = pObjectWithProperties;
            }
        }

        /// <summary>
        /// Searches the tree under Root for OldObject by reference. If Root itself matches,
        /// JustFound is set and nothing is replaced, leaving the replacement to the caller. If a
        /// child of some group matches, that group's slot is replaced and true is returned with
        /// JustFound still false. Example: Root is group G holding P and OldObject is P; the
        /// recursive call on P sets b, so G's slot becomes NewObject and the outer JustFound stays
        /// false.
        /// </summary>
        protected bool ReplaceNewTextsObject(ObjectWithProperties OldObject,
                                       ObjectWithProperties NewObject,
                                       ref ObjectWithProperties Root,
                                       ref bool JustFound)
        {
            if (Root == OldObject)
            {
                JustFound = true;
                return true;
            }
            Group gTemp = Root as Group;
            if (null == gTemp)
            {
                return false;
            }
            for (int j = 0; j < gTemp.Count; j++)
            {
                ObjectWithProperties ptemp1 = gTemp[j];
                bool b = false;
                if (ReplaceNewTextsObject(OldObject, NewObject, ref ptemp1, ref b))
                {
                    if (b)
                        gTemp[j] = NewObject;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Converts the user's pick, or cancels when nothing was chosen. A top-level match is
        /// replaced in m_NewTexts itself; a match inside a group was already replaced in place by
        /// ReplaceNewTextsObject, so the loop just stops.
        /// </summary>
        protected void RecognizeForm_Closed(object sender, EventArgs e)
        {
            if (!String.IsNullOrEmpty(m_RecognizerForm.SelectedString))
            {
                ObjectWithProperties newText =
                    ChangePenToText(m_UserRecognitionVariant, m_RecognizerForm.SelectedString, m_Person.Profile.TextRecognitionProfile.FontFamily);
                for (int i = 0; i < m_NewTexts.Count; i++)
                {
                    ObjectWithProperties oldText = m_NewTexts[i];
                    bool b = false;
                    if (ReplaceNewTextsObject(m_UserRecognitionVariant, newText, ref oldText, ref b))
                    {
                        if (!b)
                            break;
                        m_NewTexts[i] = newText;
                        break;
                    }
                }
            }
            else
            {
                Cancel();
            }
            // Runs whether or not a candidate was chosen: the window is removed, media resumes,
            // and the epilogue and view refresh follow.
            ServiceManager.GetToolPalettesForm().RemovePersonController(m_RecognizerForm);
            m_Parent.PlayPageMedia(true);
            // Makes the page changes and creates the undo point that Recognize deferred.
            if (!IsCanceled)
            {
                WriteChanges(null);

                m_Parent.UndoRedoStack.CreateUndoPoint(this, true);

                ServiceManager.GetController().FireModelChanged(null);
                ServiceManager.GetController().ActiveView.UpdateView();
            }
            ExecuteEpilogue();
            foreach (IView pView in ServiceManager.GetController().GetAvailableViews())
            {
                pView.UpdateView();
            }

            ServiceManager.GetController().ActiveView.GetControl().Focus();
            // A null window handle invalidates and redraws every window.
            User32.InvalidateRect(IntPtr.Zero, IntPtr.Zero, true);
        }
        #endregion
    }
}
