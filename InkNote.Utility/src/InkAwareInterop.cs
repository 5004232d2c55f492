/*
 * Connects the ink drawing tool with Office hosts. A recognizer is chosen once when the type
 * loads, and the language lookups run against its cultures. Strings pass between processes through
 * a named, paging-file-backed memory section sized to TextDataInfo. A host finds the drawing
 * tool's window by class name and sends it a registered message; DrawToolInkAwareProc answers by
 * saving the document to a fixed file under ApplicationData. The host then loads that file and
 * turns the transparent page into recognized text (GetTextData) or into images and autoshapes
 * through IOfficeObj (GetShapeData).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Globalization;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.InteropServices;
using EldeVel.Utility.Logger;

using EldeVel.Model;
using EldeVel.Model.Dialogs;
using EldeVel.Model.Drawn;
using EldeVel.Model.Recognition;
using EldeVel.Model.Property;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Autoshapes;
using EldeVel.Utility;
using EldeVel.DocumentLoadSave;
using DocumentSave = EldeVel.DocumentLoadSave.DocumentSave;
using DocumentLoad = EldeVel.DocumentLoadSave.DocumentLoad;
using Microsoft.Win32;
using System.Drawing.Imaging;
using System.Diagnostics;
using ToolLocalizationCS;
using Win32Interop;
using Office = Microsoft.Office.Core;
using Microsoft.Office.Core;
using System.Reflection;
using System.ComponentModel.Design;
using Locale = ToolLocalizationCS.Locale;

namespace InkNote.Utility
{
    /// <summary>
    /// All members are static; shared state lives in the static fields below, and the static
    /// constructor loads configuration before any member runs.
    /// </summary>
    public sealed class InkAwareInterop
    {
        /// <summary>
        /// Delegate function prototype for user defines callbacks
        /// </summary>
        /// <param name="hwnd">Target window handle</param>
        /// <param name="uMsg">Message being posted or sent</param>
        /// <param name="dwData">User defined callback parameter</param>
        /// <param name="lResult">Reply received from target window</param>
        private delegate void SendAsyncProc(IntPtr hwnd, uint uMsg, ref IntPtr dwData, IntPtr lResult);

        #region Constants
        private static IntPtr HWND_BROADCAST = new IntPtr(-1);
        /// <summary>
        /// A zero handle; the comparisons against NULL below are the same as comparing with
        /// IntPtr.Zero.
        /// </summary>
        private static IntPtr NULL = new IntPtr(0);

        /// <summary>
        /// Passing INVALID_HANDLE_VALUE as hFile to CreateFileMapping gives a section backed by the
        /// paging file instead of a file on disk.
        /// </summary>
        static System.IntPtr INVALID_HANDLE_VALUE = new System.IntPtr(-1);
        static uint PAGE_READWRITE = 0x04;
        static uint FILE_MAP_WRITE = 0x0002;
        static uint FILE_MAP_READ = 0x0004;
        /// <summary>
        /// The kernel object name shared by InitTextSend, ReceiveTextData and ReplaceTextData;
        /// sender and receiver must both use exactly this string to reach the same section.
        /// </summary>
        static string strName = "lorvolinveltetorinkawareversion1datafile";

        /// <summary>
        /// RegisterWindowMessage returns the same message ID in every process for the same string,
        /// so host and drawing tool agree on the ID without sharing it.
        /// </summary>
        private const string msg_InkAwareRegisterName = "Lorvolin_VeltetorInkAwareMessage";
        /// <summary>
        /// The window class name that WakeupDrawTool passes to FindWindow to locate the drawing
        /// tool's receiver window.
        /// </summary>
        private const string txt_InkAwareReceiverClassName = "313DF2A5-4439-4bd9-A9CF-4EAF8FA45EAA";
        /// <summary>
        /// The exchange file name under ApplicationData. SaveDocument writes it and LoadDocument
        /// reads it, then usually deletes it.
        /// </summary>
        private const string InkAwareFilename = "panatransparent.peb";
        #endregion

        #region Class Variable
        /// <summary>
        /// Null when neither recognizer is enabled. GetLanguageListCount, GetLanguageList,
        /// GetLanguageName and GetTextData all check for null before use. As a static field
        /// initializer, this runs before the static constructor body below.
        /// </summary>
        static Recognizer m_ir = initFontRecognizer();
        #endregion

        #region External function

        // CreateFileMap
        [DllImport("Kernel32.dll", SetLastError = true)]
        static extern IntPtr CreateFileMapping(IntPtr hFile, IntPtr lpAttributes, UInt32 flProtect, UInt32 dwMaximumSizeHigh, UInt32 dwMaximumSizeLow, string lpName);

        // OpenFileMap
        [DllImport("Kernel32.dll")]
        static extern IntPtr OpenFileMapping(UInt32 dwDesiredAccess, int bInheritHandle, string lpName);

        [DllImport("Kernel32.dll")]
        static extern IntPtr MapViewOfFile(IntPtr hFileMappingObject, UInt32 dwDesiredAccess, UInt32 dwFileOffsetHight, UInt32 dwFileOffsetLow, UInt32 dwNumberOfBytesToMap);

        [DllImport("Kernel32.dll")]
        static extern int UnmapViewOfFile(IntPtr lpBaseAddress);

        [DllImport("Kernel32.dll")]
        static extern int CloseHandle(IntPtr hObject);

        // GetLastError
        [DllImport("User32.dll")]
        static extern uint GetLastError();

        // memory set for InkAware data
        [DllImport("ntdll.dll ", EntryPoint = "memcpy", SetLastError = false, CharSet = CharSet.Auto)]
        public static extern IntPtr memcpy(IntPtr dst, string src, int count);

        [DllImport("ntdll.dll ", EntryPoint = "memcpy", SetLastError = false)]
        public static extern IntPtr memcpy(IntPtr dst, IntPtr src, int count);

        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        static extern uint RegisterWindowMessage(string lpString);

        [DllImport("User32.dll")]
        static extern int SendMessage(IntPtr hWnd, uint Msg, uint wParam, uint lParam);

        [DllImport("User32.dll")]
        static extern int PostMessage(IntPtr hWnd, uint Msg, uint wParam, uint lParam);

        /// <summary>
        /// Sends the specified message to a window or windows.
        /// </summary> 
        [DllImport("user32.dll")]
        static extern int SendMessageCallback(IntPtr hWnd, uint Msg, uint wParam, uint lParam, SendAsyncProc lpCallback, ref IntPtr dwData);
        #endregion

        #region Constructor
        /// <summary>
        /// Runs once, before the first static member is used. Because C# runs static field
        /// initializers first, m_ir is already built when this configuration load happens. Later
        /// calls to Consts values (Language, nTextSelect, KeepInkNoteTempFile) depend on this load.
        /// </summary>
        static InkAwareInterop()
        {
            Consts.GetInstance().LoadConfigurationFromFile(Consts.GetInstance().GetFullFileName());
        }
        #endregion

        #region Static Public Method
        /// <summary>
        /// Get count of support language
        /// </summary>
        public static int GetLanguageListCount()
        {
            // Stays 0 when no recognizer is available or it exposes no culture collection.
            int nCount = 0;
            if (m_ir != null && m_ir.RecognitionCultures != null)
            {
                nCount = m_ir.RecognitionCultures.Count;
            }
            return nCount;
        }

        /// <summary>
        /// Get language list that return support by Vadem
        /// </summary>
        public static string[] GetLanguageList()
        {
            // Starts empty rather than null, so callers can iterate the result even without a
            // recognizer.
            string[] strArray1 = new string[0];

            if (m_ir != null && m_ir.RecognitionCultures != null)
            {
                string Str;
                int Index; // loop counter

                //List the languages
                strArray1 = new string[m_ir.RecognitionCultures.Count];
                // Entry i holds the display name of culture i, so positions in the returned array
                // match RecognitionCultures indexes.
                for (Index = 0; Index < m_ir.RecognitionCultures.Count; Index++)
                {
                    RecognitionCulture RecCulture = ((RecognitionCulture)(m_ir.RecognitionCultures[Index]));
                    Str = RecCulture.DisplayName;
                    strArray1[Index] = Str;
                }
            }
            return strArray1;
        }

        /// <summary>
        /// Get name of specified language
        /// </summary>
        public static string GetLanguageName(int iLCID)
        {
            // This local shadows the static mapping name strName; here it only holds the result.
            // It stays empty when nothing matches.
            string strName = "";

            if (m_ir != null && m_ir.RecognitionCultures != null)
            {
                // First pass: exact LCID match against each culture's LCID.
                for (int i = 0; i < m_ir.RecognitionCultures.Count; i++)
                {
                    RecognitionCulture RecCulture = (RecognitionCulture)m_ir.RecognitionCultures[i];
                    if (iLCID == RecCulture.LCID)
                    {
                        strName = RecCulture.DisplayName;
                        break;
                    }
                }

                // handle other country processing, eg. en-AU, en-IN, etc...
                if (strName.Length == 0)
                {
                    // Second pass, reached only when no exact match exists. It compares primary
                    // language IDs against CompareInfo.LCID, so a regional LCID takes the first
                    // culture of the same base language.
                    for (int i = 0; i < m_ir.RecognitionCultures.Count; i++)
                    {
                        RecognitionCulture RecCulture = (RecognitionCulture)m_ir.RecognitionCultures[i];
                        if (ToolLocalizationCS.Locale.PRIMARYLANGID(iLCID) == ToolLocalizationCS.Locale.PRIMARYLANGID(RecCulture.CompareInfo.LCID))
                        {
                            strName = RecCulture.DisplayName;
                            break;
                        }
                    }
                }
            }
            return strName;
        }

        /// <summary>
        /// Get LANGID of specified language
        /// </summary>
        public static int GetLanguageLCID(string strLanguage)
        {
            // Returned when no display name matches, including the empty name GetLanguageName
            // gives for an unknown LCID.
            int LCID = 1033;

            // m_ir is dereferenced directly. Inside this class, the caller is RecognizeObject,
            // which GetTextData reaches only after confirming m_ir is non-null.
            for (int i = 0; i < m_ir.RecognitionCultures.Count; i++)
            {
                RecognitionCulture RecCulture = ((RecognitionCulture)(m_ir.RecognitionCultures[i]));
                // string.CompareTo compares under the current culture; a result of 0 means the
                // names are equal.
                if (strLanguage.CompareTo(RecCulture.DisplayName) == 0)
                {
                    LCID = RecCulture.LCID;
                    break;
                }
            }
            return LCID;
        }

        /// <summary>
        /// Text Send initialize processing
        /// </summary>
        public static IntPtr InitTextSend()
        {
            // The section size is the marshaled size of TextDataInfo, so every view written or
            // read below holds exactly one such structure.
            TextDataInfo TextData = new TextDataInfo();
            uint size = ((uint)Marshal.SizeOf(TextData));
            // Returns zero on failure. If a section with this name already exists, the handle
            // refers to that one. The section lives only while some handle stays open, so the
            // caller must keep the returned handle until ReleaseTextSend.
            IntPtr hFileMapping = CreateFileMapping(INVALID_HANDLE_VALUE, NULL, PAGE_READWRITE, 0, size, strName);
            return hFileMapping;
        }

        /// <summary>
        /// Text Send release processing
        /// </summary>
        public static int ReleaseTextSend(IntPtr hFileMapping)
        {
            // Closing the last handle destroys the named section; after that, ReceiveTextData and
            // ReplaceTextData fail to open it and return 0.
            if (hFileMapping != NULL)
                CloseHandle(hFileMapping);

            // Always reports 1, whether or not a handle was closed.
            return 1;
        }

        /// <summary>
        /// Send text data
        /// </summary>
        public static int SendTextData(IntPtr hFileMapping, string strText)
        {
            int Ret = 0;

            if (hFileMapping != NULL)
            {
                // A size of 0 maps the whole section. The handle stays open here because the
                // caller owns it.
                IntPtr pView = MapViewOfFile(hFileMapping, FILE_MAP_WRITE, 0, 0, 0);
                if (pView != IntPtr.Zero)
                {
                    TextDataInfo TextData = new TextDataInfo();
                    TextData.strText = strText;
                    // fDeleteOld is false, so whatever the view held before is overwritten without
                    // being freed first.
                    Marshal.StructureToPtr(TextData, pView, false);
                    UnmapViewOfFile(pView);
                    Ret = 1;
                }
            }
            // 1 after a successful write; 0 when the handle is zero or the view could not be
            // mapped.
            return Ret;
        }

        /// <summary>
        /// Receive text data
        /// </summary>
        public static int ReceiveTextData(ref String strText)
        {
            int Ret = 0;

            // Opened by name with read access only. This fails, and the method returns 0 with
            // strText unchanged, if the sender never created the section or has already released
            // it.
            IntPtr hMapping = OpenFileMapping(FILE_MAP_READ, 0, strName);

            if (hMapping != NULL)
            {
                IntPtr pView = MapViewOfFile(hMapping, FILE_MAP_READ, 0, 0, 0);
                if (pView != IntPtr.Zero)
                {
                    TextDataInfo TextData = new TextDataInfo();
                    // This overload fills the existing object in place, which requires
                    // TextDataInfo to be a class, not a struct.
                    Marshal.PtrToStructure(pView, TextData);
                    strText = TextData.strText;
                    UnmapViewOfFile(pView);
                    Ret = 1;
                }
                // Only this temporary handle is closed; the section survives as long as the
                // sender's handle from InitTextSend stays open.
                CloseHandle(hMapping);
            }
            return Ret;
        }

        /// <summary>
        /// Replace data received from Draw Tool
        /// </summary>
        public static int ReplaceTextData(ref String strText)
        {
            int Ret = 0;

            // Reopens the same named section with write access and overwrites what the sender
            // stored, so a later ReceiveTextData returns the replacement. strText is passed by ref
            // but not changed.
            IntPtr hMapping = OpenFileMapping(FILE_MAP_WRITE, 0, strName);
            if (hMapping != NULL)
            {
                IntPtr pView = MapViewOfFile(hMapping, FILE_MAP_WRITE, 0, 0, 0);
                if (pView != IntPtr.Zero)
                {
                    TextDataInfo TextData = new TextDataInfo();
                    TextData.strText = strText;
                    Marshal.StructureToPtr(TextData, pView, false);
                    UnmapViewOfFile(pView);
                    Ret = 1;
                }
                CloseHandle(hMapping);
            }
            return Ret;
        }

        /// <summary>
        ///    ResetOfficeAppLoadOption -- reset addin's LoadBehavior to 2, because that value was set to 0 when use InkAware feature, see: FR ID 0021
        /// </summary>
        public static void ResetOfficeAppLoadOption()
        {
            // Every add-in key path is checked under both machine-wide and per-user roots, so up
            // to six keys are examined.
            RegistryKey[] rootKeys = new RegistryKey[] { Registry.LocalMachine, Registry.CurrentUser };
            string[] addinKeysPaths = {
                "SOFTWARE\\Microsoft\\Office\\Excel\\Addins\\InkNoteTool.Connect", 
                "SOFTWARE\\Microsoft\\Office\\PowerPoint\\Addins\\InkNoteTool.Connect", 
                "SOFTWARE\\Microsoft\\Office\\Word\\Addins\\InkNoteTool.Connect"
            };

            try
            {
                bool loadByAdmin = true;

                foreach (string keypath in addinKeysPaths)
                {
                    foreach (RegistryKey root in rootKeys)
                    {
                        // Opened read-only. Convert.ToInt32(null) gives 0, so a missing key or
                        // missing LoadBehavior value never counts as 2.
                        RegistryKey target = root.OpenSubKey(keypath, false);
                        if (target != null && Convert.ToInt32(target.GetValue("LoadBehavior")) == 2)
                        {
                            Process current = Process.GetCurrentProcess();
                            // Looks for the loader next to the host process's main executable, not
                            // next to this assembly.
                            string loaderPath = Path.Combine(Path.GetDirectoryName(current.MainModule.FileName), "InkNote.Loader.exe");

                            // Started through the shell from the computed loaderPath.
                            ProcessStartInfo info = new ProcessStartInfo(loaderPath);
                            // Started through the shell and waited on. Any exception from starting
                            // or waiting is logged, and the registry value is still checked again
                            // below.
                            info.UseShellExecute = true;
                            try
                            {
                                Process proc = Process.Start(info);
                                proc.WaitForExit();
                            }
                            catch (Exception e)
                            {
                                EldeVelLogManager.Logger.LogError(e.Message);
                            }

                            // Re-reads the live value from the same open key. If the loader left
                            // it at 2, the failure is remembered so it can be logged once after
                            // all keys are checked.
                            if (Convert.ToInt32(target.GetValue("LoadBehavior")) == 2)
                            {
                                loadByAdmin = false;
                            }
                        }
                        if (target != null)
                        {
                            target.Close();
                        }
                    }
                }
                // log if InkNote can not be load by admin before draw mode enter.
                if (!loadByAdmin)
                {
                    // One informational entry, however many keys kept the value 2.
                    EldeVelLogManager.Logger.LogInfo(Locale.InkAwareMsgLogonASAdmin + " " + Locale.InkAwareMsgCaption);
                }
            }
            catch (Exception e)
            {
                // Failures in opening keys or locating the main module are logged and not
                // rethrown, so callers never see an exception from this method.
                EldeVelLogManager.Logger.LogError(e.Message);
            }
        }

        /// <summary>
        /// Draw Tool InkAware process
        /// </summary>
        public static void DrawToolInkAwareProc(ref System.Windows.Forms.Message pMessage, Document pDocument, ref INKAWAREINFO pInfo)
        {
            // Receiver side of the registered message: WParam carries the InkAwareInfoType, and
            // the chosen InkAwareReturnCode goes back through Result, which becomes SendMessage's
            // return value in WakeupDrawTool. For an unlisted type, Result is left as it was.
            switch ((InkAwareInfoType)(int)pMessage.WParam)
            {
                case InkAwareInfoType.GetImageData:
                    pMessage.Result = ((IntPtr)(int)InkAwareInterop.MakeInkImage(pDocument, ref pInfo));
                    break;
                case InkAwareInfoType.GetSlideShowData:
                    pMessage.Result = ((IntPtr)(int)InkAwareInterop.MakeSlideShowImage(pDocument, ref pInfo));
                    break;
                case InkAwareInfoType.ClearTransparentPageObject:
                    // Clearing the undo stack as well as the objects keeps an undo from bringing
                    // back ink the host has already consumed.
                    EldeVel.Model.Page transpaPage = GetTransparentPage(pDocument);
                    if (transpaPage != null)
                    {
                        transpaPage.Clear();
                        transpaPage.UndoRedoStack.Clear();
                    }
                    // Reports Clear even when no transparent page was found.
                    pMessage.Result = ((IntPtr)(int)InkAwareReturnCode.Clear);
                    break;
            }
        }

        /// <summary>
        /// Register message name 
        /// </summary>
        public static UInt32 RegisterInkAwareMessage()
        {
            // Returns 0 if registration fails; otherwise the same ID the drawing tool gets for the
            // same name.
            return RegisterWindowMessage(msg_InkAwareRegisterName);
        }

        /// <summary>
        /// Wake up InkNote Draw Tool
        /// </summary>
        public static InkAwareReturnCode WakeupDrawTool(uint RegisteredMsgID, InkAwareInfoType InfoType)
        {
            // Sends 0 as lParam.
            return WakeupDrawTool(RegisteredMsgID, InfoType, 0);
        }

        /// <summary>
        /// Wake up InkNote Draw Tool
        /// </summary>
        public static InkAwareReturnCode WakeupDrawTool(uint RegisteredMsgID, InkAwareInfoType InfoType, uint lparam)
        {
            int nRet;
            IntPtr hWnd = IntPtr.Zero;

            // Finds a top-level window by class name only, with no title. If none exists, the tool
            // is treated as not running and no message is sent.
            hWnd = User32.FindWindow(txt_InkAwareReceiverClassName, null);
            if (hWnd != IntPtr.Zero)
            {
                // if Ink Note is Activated, Call SendMessage() 
                nRet = InkAwareInterop.SendMessage(hWnd, RegisteredMsgID, (uint)InfoType, lparam);
            }
            else
            {
                // if Ink Note is Non-Activated
                nRet = (int)InkAwareReturnCode.NonActive;
            }
            // SendMessage waits for the receiving window procedure to return, so anything it does
            // synchronously (such as SaveDocument via DrawToolInkAwareProc) is finished before
            // this returns.
            return (InkAwareReturnCode)nRet;
        }

        /// <summary>
        /// Host side of text recognition. It loads the exchange file and flattens the transparent
        /// page's markers into one group. Recognition runs on a clone of that group. Returns 1 only
        /// when recognition yields non-empty text, and 0 otherwise, including on missing data or a
        /// reported exception.
        /// </summary>
        public static int GetTextData(ref INKAWAREINFO InkAware, ref string strText)
        {
            int rtVal = 0;

            // load PEB file
            EldeVel.Model.Document doc = LoadDocument();
            if (doc != null)
            {
                try
                {
                    // Null when the document has fewer than two pages and none captioned
                    // Transparent; the loop then throws, and the catch below reports it.
                    EldeVel.Model.Page transpaPage = GetTransparentPage(doc);
                    EldeVel.Model.Drawn.Group tmpGroup = new EldeVel.Model.Drawn.Group();
                    ObjectWithProperties lastEndObject = null;
                    foreach (ObjectWithProperties owp in transpaPage)
                    {
                        /* once pen down, there are two objects are appended to page's objects, one is pen, another one is highliter,
                         * otherwise NULL for highliter.
                         * Only adding highliter if one if NULL, which identify pen is empty, otherwise think it as white board pen operation.
                         * Recognizer can't deal with these highliter because OWP.IsOnlyPensInObject() will return false.
                         * This kind of object has to be filter before add them to temporary group for checking.
                         */
                        if ((!(owp is EldeVel.Model.Drawn.FancyPen)) && (!(owp is EldeVel.Model.Drawn.Highliter)))
                        {
                            // Only one level is flattened: a group's members are added as they
                            // are, and any other kind of object is ignored.
                            if (owp is EldeVel.Model.Drawn.Group)
                            {
                                tmpGroup.AddRange(owp as Group);
                            }
                            else if (owp is EldeVel.Model.Drawn.BaseMarker)
                            {
                                // Markers are cloned and made relative to tmpGroup, so the objects
                                // of the loaded document are not changed.
                                lastEndObject = owp.Clone();
                                lastEndObject.TransformRelativeToGroup(tmpGroup, true);
                                tmpGroup.Add(lastEndObject);
                            }
                        }
                    }
                    // The position of the last marker in page order becomes the insertion position
                    // reported to the host.
                    if (lastEndObject != null)
                        InkAware.position = lastEndObject.Position;

                    ObjectWithProperties owp1 = null;
                    ObjectWithProperties owp2 = tmpGroup;
                    List<ObjectWithProperties> list = new List<ObjectWithProperties>();
                    list.Add(owp2);
                    int idx = 0;

                    // The list holds exactly one element, so idx 0 is always tmpGroup. The clone
                    // keeps object IDs, which the matching loop below relies on.
                    owp1 = ((EldeVel.Model.Drawn.Group)list[idx]).CloneWithObjectsIDs();
                    List<ObjectWithProperties> list1 = new List<ObjectWithProperties>();
                    List<ObjectWithProperties> list2 = new List<ObjectWithProperties>();

                    EldeVel.Model.Utility.GetUngroupedObjects(((EldeVel.Model.Drawn.Group)owp1), list1, true, true);
                    EldeVel.Model.Utility.GetUngroupedObjects(((EldeVel.Model.Drawn.Group)list[idx]), list2, true, true);

                    owp1.AudioDeviceName = list[idx].AudioDeviceName;
                    owp1.Link = list[idx].Link;

                    // Pairs each flattened clone member with the original member of the same ID
                    // and copies its AudioDeviceName and Link, so the clone carries the original's
                    // values. The cost is quadratic in the number of leaves.
                    foreach (ObjectWithProperties owp3 in list1)
                    {
                        foreach (ObjectWithProperties owp4 in list2)
                        {
                            if (owp4.ID == owp3.ID)
                            {
                                owp3.AudioDeviceName = owp4.AudioDeviceName;
                                owp3.Link = owp4.Link;
                            }
                        }
                    }

                    if (owp1 != null)
                    {
                        // With no recognizer, the user sees a message and rtVal stays 0.
                        if (m_ir == null)
                        {
                            // Display Messages when Font Recognizer is not installed
                            EldeVel.Utility.MessageBox.Show(Locale.InkAwareMsgFontRecognizerNotInstall, Locale.InkAwareMsgCaption, MessageBoxButtons.OK, MessageBoxIcon.None);
                        }
                        else
                        {
                            // RecognizeObject may leave strText unchanged, so a non-empty value
                            // passed in by the caller would also give 1.
                            RecognizeObject(m_ir, ref InkAware, ref owp1, ref strText);
                            if (strText.Length > 0)
                                rtVal = 1;
                        }
                    }
                }
                catch (Exception er)
                {
                    EldeVel.Utility.MessageBox.ShowException(er.Message);
                }
            }
            else
            {
                EldeVel.Utility.MessageBox.ShowOKWarning(Locale.InkAwareMsgNoData, Locale.InkAwareMsgCaption);
            }
            return rtVal;
        }

        /// <summary>
        /// Host side of shape stamping. PreMakeImage must succeed before anything is drawn. Each
        /// marker, line and filled object on the transparent page is then passed to officeApp, and
        /// AfterMakeImage finishes the batch. Returns AfterMakeImage's result, 0 when nothing was
        /// stamped, or 0 after an early exit or a reported exception.
        /// </summary>
        public static int GetShapeData(ref INKAWAREINFO InkAware, ref PointF[] pts, IOfficeObj officeApp)
        {

            int rtVal = 0;
            // load PEB file
            EldeVel.Model.Document doc = LoadDocument();
            if (doc != null)
            {
                try
                {
                    // append shape drawing operations before make images
                    if (officeApp.PreMakeImage(InkAware) == 0)
                    {
                        // An early return here skips AfterMakeImage entirely.
                        return rtVal;
                    }

                    EldeVel.Model.Page transpaPage = GetTransparentPage(doc);
                    ObjectWithProperties owp;
                    //add group objects to tmpgroup
                    Group tmpgroup = new Group();
                    for (int i = 0; i < transpaPage.Count; i++)
                    {
                        owp = transpaPage[i];
                        if (owp is Group)
                        {
                            Group g = owp as Group;
                            // Each child's position is made absolute by adding the group's
                            // position, e.g. child (5,5) in a group at (100,40) becomes (105,45).
                            // This changes objects of the loaded document, which is discarded
                            // afterwards.
                            for (int j = 0; j < g.Count; j++)
                            {
                                g[j].Position = new PointF(g[j].Position.X + g.Position.X, g[j].Position.Y + g.Position.Y);
                                tmpgroup.Add(g[j]);
                            }
                        }
                        else
                        {
                            tmpgroup.Add(owp);
                        }
                    }

                    // Despite its name, this turns true once any marker, line or filled object has
                    // been sent to the host.
                    bool hasNoStampedObjects = false;
                    for (int i = 0; i < tmpgroup.Count; i++)
                    {
                        owp = tmpgroup[i];
                        // The order of type checks matters: an object matching several types takes
                        // the first branch that applies. Pens are never stamped.
                        if (owp is FancyPen)
                        {
                            continue;
                        }
                        else if (owp is BaseMarker)
                        {
                            hasNoStampedObjects = true;
                            BaseMarker tmpMarker = (BaseMarker)owp;
                            pts = tmpMarker.Points.ToArray();
                            InkAware.position = tmpMarker.Position;
                            GetProperties(ref InkAware, tmpMarker);
                            // The same InkAware is reused for every object. Fields GetProperties
                            // does not set keep their values from the previous object.
                            rtVal = officeApp.MakeImage(InkAware, pts);
                        }
                        else if (owp is Line)
                        {
                            hasNoStampedObjects = true;
                            Line tmpLine = (Line)owp;
                            // A line is sent as three points with the end point repeated, e.g.
                            // (0,0),(10,5) becomes {(0,0),(10,5),(10,5)}.
                            pts = new PointF[3];
                            InkAware.position = tmpLine.Position;
                            pts[0] = tmpLine.Point1;
                            pts[1] = tmpLine.Point2;
                            pts[2] = pts[1];

                            GetProperties(ref InkAware, tmpLine);
                            rtVal = officeApp.MakeImage(InkAware, pts);
                        }
                        else if (owp is FilledObject)
                        {
                            hasNoStampedObjects = true;
                            // GetShapeProperties writes exactly two corner points, so the array
                            // must have length 2.
                            pts = new PointF[2];
                            CustomShape tmpCustomShape = null;
                            MsoAutoShapeType ShapeType = MsoAutoShapeType.msoShapeMixed;
                            GetShapeProperties(officeApp, ref InkAware, ref ShapeType, ref tmpCustomShape, ref pts, owp);
                            // ShapeType stays msoShapeMixed for a custom shape such as
                            // RoundBrackets, and tmpCustomShape stays null for the built-in
                            // shapes.
                            rtVal = officeApp.MakeAutoShape(ShapeType, tmpCustomShape, InkAware, pts);
                        }
                    }

                    // call this method to adjust position and scale option if no needed
                    rtVal = officeApp.AfterMakeImage(InkAware);

                    if (!hasNoStampedObjects)
                    {
                        rtVal = 0;
                    }
                }
                catch (Exception er)
                {
                    EldeVel.Utility.MessageBox.ShowException(er.Message);
                }
            }
            else
            {
                EldeVel.Utility.MessageBox.ShowOKWarning(Locale.InkAwareMsgNoData, Locale.InkAwareMsgCaption);
            }

            return rtVal;
        }

        #endregion

        #region Static Private Method

        /// <summary>
        /// Font Recognizer initialize
        /// </summary>
        /// <returns>Enabled recognizer object, or null</returns>
        public static EldeVel.Model.Recognition.Recognizer initFontRecognizer()
        {
            // Prefers the late-bound recognizer and falls back to VademRecognizer if the first is
            // not enabled. A recognizer is returned only when Enabled is true; otherwise the
            // result is null.
            EldeVel.Model.Recognition.Recognizer vaderRecognizer = null;
            try
            {
                vaderRecognizer = new LateBindInkRecognizer();
                if (vaderRecognizer == null || !vaderRecognizer.Enabled)
                {
                    vaderRecognizer = new VademRecognizer();
                }

                if (vaderRecognizer != null && vaderRecognizer.Enabled)
                    return vaderRecognizer;
            }
            catch (Exception exe)
            {
                // An exception while building either recognizer is handed to the shared handler,
                // and null is returned, so m_ir stays null for the process.
                ExceptionHandler.Instance.HandleException("TODO: change message here", exe);
                return null;
            }
            return null;
        }

        /// <summary>
        /// Recognize objects
        /// </summary>
        private static void RecognizeObject(EldeVel.Model.Recognition.Recognizer m_ir, ref INKAWAREINFO InkAware, ref ObjectWithProperties owp, ref string strText)
        {
            // A round trip from the configured LCID to a display name and back to an LCID. A
            // regional LCID the recognizer lacks becomes the LCID of the same-language culture, or
            // 1033 if no culture matches.
            int iLCID = Consts.GetInstance().GetIntValue("Language");
            iLCID = GetLanguageLCID(InkAwareInterop.GetLanguageName(iLCID));

            // The number of candidate strings requested from the recognizer.
            int nSelectCount = Consts.GetInstance().GetIntValue("nTextSelect");

            // Objects containing anything besides pens are not recognized, and strText stays as it
            // was.
            if (owp.IsOnlyPensInObject())
            {
                string[] result = m_ir.RecognizeOWP(owp, iLCID, nSelectCount);
                if (result == null || result.Length < 1)
                {
                    return;
                }
                // The top candidate is taken without asking when only one was requested or it is
                // longer than 20 characters. Otherwise the user picks one, and cancelling gives an
                // empty string.
                if (nSelectCount == 1 || result[0].Length > 20)
                {
                    strText = result[0];
                }
                else
                {
                    RecognazerForm dlg = new RecognazerForm(result);
                    if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        strText = dlg.SelectedString;
                    }
                    else
                    {
                        strText = "";
                    }
                }
                if (strText != "")
                {
                    //get color of first object
                    ObjectWithProperties tmpEndObj = owp;
                    //if level of tmpEndObject greater than 2, should find the real object
                    if (tmpEndObj is EldeVel.Model.Drawn.Group)
                    {
                        // Follows the chain of first children down to a non-group leaf, e.g.
                        // Group[Group[pen, ...], ...] reaches that pen, whose Color1 becomes the
                        // text color.
                        tmpEndObj = (tmpEndObj as EldeVel.Model.Drawn.Group)[0];
                        while (tmpEndObj is EldeVel.Model.Drawn.Group)
                        {
                            tmpEndObj = (tmpEndObj as EldeVel.Model.Drawn.Group)[0];
                        }
                    }
                    AbstractPropertyValue pval;
                    if (tmpEndObj.Properties.TryGetValue(PropertyTypes.Color1, out pval))
                    {
                        Color c = (Color)pval.Value;
                        InkAware.iColor = c.ToArgb();
                    }
                    if (tmpEndObj.Properties.TryGetValue(PropertyTypes.TextHeight, out pval))
                    {
                        float th = (float)pval.Value;
                    }
                }
            }
        }

        /// <summary>
        /// InkAware Processing : make slide show image from PEB file
        /// </summary>
        public static InkAwareReturnCode MakeSlideShowImage(EldeVel.Model.Document doc, ref INKAWAREINFO m_Info)
        {
            // Saves the whole document without checking whether the transparent page has content.
            return SaveDocument(doc);
        }

        /// <summary>
        /// Make Ink Image
        /// </summary>
        public static InkAwareReturnCode MakeInkImage(EldeVel.Model.Document doc, ref INKAWAREINFO m_Info)
        {
            EldeVel.Model.Page transpaPage = GetTransparentPage(doc);
            // An empty transparent page returns NoData without writing the file. The page may be
            // null when the document has fewer than two pages and none captioned Transparent.
            if (transpaPage.Count == 0)
            {
                return InkAwareReturnCode.NoData;
            }
            InkAwareReturnCode rtVal = SaveDocument(doc);
            return rtVal;
        }
        #endregion

        #region InkAware File Method
        /// <summary>
        /// Save Document
        /// </summary>
        public static InkAwareReturnCode SaveDocument(EldeVel.Model.Document m_Doc)
        {
            // A clone is saved so the live document keeps its pages and its file name.
            EldeVel.Model.Document newdoc = m_Doc.Clone();

            newdoc.Filename = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Lorvolin\\InkNote\\" + InkAwareFilename;
            // Removes page 0 ten times, taking off up to the first ten pages. The white page
            // inserted next becomes index 0, so GetTransparentPage on the reloaded copy finds
            // Transparent by caption or, failing that, takes the page just after this one.
            for (int i = 0; i < 10; i++)
            {
                newdoc.RemovePage(0);
            }
            EldeVel.Model.Page tmpPage = new EldeVel.Model.Page();
            tmpPage.Caption = "White_0";
            tmpPage.Properties[EldeVel.Utility.PropertyTypes.BackgroundColor].Value = Color.White;
            newdoc.InsertPage(tmpPage, 0);

            DocumentSave.IDocumentSave iSaver = Factory.GetDocumentSaver(DocumentType.Document_4_0);
            DocumentSave.DocumentSaveArgs iSaverArg = new DocumentSave.DocumentSaveArgs(newdoc, newdoc.Filename);
            // Returns Error when the saver refuses the arguments or Save throws; the exception
            // itself is not passed on.
            if (iSaver.CanSave(iSaverArg))
            {
                try
                {
                    iSaver.Save(iSaverArg);
                    return InkAwareReturnCode.Done;
                }
                catch (Exception)
                {
                }
            }
            return InkAwareReturnCode.Error;
        }

        /// <summary>
        /// Load Document
        /// </summary>
        public static EldeVel.Model.Document LoadDocument()
        {
            EldeVel.Model.Document Doc = null;
            // Must build the same path SaveDocument writes to.
            string fileName = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Lorvolin\\InkNote\\" + InkAwareFilename;
            if (File.Exists(fileName))
            {
                DocumentLoad.DocumentLoadArgs pebFilesPathArg = new DocumentLoad.DocumentLoadArgs(fileName);
                DocumentLoad.IDocumentLoad pebFilesIo = Factory.GetDocumentLoader(DocumentType.Document_4_0);
                // Doc stays null when the file is missing, the loader refuses it, or loading
                // throws.
                if (pebFilesIo.CanLoad(pebFilesPathArg))
                {
                    try
                    {
                        Doc = pebFilesIo.Load(pebFilesPathArg);
                    }
                    catch (Exception)
                    {
                        Doc = null;
                    }
                }
            }

            if (Doc != null)
            {
                // to keep temp file or not
                if (Consts.GetInstance().GetIntValue("KeepInkNoteTempFile") != 1)
                {
                    File.Delete(fileName);
                }
            }

            return Doc;
        }

        /// <summary>
        /// Returns the first page captioned exactly Transparent (culture comparison). Otherwise it
        /// returns the second page if there are at least two, or null for fewer pages or a null
        /// document.
        /// </summary>
        public static EldeVel.Model.Page GetTransparentPage(EldeVel.Model.Document pDoc)
        {
            EldeVel.Model.Page transpaPage = null;
            if (pDoc != null)
            {
                for (int i = 0; i < pDoc.Pages.Count; i++)
                {
                    if (pDoc.Pages[i].Caption.CompareTo("Transparent") == 0)
                    {
                        transpaPage = pDoc.Pages[i];
                        break;
                    }
                }
                if (transpaPage == null && pDoc.Pages.Count >= 2)
                {
                    transpaPage = pDoc.Pages[1];
                }
            }
            return transpaPage;
        }
        #endregion

        #region Property Convert Method
        /// <summary>
        /// Solid and any unlisted value map to a solid Office line.
        /// </summary>
        public static Office.MsoLineDashStyle ConvertLineDashType(LineStylePropertyValues thetype)
        {
            Office.MsoLineDashStyle type;
            switch (thetype)
            {
                case LineStylePropertyValues.Dash1:
                    type = MsoLineDashStyle.msoLineSquareDot;
                    break;
                case LineStylePropertyValues.Dash2:
                    type = MsoLineDashStyle.msoLineDash;
                    break;
                case LineStylePropertyValues.Dash3:
                    type = MsoLineDashStyle.msoLineDashDot;
                    break;
                case LineStylePropertyValues.Dash4:
                    type = MsoLineDashStyle.msoLineDashDotDot;
                    break;
                case LineStylePropertyValues.Solid:
                default: type = MsoLineDashStyle.msoLineSolid;
                    break;
            }
            return type;
        }

        /// <summary>
        /// Diamond and Box both map to the diamond head; None and any unlisted value give no
        /// arrowhead.
        /// </summary>
        public static Office.MsoArrowheadStyle ConvertArrowHeadType(LineEndPropertyValues thetype)
        {
            Office.MsoArrowheadStyle type;
            switch (thetype)
            {
                case LineEndPropertyValues.Arrow:
                    type = MsoArrowheadStyle.msoArrowheadTriangle;
                    break;
                case LineEndPropertyValues.Bar:
                    type = MsoArrowheadStyle.msoArrowheadStealth;
                    break;
                case LineEndPropertyValues.Circle:
                    type = MsoArrowheadStyle.msoArrowheadOval;
                    break;
                case LineEndPropertyValues.Diamond:
                    type = MsoArrowheadStyle.msoArrowheadDiamond;
                    break;
                case LineEndPropertyValues.Box:
                    type = MsoArrowheadStyle.msoArrowheadDiamond;
                    break;
                case LineEndPropertyValues.None:
                default: type = MsoArrowheadStyle.msoArrowheadNone;
                    break;
            }
            return type;
        }

        /// <summary>
        /// Copies drawing properties into InkAware, with defaults for missing ones. The boxed
        /// values are unboxed directly, so LineWidth must be stored as uint, Transparency as float
        /// and the colors as Color, or an InvalidCastException is thrown.
        /// </summary>
        public static void GetProperties(ref INKAWAREINFO InkAware, ObjectWithProperties theObject)
        {
            AbstractPropertyValue pVal;

            //Get Thickness
            if (theObject.Properties.TryGetValue(PropertyTypes.LineWidth, out pVal))
            {
                uint tWeight = (uint)pVal.Value;
                InkAware.iWeight = tWeight;
            }
            else
            {
                // Used when the object has no LineWidth.
                InkAware.iWeight = 3;
            }

            //Get Color
            if (theObject.Properties.TryGetValue(PropertyTypes.Color1, out pVal))
            {
                Color tColor = (Color)pVal.Value;
                InkAware.iColor = tColor.ToArgb();
            }
            else
            {
                // ARGB 0, i.e. fully transparent black, when the object has no Color1.
                InkAware.iColor = 0;
            }

            //Get left arrowhead type 
            if (theObject.Properties.TryGetValue(PropertyTypes.LeftArrow, out pVal))
            {
                InkAware.iLineStart = ConvertArrowHeadType((LineEndPropertyValues)pVal.Value);
                // Width and length are set only when an arrowhead exists. The else branch leaves
                // them as the previous object set them.
                InkAware.iLineStartWidth = MsoArrowheadWidth.msoArrowheadWidthMedium;
                InkAware.iLineStartLength = MsoArrowheadLength.msoArrowheadLengthMedium;
            }
            else
            {
                InkAware.iLineStart = MsoArrowheadStyle.msoArrowheadNone;
            }

            //Get right arrowhead type
            if (theObject.Properties.TryGetValue(PropertyTypes.RightArrow, out pVal))
            {
                InkAware.iLineEnd = ConvertArrowHeadType((LineEndPropertyValues)pVal.Value);
                InkAware.iLineEndWidth = MsoArrowheadWidth.msoArrowheadWidthMedium;
                InkAware.iLineEndLength = MsoArrowheadLength.msoArrowheadLengthMedium;
            }
            else
            {
                InkAware.iLineEnd = MsoArrowheadStyle.msoArrowheadNone;
            }

            //Get LineStyle
            if (theObject.Properties.TryGetValue(PropertyTypes.LineStyle, out pVal))
            {
                InkAware.iLineStyle = ConvertLineDashType((LineStylePropertyValues)pVal.Value);
            }
            else
            {
                InkAware.iLineStyle = MsoLineDashStyle.msoLineSolid;
            }

            // Get transparent
            if (theObject.Properties.TryGetValue(PropertyTypes.Transparency, out pVal))
            {
                // The float is truncated toward zero, e.g. 37.9 becomes 37 and 0.5 becomes 0.
                InkAware.iTransparent = (uint)(float)pVal.Value;
            }
            else
            {
                InkAware.iTransparent = 0;
            }

            //Get fill color
            if (theObject is FilledObject)
            {
                if (theObject.Properties.TryGetValue(PropertyTypes.BackgroundColor, out pVal))
                {
                    Color fColor = (Color)pVal.Value;
                    InkAware.iFillColor = fColor.ToArgb();
                    InkAware.bFill = true;
                }
                else
                {
                    InkAware.bFill = false;
                }
            }
        }


        /// <summary>
        /// Map the shape to an Office.Core.MsoAutoShapeType and compute its frame points
        /// </summary>
        public static void GetShapeProperties(IOfficeObj officeApp, ref INKAWAREINFO InkAware, ref MsoAutoShapeType ShapeType, ref CustomShape tShapeDef, ref PointF[] pts, ObjectWithProperties owp)
        {
            // Fills the common properties first; the per-shape rules below then override bFill and
            // iRotate.
            GetProperties(ref InkAware, owp);
            ShapeType = MsoAutoShapeType.msoShapeMixed;
            InkAware.iRotate = 0;
            // Convert.ToInt16 throws OverflowException for an Angle outside -32768..32767.
            InkAware.iRotate = Convert.ToInt16(owp.Angle);
            if (owp is Braces)
            {
                // Braces and brackets are outlines only, so fill is turned off even when a
                // background color exists.
                ShapeType = MsoAutoShapeType.msoShapeDoubleBrace;
                InkAware.bFill = false;
            }
            else if (owp is BracketsWithRoundedCorners)
            {
                ShapeType = MsoAutoShapeType.msoShapeDoubleBracket;
                InkAware.bFill = false;
            }
            else if (owp is Circle)
            {
                ShapeType = MsoAutoShapeType.msoShapeOval;
            }
            else if (owp is Cube)
            {
                ShapeType = MsoAutoShapeType.msoShapeCube;
            }
            else if (owp is CuttedSquare)
            {
                ShapeType = MsoAutoShapeType.msoShapeOctagon;
            }
            else if (owp is Cylinder)
            {
                ShapeType = MsoAutoShapeType.msoShapeCan;
            }
            else if (owp is DoubleArrow)
            {
                ShapeType = MsoAutoShapeType.msoShapeUpDownArrow;
            }
            else if (owp is Hexagon)
            {
                ShapeType = MsoAutoShapeType.msoShapeHexagon;
            }
            else if (owp is IsoscelesTriangle)
            {
                ShapeType = MsoAutoShapeType.msoShapeIsoscelesTriangle;
                // This triangle is stamped turned by an extra 180 degrees.
                InkAware.iRotate += 180;
            }
            else if (owp is Parallelogram)
            {
                ShapeType = MsoAutoShapeType.msoShapeParallelogram;
            }
            else if (owp is RectNote)
            {
                ShapeType = MsoAutoShapeType.msoShapeRoundedRectangularCallout;
            }
            else if (owp is Rhomb)
            {
                ShapeType = MsoAutoShapeType.msoShapeDiamond;
            }
            else if (owp is RightTriangle)
            {
                ShapeType = MsoAutoShapeType.msoShapeRightTriangle;
            }
            else if (owp is RoundBrackets)
            {
                // No built-in autoshape is used here; ShapeType stays msoShapeMixed and the custom
                // definition is used instead.
                tShapeDef = new CustomShape(CustomShapeType.DoubleBracket);
                InkAware.bFill = false;
            }
            else if (owp is RoundedSquare)
            {
                ShapeType = MsoAutoShapeType.msoShapeRoundedRectangle;
            }
            else if (owp is RoundNote)
            {
                ShapeType = MsoAutoShapeType.msoShapeOvalCallout;
            }
            else if (owp is SingleArrow)
            {
                ShapeType = MsoAutoShapeType.msoShapeUpArrow;
            }
            else if (owp is Square)
            {
                ShapeType = MsoAutoShapeType.msoShapeRectangle;
            }
            else if (owp is Star)
            {
                ShapeType = MsoAutoShapeType.msoShape5pointStar;
            }
            else if (owp is Sun)
            {
                ShapeType = MsoAutoShapeType.msoShape16pointStar;
            }
            else if (owp is Trapezium)
            {
                ShapeType = MsoAutoShapeType.msoShapeTrapezoid;
                string officeName = "";
                // Stays 10 if GetAppInformation does not set it, which leads to the below-12
                // branch.
                int officeVersion = 10;
                officeApp.GetAppInformation(ref officeName, ref officeVersion);

                // The extra 180-degree turn for trapezoids depends on the host: always below
                // version 12; at 12 only when the name is exactly "word"; from 14 only for "word"
                // in compatibility mode. Version 13, and non-word hosts from 12 up, get none.
                if (officeVersion < 12)
                {
                    InkAware.iRotate += 180;
                }
                else if (officeVersion == 12) //office 2007
                {
                    if (officeName == "word")
                    {
                        InkAware.iRotate += 180;
                    }
                }
                else if (officeVersion >= 14 && officeName == "word")
                {
                    //get compat mode value
                    bool isCompatMode = (bool)officeApp.GetType().GetProperty("IsCompatMode").GetValue(officeApp, new object[] { });
                    if (isCompatMode)
                    {
                        InkAware.iRotate += 180;
                    }
                }
            }
            // Brings negative angles into range by adding 360 repeatedly, e.g. -450 becomes -90
            // and then 270. Values of 360 or more are not reduced: 270 plus a 180 turn stays 450.
            while (InkAware.iRotate < 0)
            {
                InkAware.iRotate += 360;
            }
            // Throws InvalidCastException for a non-FilledObject; GetShapeData calls this only for
            // filled objects.
            FilledObject owpFilled = (FilledObject)owp;
            InkAware.position = owpFilled.Position;
            // The two points are the corners of a box centered on the position: half the frame
            // size times the absolute scale. For example, frame (10,20)-(50,80) with scale
            // (2,-0.5) gives (-40,-15) and (40,15). Taking the absolute value drops mirroring from
            // the size.
            pts[0].X = -(owpFilled.Frame.Point2.X - owpFilled.Frame.Point1.X) * Math.Abs(owpFilled.Scale.X) / 2;
            pts[0].Y = -(owpFilled.Frame.Point2.Y - owpFilled.Frame.Point1.Y) * Math.Abs(owpFilled.Scale.Y) / 2;
            pts[1].X = (owpFilled.Frame.Point2.X - owpFilled.Frame.Point1.X) * Math.Abs(owpFilled.Scale.X) / 2;
            pts[1].Y = (owpFilled.Frame.Point2.Y - owpFilled.Frame.Point1.Y) * Math.Abs(owpFilled.Scale.Y) / 2;
        }
        #endregion
    }
}
