/*
 * Connect is an Office COM add-in that hosts a floating toolbar in Word, Excel or PowerPoint and
 * exchanges ink data with an external drawing tool through InkAwareInterop. Every request to that
 * tool goes through WakeupDrawTool with m_iRegisterMsgID, and the returned InkAwareReturnCode
 * decides the next step. Toolbar clicks pull drawn data from the tool and insert it as shapes or
 * text through the IOfficeObj host wrapper. In PowerPoint, slideshow events tell the tool when a
 * show starts, advances and ends, and the end handler can pull the tool's drawings back and
 * rebuild them as grouped shapes on each slide. Toolbar layout is kept in Consts under keys
 * prefixed by strAppPre, and it must be saved on disconnect before the bar is deleted.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Extensibility;
using System.Runtime.InteropServices;
using System.Drawing;
using System.IO;
using System.Reflection;
using Microsoft.Office.Core;
using Office = Microsoft.Office.Core;
using Excel = Microsoft.Office.Interop.Excel;
using Word = Microsoft.Office.Interop.Word;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using InkNote.Utility;

using EldeVel.Model;
using EldeVel.Model.Drawn;
using EldeVel.Model.Abstractions;
using Win32Interop;
using System.Windows;
namespace InkNoteTool
{
    [GuidAttribute("11F1FD92-247E-4945-8D5F-C661FE2C0E8E"), ProgId("InkNoteTool.Connect")]
    public partial class Connect : IDTExtensibility2
    {
        /// <summary>
        /// Holds the settings dialog only while SettingFunc has it open; it is null at all other
        /// times.
        /// </summary>
        private SettingForm m_SettingsForm;


        
        /// <summary>
        /// Host wrapper whose concrete type (ExcelObj, WordObj or PowerPointObj) decides which
        /// interop type theApp is cast to and which code paths run.
        /// </summary>
        private IOfficeObj officeApp;
        /// <summary>
        /// Raw host application object; CreateCommandBar casts it to the interop type matching
        /// officeApp, so the two must refer to the same kind of host.
        /// </summary>
        private object theApp;
        /// <summary>
        /// Gates SetBtnIcon; when false, buttons keep their FaceId images and no resources are
        /// loaded.
        /// </summary>
        private bool bcustomIcon;
        /// <summary>
        /// Prefix for every toolbar configuration key, so each host application keeps its own
        /// toolbar layout in the shared Consts store.
        /// </summary>
        private string strAppPre;
        /// <summary>
        /// Type.Missing, passed for optional COM parameters that should take their defaults.
        /// </summary>
        object missing = Type.Missing;
        private COMAddIn addInInstance;
        /// <summary>
        /// The add-in's toolbar; CreateCommandBarButton, SetToolbarPosition and SaveToolbarPosition
        /// all read it, so it must be set before any of them runs.
        /// </summary>
        private CommandBar AppCommandBar;
        private CommandBarButton InsertAsImageButton;
        private CommandBarButton InsertAsTextButton;
        private CommandBarButton SettingButton;

        /// <summary>
        /// Passed as the first argument of every WakeupDrawTool call; it starts at 0.
        /// </summary>
        private UInt32 m_iRegisterMsgID = 0;

        [DllImport("User32.dll")]
        static extern Int32 SendMessage(IntPtr hWnd, UInt32 Msg, UInt32 wParam, UInt32 lParam);
        /// <summary>
        /// Used with hWndInsertAfter set to -1 (HWND_TOPMOST) or -2 (HWND_NOTOPMOST), together with
        /// SWP_NOSIZE and SWP_NOMOVE, so only the window's z-order changes.
        /// </summary>
        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        static extern Boolean SetWindowPos(Int32 hWnd, Int32 hWndInsertAfter, Int32 X, Int32 Y, Int32 cx, Int32 cy, Win32Interop.Win32Constants.SetWindowPos flags);
        
        /// <summary>
        /// COM activation through the ProgId needs a public parameterless constructor; all setup
        /// happens in the IDTExtensibility2 callbacks.
        /// </summary>
        public Connect()
        {
        }

        /// <summary>
        /// Makes the show window topmost, sends the presentation path to the tool, then runs a
        /// two-step handshake: BeginSlideShow may report existing saved drawings, and
        /// StartSlideShow passes the slide count plus the user's load choice. The text sender stays
        /// open until the last step.
        /// </summary>
        private void Application_SlideShowBegin(PowerPoint.SlideShowWindow Wn)
        {
            // Takes the first slideshow window from the collection (1-based index) rather than the
            // Wn argument; -1 keeps it above other windows while the show runs.
            SetWindowPos(((PowerPoint.Application)((PowerPointObj)officeApp).GetPowerPointObject()).SlideShowWindows[1].HWND, -1, 0, 0, 0, 0, Win32Interop.Win32Constants.SetWindowPos.SWP_NOSIZE 
                 | Win32Interop.Win32Constants.SetWindowPos.SWP_NOMOVE);

            ((PowerPointObj)officeApp).SetSlideShowWindow(Wn);

            // The full path is sent before either WakeupDrawTool call, and this sender handle must
            // be released by ReleaseTextSend at the end of the method.
            IntPtr iPtrDatSender = InkAwareInterop.InitTextSend();
            InkAwareInterop.SendTextData(iPtrDatSender, Wn.Presentation.FullName);
            
            InkAwareReturnCode iRet;

            // Stays 0 unless the user agrees to load the saved drawings; it is later added to the
            // slide count.
            int doFlag = 0;
            iRet = InkAwareInterop.WakeupDrawTool(m_iRegisterMsgID, InkAwareInfoType.InkAwareInfoTypeBeginSlideShow, 0);
            if (iRet == InkAwareReturnCode.InkAwareInfoStartSlideShowFoundPesAndPptData)
            {
                // Falls back to a built-in English prompt when localization supplied no text for
                // this message.
                if (null == ToolLocalizationCS.Locale.PPTFoundDrawingsFileMsg)
                {
                    ToolLocalizationCS.Locale.PPTFoundDrawingsFileMsg = "PES file have be found,do you load data from PES file?";
                }

                // A marker file in the temp folder exists while the prompt below is open; it is
                // created only if absent and deleted once the user answers.
                string strFileName = Path.GetTempPath() + "\\" + "MessageBoxWait.tmp";
                if (!File.Exists(strFileName))
                {
                    FileStream fileStream = File.Create(strFileName);
                    fileStream.Close();
                }

                if (DialogResult.Yes == EldeVel.Utility.MessageBox.Show(ToolLocalizationCS.Locale.PPTFoundDrawingsFileMsg, ToolLocalizationCS.Locale.InkAwareMsgCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1))
                {
                    // Sets a high flag bit that travels together with the slide count in one
                    // 32-bit argument.
                    doFlag = 0x10000000;
                }
                if (File.Exists(strFileName))
                {
                    File.Delete(strFileName);
                }
            }
            // Example: a 12-slide show where the user chose Yes sends 0x10000000 + 12 =
            // 0x1000000C; with No it sends just 12.
            iRet = InkAwareInterop.WakeupDrawTool(m_iRegisterMsgID, InkAwareInfoType.InkAwareInfoTypeStartSlideShow, (UInt32)(doFlag + Wn.Presentation.Slides.Count));
            // The tool could not load its saved file; its name is fetched through ReceiveTextData
            // and shown in the localized warning template.
            if (iRet == InkAwareReturnCode.InkAwareResultErrorLoadedFile)
            {
                string strPesFileName = "";
                InkAwareInterop.ReceiveTextData(ref strPesFileName);
                EldeVel.Utility.MessageBox.Show(string.Format(ToolLocalizationCS.Locale.PPTCanNotLoadFileMsgTmpl, strPesFileName), ToolLocalizationCS.Locale.InkAwareMsgCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }

            InkAwareInterop.ReleaseTextSend(iPtrDatSender);

        }

        /// <summary>
        /// Reports the 1-based index of the slide now showing, then drops the show window out of
        /// topmost order (-2) so other windows, such as the drawing tool, can come in front.
        /// </summary>
        private void Application_SlideShowNext(PowerPoint.SlideShowWindow Wn)
        {
            InkAwareReturnCode iRet;
            
            iRet = InkAwareInterop.WakeupDrawTool(m_iRegisterMsgID, InkAwareInfoType.InkAwareInfoTypeSlideShowNext, (UInt32)(Wn.View.Slide.SlideIndex));
            SetWindowPos(((PowerPoint.Application)((PowerPointObj)officeApp).GetPowerPointObject()).SlideShowWindows[1].HWND, -2, 0, 0, 0, 0, Win32Interop.Win32Constants.SetWindowPos.SWP_NOSIZE
                | Win32Interop.Win32Constants.SetWindowPos.SWP_NOMOVE);
        }

        /// <summary>
        /// Loads the tool's document and rebuilds each page as PowerPoint shapes on the slide with
        /// the same index. Returns 0 if no document loads; otherwise it returns the result of the
        /// last MakeSlideShowImage or MakeSlideShowAutoShape call, or 1 if no shape was made.
        /// PreMakeSlideShowImage runs once before all pages and AfterMakeSlideShowImage once after.
        /// </summary>
        public static int GetSlideShowShapeData(ref INKAWAREINFO InkAware, ref PointF[] pts, PowerPointObj officeApp)
        {
            int rect = 0;
            Document doc = InkAwareInterop.LoadDocument();
            if (doc != null)
            {
                PowerPointObj application = officeApp;
                application.PreMakeSlideShowImage(InkAware);
                rect = 1;
                // Page 0 is never read; page p maps to slide p. Example: with 4 pages and 2
                // slides, pages 1 and 2 are processed and p = 3 exceeds the slide count and ends
                // the loop.
                for (int p = 1; p < doc.Pages.Count; p++)
                {
                    if (p > ((PowerPoint.Application)officeApp.GetPowerPointObject()).ActivePresentation.Slides.Count)
                    {
                        break;
                    }
                    Page page = doc.Pages[p];
                    // These collect the names and placeholder values of the shapes made on this
                    // page so they can be grouped together after the page is done.
                    List<String> shapeNames = new List<String>();
                    List<Int32> placeholders = new List<Int32>();
                    ObjectWithProperties item;
                    EldeVel.Model.Drawn.Group totalGroup = new EldeVel.Model.Drawn.Group();
                    // Flattens top-level groups one level deep into totalGroup; a group nested
                    // inside a group is added as a single item without its own offset applied.
                    for (int i = 0; i < page.Count; i = i + 1)
                    {
                        item = page[i];
                        if (item is EldeVel.Model.Drawn.Group)
                        {
                            EldeVel.Model.Drawn.Group group = item as EldeVel.Model.Drawn.Group;
                            for (int j = 0; j < group.Count; j = j + 1)
                            {
                                // Makes child positions absolute by adding the group offset, e.g.
                                // group at (100,50) and child at (10,20) gives (110,70); this
                                // changes the child objects in the loaded document itself.
                                group[j].Position = new PointF(group[j].Position.X + group.Position.X, group[j].Position.Y + group.Position.Y);
                                totalGroup.Add(group[j]);
                            }
                        }
                        else
                        {
                            totalGroup.Add(item);
                        }
                    }

                    for (int i = 0; i < totalGroup.Count; i = i + 1)
                    {
                        item = totalGroup[i];
                        // Tested first, so these strokes are skipped even if they would also match
                        // one of the later types; they produce no shape.
                        if (item is EldeVel.Model.Drawn.FancyPen)
                        {
                            continue;
                        }
                        else if (item is BaseMarker)
                        {

                            BaseMarker bm = item as BaseMarker;
                            // pts is a ref parameter, so after the loop the caller sees the points
                            // of the last marker, line or filled object processed.
                            pts = bm.Points.ToArray();
                            InkAware.position = bm.Position;
                            InkAwareInterop.GetProperties(ref InkAware, bm);
                            rect = officeApp.MakeSlideShowImage(p, InkAware, pts, ref shapeNames, ref placeholders);
                        }
                        else if (item is EldeVel.Model.Drawn.Line)
                        {
                            EldeVel.Model.Drawn.Line ln = item as EldeVel.Model.Drawn.Line;
                            // Line strokes are passed as three points with the end point repeated,
                            // e.g. (0,0)-(10,5) becomes [(0,0),(10,5),(10,5)].
                            pts = new PointF[3]; 
                            InkAware.position = ln.Position;
                            pts[0] = ln.Point1;
                            pts[1] = ln.Point2;
                            pts[2] = pts[1];
                            InkAwareInterop.GetProperties(ref InkAware, ln);
                            rect = officeApp.MakeSlideShowImage(p, InkAware, pts, ref shapeNames, ref placeholders);
                        }
                        else if (item is FilledObject)
                        {
                            // GetShapeProperties fills the auto-shape type, an optional custom
                            // shape and two points; msoShapeMixed is the starting value before
                            // that call.
                            pts = new PointF[2];
                            CustomShape customShape = null;
                            Microsoft.Office.Core.MsoAutoShapeType AutoShapeType = MsoAutoShapeType.msoShapeMixed;
                            InkAwareInterop.GetShapeProperties(officeApp, ref InkAware, ref AutoShapeType, ref customShape, ref pts, item);
                            rect = officeApp.MakeSlideShowAutoShape(p, AutoShapeType, customShape, InkAware, pts, ref shapeNames, ref placeholders);
                        }
                    }

                    // Even one shape is passed to MakeSlideShowShapeGroup; pages that made no
                    // shape skip grouping.
                    if (shapeNames.Count >= 1)
                    {
                        application.MakeSlideShowShapeGroup(p, shapeNames, placeholders);
                        shapeNames.Clear();
                    }

                }
                officeApp.AfterMakeSlideShowImage(InkAware);
            }
            return rect;
        }

        /// <summary>
        /// Ends the tool's show, asks whether it has data worth saving, and only after the user
        /// confirms requests the data with GetPesData, rebuilds it on the slides and sends
        /// PesDataAckReturn when the rebuild returns non-zero.
        /// </summary>
        private void Application_SlideShowEnd(PowerPoint.Presentation Pres)
        {
            InkAwareReturnCode iRet;
            iRet = InkAwareInterop.WakeupDrawTool(m_iRegisterMsgID, InkAwareInfoType.InkAwareInfoTypeEndSlideShow);
            iRet = InkAwareInterop.WakeupDrawTool(m_iRegisterMsgID, InkAwareInfoType.InkAwareInfoTypeIsCanSaveData);
            if (iRet == InkAwareReturnCode.InkAwareResultIsCanSavedata)
            {
                DialogResult iRes = EldeVel.Utility.MessageBox.Show(ToolLocalizationCS.Locale.InkAwareMsgSlideShowDataSaveConfirm, ToolLocalizationCS.Locale.InkAwareMsgCaption, MessageBoxButtons.YesNo, MessageBoxIcon.None);
                if (iRes == DialogResult.Yes)
                {
                    iRet = InkAwareInterop.WakeupDrawTool(m_iRegisterMsgID, InkAwareInfoType.InkAwareInfoTypeGetPesData);
                    if (iRet == InkAwareReturnCode.InkAwareResultSuccess)
                    {
                        INKAWAREINFO InkAware = new INKAWAREINFO();
                        PointF[] pts = null;
                        PowerPointObj app = (PowerPointObj)officeApp;

                        if (GetSlideShowShapeData(ref InkAware, ref pts, app) != 0)
                        {
                            InkAwareInterop.WakeupDrawTool(m_iRegisterMsgID, InkAwareInfoType.InkAwareInfoTypePesDataAckReturn);
                        }

                    }
                }
            }
        }

        #region "Office onXXX functions"
        /// <summary>
        /// SaveToolbarPosition must run before CleanUpCommandBars deletes the bar it reads, and
        /// before SaveConfigurationToFile so the new toolbar values reach the file.
        /// </summary>
        public void OnDisconnection(ext_DisconnectMode disconnectMode, ref Array custom)
        {
            SaveToolbarPosition();

            string strFullFileName = Consts.GetInstance().GetFullFileName();
            Consts.GetInstance().SaveConfigurationToFile(strFullFileName);

            CleanUpCommandBars();
            officeApp = null;
            addInInstance = null;
        }

        /// <summary>
        /// Required by IDTExtensibility2; this and the next two callbacks do no work.
        /// </summary>
        public void OnAddInsUpdate(ref Array custom)
        {
        }

        public void OnStartupComplete(ref Array custom)
        {
        }

        public void OnBeginShutdown(ref Array custom)
        {
        }
        #endregion

        #region "CommandBar Located Functions"
        /// <summary>
        /// Gets the CommandBars collection from theApp, cast to the interop type that matches
        /// officeApp's wrapper. Adds a floating bar that is not a menu bar and is temporary, so
        /// Office does not keep it between sessions. If officeApp is none of the three wrappers,
        /// oCommBars stays null and the Add call throws.
        /// </summary>
        private CommandBar CreateCommandBar(string Name)
        {
            CommandBars oCommBars = null;
            if (officeApp is ExcelObj)
            {
                oCommBars = ((Microsoft.Office.Interop.Excel.Application)theApp).CommandBars;
            }
            else if (officeApp is WordObj)
            {
                oCommBars = ((Microsoft.Office.Interop.Word.Application)theApp).CommandBars;
            }
            else if (officeApp is PowerPointObj)
            {
                oCommBars = ((Microsoft.Office.Interop.PowerPoint.Application)theApp).CommandBars;
            }
            CommandBar oCommBar = oCommBars.Add(Name, Microsoft.Office.Core.MsoBarPosition.msoBarFloating, false, true);

            return oCommBar;
        }

        private CommandBarButton CreateCommandBarButton(string Caption, int FaceId, string ToolTipText)
        {
            // Adds the button at the end of AppCommandBar as a temporary control. With icon-only
            // style the caption is not drawn, and the tooltip is what the user sees.
            CommandBarButton oCommandBarBtn = (CommandBarButton)AppCommandBar.Controls.Add(MsoControlType.msoControlButton, missing, missing, missing, true);
            oCommandBarBtn.Caption = Caption;
            oCommandBarBtn.FaceId = FaceId;
            oCommandBarBtn.Style = MsoButtonStyle.msoButtonIcon;
            oCommandBarBtn.TooltipText = ToolTipText;
            oCommandBarBtn.Visible = true;
            oCommandBarBtn.Tag = "AddinInfo";
            return oCommandBarBtn;
        }

        /// <summary>
        /// Deletes the bar and clears the field, so a second call does nothing.
        /// </summary>
        private void CleanUpCommandBars()
        {
            if (AppCommandBar != null)
            {
                AppCommandBar.Delete();
                AppCommandBar = null; 
            }
            
        }

        #endregion

        #region "Events Handling functions"
        /// <summary>
        /// Dispatches on the control's 1-based position on the bar: 1 inserts as image, 2 inserts
        /// as text, 3 opens settings; any other index is ignored. The wait cursor covers only the
        /// two insert actions.
        /// </summary>
        private void Button_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            switch (Ctrl.Index)
            {
                case 1:
                    {
                        Cursor oldCursor = Cursor.Current;
                        {
                            Cursor.Current = Cursors.WaitCursor;
                            InsertAsImageFunc();
                        }
                        Cursor.Current = oldCursor;
                    }
                    break;
                case 2:
                    {
                        Cursor oldCursor = Cursor.Current;
                        {
                            Cursor.Current = Cursors.WaitCursor;
                            InsertAsTextFunc();
                        }
                        Cursor.Current = oldCursor;
                    }
                    break;
                case 3:
                    SettingFunc();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Same image action as case 1 of Button_Click, for a handler bound to a single button.
        /// </summary>
        private void InsertAsImageButton_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            Cursor oldCursor = Cursor.Current;
            {
                Cursor.Current = Cursors.WaitCursor;
                InsertAsImageFunc();
            }
            Cursor.Current = oldCursor;
        }

        /// <summary>
        /// Same text action as case 2 of Button_Click.
        /// </summary>
        private void InsertAsTextButton_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            Cursor oldCursor = Cursor.Current;
            {
                Cursor.Current = Cursors.WaitCursor;
                InsertAsTextFunc();
            }
            Cursor.Current = oldCursor;
        }


        private void SettingButton_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            SettingFunc();
        }

        #endregion

        #region "own functions"
        /// <summary>
        /// Asks the tool to send its drawing. On success GetShapeData builds shapes in the host,
        /// and DataAckReturn is sent only when that returns non-zero. Any other return code shows a
        /// message; NotRunning and unknown codes share one text. Always returns true.
        /// </summary>
        private bool InsertAsImageFunc()
        {
            InkAwareReturnCode iRet;
            iRet = InkAwareInterop.WakeupDrawTool(m_iRegisterMsgID, InkAwareInfoType.InkAwareInfoTypeDataSend);
            if (iRet == InkAwareReturnCode.InkAwareResultSuccess)
            {
                INKAWAREINFO InkAware = new INKAWAREINFO();
                PointF[] pts = null;
                if (InkAwareInterop.GetShapeData(ref InkAware, ref pts, officeApp) != 0)
                {
                    iRet = InkAwareInterop.WakeupDrawTool(m_iRegisterMsgID, InkAwareInfoType.InkAwareInfoTypeDataAckReturn);
                }
            }
            else
            {
                string strMsg = "";
                InkAwareReturnCode msgID = iRet;
                switch (msgID)
                {
                    case InkAwareReturnCode.InkAwareResultError:
                        {
                            strMsg = ToolLocalizationCS.Locale.InkAwareMsgError;
                            break;
                        }
                    case InkAwareReturnCode.InkAwareResultNoData:
                        {
                            strMsg = ToolLocalizationCS.Locale.InkAwareMsgNoData;
                            break;
                        }
                    case InkAwareReturnCode.InkAwareResultNotRunning:
                    default:
                        strMsg = ToolLocalizationCS.Locale.InkAwareMsgPanaboardIsNotRuning;
                        break;
                }
                EldeVel.Utility.MessageBox.Show(strMsg, ToolLocalizationCS.Locale.InkAwareMsgCaption, MessageBoxButtons.OK, MessageBoxIcon.None);
            }

            return true;
        }

        /// <summary>
        /// Same handshake as InsertAsImageFunc but for text. The acknowledgement needs GetTextData
        /// and PreMakeText to be non-zero and both MakeText and AfterMakeText to return non-zero;
        /// AfterMakeText runs even when MakeText returns 0.
        /// </summary>
        private bool InsertAsTextFunc()
        {
            InkAwareReturnCode iRet;
            iRet = InkAwareInterop.WakeupDrawTool(m_iRegisterMsgID, InkAwareInfoType.InkAwareInfoTypeDataSend);
            if (iRet == InkAwareReturnCode.InkAwareResultSuccess)
            {
                String strBuf = "";
                INKAWAREINFO InkAware = new INKAWAREINFO();
                if (InkAwareInterop.GetTextData(ref InkAware, ref strBuf) != 0)
                {
                    int shapeIndex = 0;
                    int groupIndex = 0;
                    if (officeApp.PreMakeText(InkAware) != 0)
                    {
                        shapeIndex = officeApp.MakeText(InkAware, strBuf);
                        groupIndex = officeApp.AfterMakeText(InkAware);
                        if (shapeIndex != 0 && groupIndex != 0)
                        {
                            iRet = InkAwareInterop.WakeupDrawTool(m_iRegisterMsgID, InkAwareInfoType.InkAwareInfoTypeDataAckReturn);
                        }
                    }
                }
            }
            else
            {
                string strMsg = "";
                InkAwareReturnCode msgID = iRet;
                switch (msgID)
                {
                    case InkAwareReturnCode.InkAwareResultError:
                        {
                            strMsg = ToolLocalizationCS.Locale.InkAwareMsgError;
                            break;
                        }
                    case InkAwareReturnCode.InkAwareResultNoData:
                        {
                            strMsg = ToolLocalizationCS.Locale.InkAwareMsgNoData;
                            break;
                        }
                    case InkAwareReturnCode.InkAwareResultNotRunning:
                    default:
                        strMsg = ToolLocalizationCS.Locale.InkAwareMsgPanaboardIsNotRuning;
                        break;
                }
                EldeVel.Utility.MessageBox.Show(strMsg, ToolLocalizationCS.Locale.InkAwareMsgCaption, MessageBoxButtons.OK, MessageBoxIcon.None);
            }

            return true;

        }

        /// <summary>
        /// Shows the settings dialog modally and disposes it once it closes, so each call builds a
        /// fresh form.
        /// </summary>
        private bool SettingFunc()
        {
            m_SettingsForm = new SettingForm();
            m_SettingsForm.ShowDialog();
            m_SettingsForm.Dispose();
            m_SettingsForm = null;
            return true;
        }

        /// <summary>
        /// Only when bcustomIcon is set, loads 16x16 icons from embedded resources as the button
        /// picture and, if a mask name is given, as its mask. Failures such as a missing resource
        /// are caught and passed to the shared exception handler.
        /// </summary>
        private void SetBtnIcon(Microsoft.Office.Core.CommandBarButton theButton, string strResIcon, string strResIconMask)
        {
            try
            {
                if (bcustomIcon)
                {
                    Assembly myAssembly = Assembly.GetExecutingAssembly();
                    // Get the Stream object.
                    Stream myStream = myAssembly.GetManifestResourceStream(strResIcon);
                    Icon myIcon = new Icon(myStream, 16, 16);
                    theButton.Picture = MatarotHost.ImageToIPicture(myIcon.ToBitmap());
                    if (strResIconMask != "")
                    {
                        Stream myIconStream = myAssembly.GetManifestResourceStream(strResIconMask);
                        Icon theMaskIcon = new Icon(myIconStream, 16, 16);
                        theButton.Mask = MatarotHost.ImageToIPicture(theMaskIcon.ToBitmap());
                    }
                }
            }
            catch (Exception e)
            {
                EldeVel.Utility.ExceptionHandler.Instance.HandleException("TODO: change message here", e);
            }
        }

        private void SetToolbarPosition()
        {
            try
            {
                // The dock is stored as an MsoBarPosition name by SaveToolbarPosition; an empty
                // string leaves the bar's current position unchanged.
                string strBuf = Consts.GetInstance().GetStringValue(strAppPre + "_ToolbarDock");
                if (strBuf.Length != 0)
                {
                    // Finds the enum value whose name matches the stored text by walking
                    // msoBarLeft through msoBarMenuBar; a name outside that range matches nothing
                    // and changes nothing.
                    for (MsoBarPosition jjj = MsoBarPosition.msoBarLeft; jjj <= MsoBarPosition.msoBarMenuBar; jjj += 1)
                    {
                        if (strBuf.CompareTo(jjj.ToString()) == 0)
                        {
                            AppCommandBar.Position = jjj;
                            break;
                        }
                    }
                }

                // Any value other than 0 shows the bar.
                int iret = Consts.GetInstance().GetIntValue(strAppPre + "_ToolbarVisible");
                if (iret == 0)
                {
                    AppCommandBar.Visible = false;
                }
                else
                {
                    AppCommandBar.Visible = true;
                }

                iret = Consts.GetInstance().GetIntValue(strAppPre + "_ToolbarLeft");
                // A negative stored left edge skips the whole geometry block, so top, row, width
                // and height are restored only together with left.
                if (iret >= 0)
                {
                    AppCommandBar.Left = Consts.GetInstance().GetIntValue(strAppPre + "_ToolbarLeft");
                    AppCommandBar.Top = Consts.GetInstance().GetIntValue(strAppPre + "_ToolbarTop");
                    AppCommandBar.RowIndex = Consts.GetInstance().GetIntValue(strAppPre + "_ToolbarRowIndex");
                    AppCommandBar.Width = Consts.GetInstance().GetIntValue(strAppPre + "_ToolbarWidth");
                    AppCommandBar.Height = Consts.GetInstance().GetIntValue(strAppPre + "_ToolbarHeight");
                }
            }
            catch (Exception e)
            {
                EldeVel.Utility.ExceptionHandler.Instance.HandleException("TODO: change message here", e);
            }

        }

        /// <summary>
        /// Writes visibility as 1 or 0, the dock as its enum name, and the bar's current
        /// coordinates, using the same keys SetToolbarPosition reads. Unlike SetToolbarPosition it
        /// has no try/catch, so COM errors reach the caller.
        /// </summary>
        private void SaveToolbarPosition()
        {
            MsoBarPosition iCommandBarPosition = (MsoBarPosition)AppCommandBar.Position;
            if (AppCommandBar.Visible)
            {
                Consts.GetInstance().SetValue(strAppPre + "_ToolbarVisible", 1);
            }
            else
            {
                Consts.GetInstance().SetValue(strAppPre + "_ToolbarVisible", 0);
            }
            Consts.GetInstance().SetValue(strAppPre + "_ToolbarDock", iCommandBarPosition.ToString());
            Consts.GetInstance().SetValue(strAppPre + "_ToolbarLeft", AppCommandBar.Left);
            Consts.GetInstance().SetValue(strAppPre + "_ToolbarTop", AppCommandBar.Top);
            Consts.GetInstance().SetValue(strAppPre + "_ToolbarRowIndex", AppCommandBar.RowIndex);
            Consts.GetInstance().SetValue(strAppPre + "_ToolbarWidth", AppCommandBar.Width);
            Consts.GetInstance().SetValue(strAppPre + "_ToolbarHeight", AppCommandBar.Height);
        }

        #endregion
    }

    internal enum HostApplicationType
    {
        /// <summary>
        /// eUnkown is 0, the enum's default value.
        /// </summary>
        eUnkown = 0,
        eWord = 1,
        eExcel = 2,
        ePowerpoint = 3,
    }

    /// <summary>
    /// Maps a requested interface type to a service instance. Only IEBConfigManager produces an
    /// object, the EBConfigManager singleton from CommonConfiguration; any other type returns null.
    /// </summary>
    internal sealed class ServicesFactory : EldeVel.Model.Interface.IServicesFactory
    {
        public Object CreateServiceOfType(Type pType)
        {
            Object o = null;
            if (pType == typeof(EldeVel.Model.Interface.IPersonConfigManager))
            {
            }
            else if (pType == typeof(EldeVel.Model.Interface.IEBConfigManager))
            {
                o = CommonConfiguration.EBConfigManager.Instance();
            }
            else if (pType == typeof(EldeVel.Model.Interface.IPersonManager))
            {
            }
            else if (pType == typeof(EldeVel.Model.Interface.IController))
            {
                Type controllerType = typeof(EldeVel.Model.Interface.IController);
            }

            return o;
        }
    }
}
