/*
 * Gathers touch and pen input from three sources and runs it through one per-contact pipeline.
 * Board driver packets arrive as WM_TOUCHEVENT. Their payload is copied out of the sending process
 * and turned into a TOUCHINPUT with an unmanaged extra-info block that carries the pen ID and
 * button state. WM_TOUCH and WM_POINTER messages are read through the system touch and pointer
 * APIs. Every source ends in HandleTouchInput: a down event picks a ProcessTouch handler (tool
 * palette menu, drawing action or gesture analyser) and stores it in the contact's TouchState, and
 * later moves and the up reuse that handler. Registration with the driver runs on a
 * BackgroundWorker that retries until a WM_REGISTERED message cancels it; derived classes supply
 * registration, the drawable-area test, finger palette permission and gesture processing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;

using EldeVel.Configuration;
using EldeVel.Controller;
using EldeVel.InteractionControls;
using EldeVel.Model;
using EldeVel.Model.Interface;
using EldeVel.Model.Interface.Parameters;
using EldeVel.Model.SingletonRepository;
using EldeVel.Utility;
using EldeVel.Utility.Logger;
using GesturesAnalyser;
using GesturesAnalyser.GestureInfoClasses;
using Win32Interop;
using static Win32Interop.Win32Constants;
using static Win32Interop.Win32Types;
using Point = System.Drawing.Point;

namespace EldeVel.Controller.Multitouch
{
    public abstract class MessagesProcessor
    {
        /// <summary>
        /// Limit for the per-contact move counter in contactsBusy. The counter starts at 1 and
        /// rises to 2 after one processed move, so the next move is dropped and WM_UNBUSY is
        /// posted. The WM_UNBUSY handler then resets the counter to 1, so at most one move is
        /// processed per round trip through the message queue.
        /// </summary>
        private const ushort DROPING_FREQ = 2;
        /// <summary>
        /// Keyed by contact ID: dwID for system touches and ContactID for HID packets. An entry is
        /// created on the first down (or earlier, during HID conversion) and removed in
        /// HandleTouchInputUp. Between those events it holds the handler chosen at down time.
        /// </summary>
        protected Dictionary<int, TouchState> m_touchStates = new Dictionary<int, TouchState>();
        /// <summary>
        /// Pen ID recorded for a HID contact when it is first pressed inside the calibrated area.
        /// CorrectHIDTouch reads it with the indexer, so the entry must exist whenever that method
        /// runs; HandleHIDMessage removes it after the release has been delivered.
        /// </summary>
        private Dictionary<int, uint> m_CurrentContactAndPenIDs;
        /// <summary>
        /// Pen type captured at the same first press and kept in step with
        /// m_CurrentContactAndPenIDs. Both maps gain and lose keys together, so the Add calls never
        /// meet a duplicate key.
        /// </summary>
        private Dictionary<int, PenType> m_contactIdToPenType;
        protected uint m_PbWakeUpMsg;
        protected bool m_IsToucheable;
        /// <summary>
        /// Its Gestures event is wired to HandleGestures, so recognised gestures come back into
        /// this class and become person actions.
        /// </summary>
        protected GesturesAnalyserFacade m_gesturesAnalyser;

        /// <summary>
        /// Screen size in pixels, used by ConvertBoardCoords to scale board units.
        /// DisplaySettingsChanged refreshes both values when the resolution changes.
        /// </summary>
        protected int m_ScreenWidth = User32.GetSystemMetrics(User32.SystemMetric.CxScreen);
        protected int m_ScreenHeight = User32.GetSystemMetrics(User32.SystemMetric.CyScreen);
        protected IntPtr m_hWnd;
        /// <summary>
        /// Static, so every instance shares it. It is set by WM_CAPTURESCREEN with wParam 1. While
        /// this window keeps answering IsCaptureScreen's probe, all touch input is swallowed.
        /// </summary>
        protected static IntPtr m_hCaptureScreen = IntPtr.Zero;

        #region for touch recoinition

        /// <summary>
        /// Move throttling counter per contact ID. Entries are added on the first move and reset
        /// only by WM_UNBUSY; nothing removes them, so a reused contact ID keeps its old counter.
        /// </summary>
        private Dictionary<int, int> contactsBusy;

        #endregion

        /// <summary>
        /// Upper bound on RegisterAsListener calls in one run of AsyncRegisterAsListener.
        /// </summary>
        protected static int ATTEMPTS_COUNT = 60;

        /// <summary>
        /// Registered like the other message IDs, and used in both directions: incoming set/clear
        /// notifications and the outgoing probe in IsCaptureScreen.
        /// </summary>
        protected uint WM_CAPTURESCREEN;

        /// <summary>
        /// Contact ID that owns the single action, with 0xFF as the value for none.
        /// StopSingleAction writes the same value, so IsSingleAction(0xFF) is true while no single
        /// action is active.
        /// </summary>
        protected byte m_SingleActionID;

        #region Properties

        /// <summary>
        /// These IDs are assigned in InitMassagesProcessor and exposed publicly so code outside the
        /// class can compare or post them. RegisterWindowMessage returns the same ID for the same
        /// string in every process, which is how this process and the driver agree on message
        /// numbers.
        /// </summary>
        public uint WM_UNBUSY
        {
            get;
            protected set;
        }

        public uint WM_TOUCHEVENT
        {
            get;
            protected set;
        }

        public uint WM_MSGDONE
        {
            get;
            protected set;
        }

        public uint WM_REGLISTENER
        {
            get;
            protected set;
        }

        public uint WM_UNREGLISTENER
        {
            get;
            protected set;
        }

        public uint WM_REGISTERED
        {
            get;
            protected set;
        }

        public uint WM_QUERYREREGISTER
        {
            get;
            protected set;
        }
        #endregion

        #region For Process In Worker Thread
        /// <summary>
        /// Runs AsyncRegisterAsListener. WM_QUERYREREGISTER replaces it with a new worker, and
        /// WM_REGISTERED cancels whichever worker is current.
        /// </summary>
        protected BackgroundWorker messagesManagerLoader;
        #endregion

        #region For Logging
        /// <summary>
        /// These fields keep the last stream that was opened. Each write reopens the file in append
        /// mode and closes it again, so nothing stays open between calls.
        /// </summary>
        protected FileStream dataFileWriter;
        protected StreamWriter dataFileTimeWriter;
        /// <summary>
        /// file name for logging input data
        /// </summary>
        protected string dataFileName = string.Empty;
        /// <summary>
        /// True until getDataFileName first runs. After that the decision, a file name or empty, is
        /// fixed for the object's lifetime, so creating enable_log.txt later has no effect.
        /// </summary>
        protected bool needGenerateDataFileLogName = true;
        /// <summary>
        /// Measures the interval between successive WriteInputDataTimeSpan calls.
        /// </summary>
        readonly Stopwatch watch = new Stopwatch();
        #endregion

        /// <summary>
        /// Launches the companion executable from the application directory and only logs if it is
        /// missing. It stores the window handle, which is the target of WM_UNBUSY posts and turns
        /// on move throttling. Then it initialises message IDs and state, and finally starts
        /// background registration with the driver.
        /// </summary>
        protected MessagesProcessor(IntPtr hWnd)
        {
            try
            {
                string path = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "EldeVelMM.exe");
                Process.Start(path);
            }
            catch (Exception e) when (e is FileNotFoundException || (e as Win32Exception)?.NativeErrorCode == 2)
            {
                EldeVelLogManager.Logger.LogError("Can't start EldeVelMM.exe: file not found");
            }
            m_hWnd = hWnd;

            InitMassagesProcessor();
            
            messagesManagerLoader = new BackgroundWorker();
            messagesManagerLoader.WorkerSupportsCancellation = true;
            messagesManagerLoader.DoWork += AsyncRegisterAsListener;
            messagesManagerLoader.RunWorkerAsync();
        }

        /// <summary>
        /// Initialises the same state without launching the companion process, without a window
        /// handle and without a registration worker. With m_hWnd zero the move counter never
        /// increments, so moves are never dropped.
        /// </summary>
        protected MessagesProcessor()
        {
            InitMassagesProcessor();
        }


        /// <summary>
        /// Must run before any message is handled, because HandleMessage compares against these
        /// IDs. Each call subscribes DisplaySettingsChanged and the Gestures event again and
        /// replaces the dictionaries, so it should run once per instance.
        /// </summary>
        protected void InitMassagesProcessor()
        {
            m_PbWakeUpMsg = User32.RegisterWindowMessage("PBWAKEUP");
            //user-defined message for tuoch logging
            WM_TOUCHEVENT = User32.RegisterWindowMessage("WM_TOUCHEVENT");
            WM_MSGDONE = User32.RegisterWindowMessage("WM_MSGDONE");
            WM_REGLISTENER = User32.RegisterWindowMessage("WM_REGLISTENER");
            WM_UNREGLISTENER = User32.RegisterWindowMessage("WM_UNREGLISTENER");
            WM_UNBUSY = User32.RegisterWindowMessage("WM_UNBUSY");
            WM_REGISTERED = User32.RegisterWindowMessage("WM_REGISTERED");
            WM_QUERYREREGISTER = User32.RegisterWindowMessage("WM_QUERYREREGISTER");
            WM_CAPTURESCREEN = User32.RegisterWindowMessage("WM_CAPTURESCREEN");

            // Decides whether WM_TOUCH and WM_POINTER messages are processed at all, and is also
            // passed to the gesture analyser.
            m_IsToucheable = OSVersion.IsToucheable;
            m_SingleActionID = 0xFF;
            SystemEvents.DisplaySettingsChanged += DisplaySettingsChanged;
            m_CurrentContactAndPenIDs = new Dictionary<int, uint>(3);
            m_contactIdToPenType = new Dictionary<int, PenType>(3);

            m_gesturesAnalyser = new GesturesAnalyserFacade(m_IsToucheable);
            m_gesturesAnalyser.Gestures += HandleGestures;

            contactsBusy = new Dictionary<int, int>();
        }

        /// <summary>
        /// Allow processing of finger touch for tool palette.
        /// </summary>
        /// <returns> false if is not allowed; true if is allowed.</returns>
        protected abstract bool AllowFingerToolPalette();

        /// <summary>
        /// Only one contact can own the single action; a later call replaces the earlier owner.
        /// </summary>
        public void StartSingleAction(byte contactID)
        {
            m_SingleActionID = contactID;
        }

        public void StopSingleAction()
        {
            m_SingleActionID = 0xFF;
        }

        protected bool IsSingleAction(byte contactID)
        {
            return contactID == m_SingleActionID;
        }

        /// <summary>
        /// Used as the ProcessTouch handler for finger contacts in the AddCrop branch of
        /// HandleTouchInputDown, where it is invoked for down, move and up.
        /// </summary>
        public abstract bool ProcessByGesturesAnalyzer(TouchState touchState);

        /// <summary>
        /// Interrupts the actions of every person through the person manager.
        /// </summary>
        public void InterruptAll()
        {
            ServiceManager.GetPersonManager().InterruptAllActionsOfAllPersons(true);
        }

        /// <summary>
        /// Keeps ConvertBoardCoords scaled to the current resolution; without it, board coordinates
        /// would keep mapping onto the old screen size.
        /// </summary>
        protected void DisplaySettingsChanged(object sender, EventArgs args)
        {
            m_ScreenWidth = User32.GetSystemMetrics(User32.SystemMetric.CxScreen);
            m_ScreenHeight = User32.GetSystemMetrics(User32.SystemMetric.CyScreen);
        }

        /// <summary>
        /// True only when the window directly under the screen point is the tool palette form's own
        /// handle.
        /// </summary>
        protected bool IsAboveToolPalette(Point pScreenLocation)
        {
            IntPtr hWnd = User32.WindowFromPoint((POINT)pScreenLocation);
            return hWnd == ServiceManager.GetToolPalettesForm().Win32Handle;
        }

        #region For Logging

        /// <summary>
        /// Get name of data log file.
        /// </summary>
        /// <returns></returns>
        protected string getDataFileName()
        {
            // The first call makes the decision. If enable_log.txt is absent from the startup
            // directory, the result is empty and logging stays off. Otherwise a name is built from
            // the current file time, for example data_log_<filetime>.dat, and reused for every
            // later call.
            if (needGenerateDataFileLogName)
            {
                // Log won't be counted if "enable_log.txt" doesn't exist.
                if (!File.Exists(Application.StartupPath + "\\enable_log.txt"))
                {
                    needGenerateDataFileLogName = false;
                    return string.Empty;
                }

                if (dataFileName == string.Empty)
                {
                    dataFileName = string.Format(Application.StartupPath + "\\data_log_{0}.dat", DateTime.Now.ToFileTime());
                }
                needGenerateDataFileLogName = false;
                return dataFileName;
            }
            else
            {
                return dataFileName;
            }
        }

        /// <summary>
        /// Get TextWriter object for timespan
        /// </summary>
        /// <returns></returns>
        protected StreamWriter GetTimeLogfileStream()
        {
            // Builds the timing file name by adding a time_ prefix in the same directory, for
            // example data_log_X.dat becomes time_data_log_X.dat. When logging is off it returns
            // the current field value, which stays null unless a writer was opened earlier.
            string filename = getDataFileName();
            string timelogfilename = string.Empty;

            if (!string.IsNullOrEmpty(filename))
            {
                timelogfilename = Path.GetDirectoryName(filename) + "\\time_" + Path.GetFileName(filename);
            }

            if (!string.IsNullOrEmpty(timelogfilename))
            {
                dataFileTimeWriter = new StreamWriter(File.Open(timelogfilename, File.Exists(timelogfilename) ? FileMode.Append : FileMode.Create));
            }

            return dataFileTimeWriter;
        }

        protected FileStream GetLogFileStream()
        {
            // Opens the data log for append, or creates it. When logging is off nothing is opened
            // and the field is returned as it is.
            string filename = getDataFileName();
            if (!string.IsNullOrEmpty(filename))
            {
                dataFileWriter = File.Open(filename, File.Exists(filename) ? FileMode.Append : FileMode.Create);
            }

            return dataFileWriter;
        }

        /// <summary>
        /// Write Span of Y_Position_Of_HID data in ticks(ms) to file.
        /// </summary>
        protected void WriteInputDataTimeSpan()
        {
            // The first call writes 0 and starts the stopwatch. Each later call writes the
            // milliseconds since the previous call and restarts it; calls at 0, 15 and 40 ms write
            // 0, 15 and 25. The file is closed after every line.
            StreamWriter textWriter = GetTimeLogfileStream();

            if (textWriter != null)
            {
                if (watch.IsRunning)
                {
                    watch.Stop();

                    textWriter.WriteLine(watch.ElapsedMilliseconds);
                    textWriter.Close();
                    watch.Reset();
                    watch.Start();
                }
                else
                {
                    textWriter.WriteLine(0);

                    watch.Start();
                    textWriter.Close();
                }
            }
        }

        /// <summary>
        /// Write input data to single file.
        /// </summary>
        /// <param name="bytes"></param>
        /// <param name="count">bytes count to write</param>
        protected void WriteInputDataToSingleFile(byte[] bytes, int count)
        {
            // Appends the first count bytes one at a time and closes the stream; count must not
            // exceed bytes.Length.
            FileStream fileWriter = GetLogFileStream();
            if (fileWriter != null)
            {
                for (int i = 0; i < count; i++)
                {
                    fileWriter.WriteByte(bytes[i]);
                }
                fileWriter.Close();
            }
        }
        #endregion

        protected IntPtr ExcludeBufferFromOtherProcess(string wndCaption, IntPtr adrr)
        {
            // Resolves the window caption to the process that owns the window, then reads from
            // that process. It returns zero when no window has the caption.
            IntPtr hWnd = User32.FindWindowByCaption(IntPtr.Zero, wndCaption);
            if (hWnd == IntPtr.Zero)
            {
                return IntPtr.Zero;
            }

            uint procId;
            User32.GetWindowThreadProcessId(hWnd, out procId);
            return ExcludeBufferFromOtherProcess((int)procId, adrr);
        }

        protected IntPtr ExcludeBufferFromOtherProcess(int procId, IntPtr adrr)
        {
            // One buffer is allocated lazily, pinned for the processor's life and reused for every
            // read. The returned pointer always points into it, so each payload must be marshalled
            // before the next read overwrites it.
            if (m_InputData == null)
            {
                m_InputData = new Byte[256];
                GCHandle.Alloc(m_InputData, GCHandleType.Pinned);
            }

            // Opens the target process with memory access rights and copies 16 bytes from address
            // adrr in that process into m_InputData, then closes the process handle.
            IntPtr progHandle = Kernel32.OpenProcess(Kernel32.ProcessAccessFlags.VirtualMemoryOperation | Kernel32.ProcessAccessFlags.VirtualMemoryRead | Kernel32.ProcessAccessFlags.VirtualMemoryWrite, false, procId);
            UIntPtr size = new UIntPtr(16);
            int excluded = 0;
            Kernel32.ReadProcessMemory(progHandle, adrr, m_InputData, size, out excluded);
            Kernel32.CloseHandle(progHandle);

            return Marshal.UnsafeAddrOfPinnedArrayElement(m_InputData, 0);
        }

        protected static void CorrectPenProfile(MultipointHIDMessageTouch touch)
        {
            // Looks up the person bound to the pen ID. HandleHIDTouch calls this only for pen down
            // and up events, never for moves.
            var person = ServiceManager.GetPersonManager().GetPersonByID(touch.PenID);
            var profile = person.Profile;

            EldeVelLogManager.Logger.LogInfo("################################################ ");
            EldeVelLogManager.Logger.LogInfo("##-NEW-## Current event pen id = " + touch.PenID);
            EldeVelLogManager.Logger.LogInfo("##-NEW-## Current event pen type = " + touch.PenType);
            EldeVelLogManager.Logger.LogInfo("##-NEW-## Current selected tool type = " + profile.SelectedTool.ToolType);
            EldeVelLogManager.Logger.LogInfo("################################################ ");

            //accept rotary switch notification from the pen and change the pen profile
            person.HandleRotarySW(touch.PenType);
        }

        protected MultipointHIDMessageTouch CorrectHIDTouch(MultipointHIDMessageTouch touch)
        {
            // The pen ID stored at first press wins over the one in the packet, so one contact
            // keeps its pen ID for its whole life even if later packets report another.
            uint penId = m_CurrentContactAndPenIDs[touch.ContactID];
            touch.PenID = penId;

            // Some packets carry a pen type in place of a pen ID. For a pen contact such a packet
            // gets back the pen type captured at first press; a finger contact (pen ID 0) keeps
            // what it received.
            if ((penId != 0) && (touch.PenType == PenType.NotHandledRotarySwitch))
            {
                //If an extention data sent from HID driver is not PenID but PenType,
                //overwrite PenType by PenID stored in dictionary.
                touch.PenType = m_contactIdToPenType[touch.ContactID];
            }

            // Makes sure the contact has a TouchState with a Guid, because the action lookup below
            // needs that Guid.
            if (!m_touchStates.ContainsKey(touch.ContactID))
            {
                TouchState newState = new TouchState()
                {
                    TouchGuid = Guid.NewGuid()
                };
                m_touchStates.Add(touch.ContactID, newState);
            }
            else if (m_touchStates[touch.ContactID].TouchGuid == null)
            {
                m_touchStates[touch.ContactID].TouchGuid = Guid.NewGuid();
            }

            var person = ServiceManager.GetPersonManager().GetPersonByID(penId);
            // When the person already runs an action for this touch, bit 8 (0x100) is ORed into
            // Flags if that action can process commands alternatively. The bit is only set here
            // and never cleared.
            if (person.HasAction(m_touchStates[touch.ContactID].TouchGuid.Value))
            {
                bool canProcessCommandAlternatively = person.GetActionByID(m_touchStates[touch.ContactID].TouchGuid.Value).PointerActionState.CanProcessCommandAlternatively;
                touch.Flags |= (ushort)(canProcessCommandAlternatively ? (1 << 8) : 0);
            }

            return touch;
        }

        protected TouchEventFlags GetEventType(MultipointHIDMessageTouch pTouch)
        {
            // Derives the event from the change in IsPushed against the stored state. Stored
            // pushed and now pushed gives Move; stored released and now pushed gives Down; stored
            // pushed and now released gives Up; released on both sides stays Move. No stored
            // state, or a null IsPushed, gives Down.
            TouchEventFlags eventType = TouchEventFlags.Move;
            int contactId = pTouch.ContactID;
            bool isButtonPushed = pTouch.IsPushed;
            if (m_touchStates.ContainsKey(contactId))
            {
                if (m_touchStates[contactId].IsPushed != null)
                {
                    bool previousState = m_touchStates[contactId].IsPushed.Value;
                    if (previousState)
                    {
                        if (isButtonPushed)
                        {
                            eventType = TouchEventFlags.Move;
                        }
                    }
                    else
                    {
                        if (isButtonPushed)
                        {
                            eventType = TouchEventFlags.Down;
                        }
                    }

                    if (previousState && !isButtonPushed)
                    {
                        eventType = TouchEventFlags.Up;
                    }

                    return eventType;
                }
            }
            eventType = TouchEventFlags.Down;
            return eventType;
        }

        protected TOUCHINPUT ConvertHIDToTouch(MultipointHIDMessageTouch pTouch)
        {
            // Creates the TouchState with a Guid before GetEventType reads it, so a contact's
            // first packet is treated as Down.
            if (!m_touchStates.ContainsKey(pTouch.ContactID))
            {
                TouchState newState = new TouchState()
                {
                    TouchGuid = Guid.NewGuid()
                };
                m_touchStates.Add(pTouch.ContactID, newState);
            }
            else if (m_touchStates[pTouch.ContactID].TouchGuid == null)
            {
                m_touchStates[pTouch.ContactID].TouchGuid = Guid.NewGuid();
            }
            TouchEventFlags eventType = GetEventType(pTouch);
            if (eventType == TouchEventFlags.None)
            {
                throw new InvalidOperationException("TouchEventFlags is empty.");
            }

            // Only the Button1 flag is carried over into the extra info.
            TouchExtraInfo.TouchExtraInfoFlags extraInfoFlags = 0;
            if (pTouch.IsButton1Pushed)
            {
                extraInfoFlags |= TouchExtraInfo.TouchExtraInfoFlags.Button1Pushed;
            }
            
            TouchExtraInfo extraInfo = new TouchExtraInfo(pTouch.PenID, extraInfoFlags);
            // The caller owns this unmanaged block. HandleHIDTouch frees it once HandleTouchInput
            // returns, so handlers must read the extra info during the call.
            IntPtr pExtraInfo = Marshal.AllocHGlobal(Marshal.SizeOf(extraInfo));
            Marshal.StructureToPtr(extraInfo, pExtraInfo, true);

            // Only the low 16 bits of X and Y are used, scaled to pixels and multiplied by 100
            // because TOUCHINPUT positions are in hundredths of a pixel. On a 1920-pixel-wide
            // screen, X = 0x8000 gives 32768 * 1920 / 65535 = 960, so x = 96000.
            Point convertResult = ConvertBoardCoords(pTouch.X & 0xFFFF, pTouch.Y & 0xFFFF);

            TOUCHINPUT lTouch = new TOUCHINPUT()
            {
                cxContact = 0,
                cyContact = 0,
                dwExtraInfo = pExtraInfo,
                dwFlags = eventType,
                dwID = pTouch.ContactID,
                dwMask = TouchInputMask.ExtraInfo,
                dwTime = DateTime.Now.Millisecond,
                hSource = IntPtr.Zero,
                x = convertResult.X * 100,
                y = convertResult.Y * 100
            };

            return lTouch;
        }

        /// <summary>
        /// Returns 0 when no extra info is flagged, which is the case for all system touch and
        /// pointer input built in this class, so such input maps to the person with ID 0.
        /// </summary>
        protected uint GetPenID(TOUCHINPUT pTouchInput)
        {
            uint penID = 0;
            bool isExtraInfoInitialized = ((pTouchInput.dwMask & TouchInputMask.ExtraInfo) != 0);

            if (isExtraInfoInitialized)
            {
                penID = ((TouchExtraInfo)Marshal.PtrToStructure(pTouchInput.dwExtraInfo, typeof(TouchExtraInfo))).PenID;
            }

            return penID;
        }

        /// <summary>
        /// A contact counts as a pen only when extra info is present and carries a non-zero pen ID.
        /// </summary>
        private bool IsPenTouch(TOUCHINPUT touchInput)
        {
            bool isExtraInfoProvided = ((touchInput.dwMask & TouchInputMask.ExtraInfo) != 0);
            if (isExtraInfoProvided)
            {
                TouchExtraInfo eInfo = (TouchExtraInfo)Marshal.PtrToStructure(touchInput.dwExtraInfo, typeof(TouchExtraInfo));
                if (eInfo.PenID != 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Public so that callers can read the pen barrel button. It is false whenever no extra
        /// info is present.
        /// </summary>
        public bool IsPenBtnPressed(TOUCHINPUT pTouchInput)
        {
            bool result = false;
            bool isExtraInfoInitialized = ((pTouchInput.dwMask & TouchInputMask.ExtraInfo) != 0);
            if (isExtraInfoInitialized)
            {
                TouchExtraInfo eInfo = (TouchExtraInfo)Marshal.PtrToStructure(pTouchInput.dwExtraInfo, typeof(TouchExtraInfo));
                result = eInfo.IsButton1Pushed;
            }

            return result;

        }

        /// <summary>
        /// Integer arithmetic truncates toward zero, and the largest input maps to the full size.
        /// On a 1080-pixel-high screen, y = 0xFFFF gives 65535 * 1080 / 65535 = 1080, one past the
        /// last pixel row.
        /// </summary>
        protected Point ConvertBoardCoords(int x, int y)
        {
            Point result = Point.Empty;
            result.X = x * m_ScreenWidth / 0xFFFF;
            result.Y = y * m_ScreenHeight / 0xFFFF;
            return result;
        }

        /// <summary>
        /// Конвертация координат сенсорной платы в клиентскую область активного представления 
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns>Координаты в мировом пространстве</returns>
        protected Point ConvertTouchCoordsToWorld(int x, int y)
        {
            // Drops the hundredths by integer division before the screen-to-client step, and
            // truncates the world result to int, so sub-pixel precision is lost twice.
            Point result = new Point(x / 100, y / 100);
            IView view = ServiceManager.GetController().ActiveView;
            result = view.PointToClient(result);
            var WorldResult = view.ViewPointToWorldPoint(result);
            result = new Point((int)WorldResult.X, (int)WorldResult.Y);
            return result;
        }

        /// <summary>
        /// Convert world coordinates to screen coordinates.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        protected Point ConvertWorldCoordsToScreen(int x, int y)
        {
            // Returns plain screen pixels, not the hundredths that TOUCHINPUT uses.
            Point preResult = new Point(x, y);
            IView view = ServiceManager.GetController().ActiveView;

            var viewPoint = view.WorldPointToViewPoint(preResult);

            Point result = view.PointToScreen(new Point((int)viewPoint.X, (int)viewPoint.Y));
            return result;
        }

        /// <summary>
        /// Устанавливает фокус на ту вьюху, которая под пальцем, если эта вьюха - ещё не активна.
        /// Это нужно делать в самом начале, чтобы обработать только что нажатую кнопку или                                                                                              
        /// какой-то элемент на только-что активированной вьюхе
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        private static void FocusViewUnderPoint(int x, int y)
        {
            // The Display application type never changes focus. Elsewhere x and y are in
            // hundredths and are divided by 100 here. Focus moves only when a different, non-null
            // view lies under the point.
            if (GlobalSettings.AppType == GlobalSettings.ApplicationType.Display)
            {
                return;
            }

            EldeVelLogManager.Logger.LogDebug(String.Format("{0}. x: {1}, y: {2}", "MessagesProcessor.FocusViewUnderPoint", x, y));

            IController controller = ServiceManager.GetController();
            IView currentView = controller.ActiveView;
            var ppoint = new Point(x / 100, y / 100);
            IView touchedView = controller.GetViewForPoint(ppoint);

            if (!Object.ReferenceEquals(currentView, touchedView))
            {
                EldeVelLogManager.Logger.LogDebug(String.Format("{0}. Trying to change focused graphics view.", "MessagesProcessor.FocusViewUnderPoint"));
                if (touchedView == null)
                {
                    EldeVelLogManager.Logger.LogDebug(String.Format("{0}. Unable to change focused graphics view.", "MessagesProcessor.FocusViewUnderPoint"));
                    return;
                }

                Control newControl = touchedView.GetControl();
                EldeVelLogManager.Logger.LogDebug(String.Format("{0}. Change focused graphics view to: {1}", "MessagesProcessor.FocusViewUnderPoint", newControl.Name));
                newControl.Focus();
            }
        }

        /// <summary>
        /// Receives the payload copied from the driver process; see ExcludeBufferFromOtherProcess.
        /// </summary>
        private byte[] m_InputData;

        /// <summary>
        /// Returns true only after successful touch or pointer handling, or for WM_UNBUSY. The
        /// registration and capture messages still act but return false, so they are logged as not
        /// processed.
        /// </summary>
        public bool HandleMessage(Message pMessage)
        {
            bool result = false;

            if (pMessage.Msg == WM_TOUCHEVENT)
            {
                EldeVelLogManager.Logger.LogInfo(string.Format("Recieved WM_TOUCHEVENT hWnd={0} begin", pMessage.HWnd));
                result = HandleHIDMessage(pMessage);
                EldeVelLogManager.Logger.LogInfo(string.Format("Recieved WM_TOUCHEVENT hWnd={0} end", pMessage.HWnd));
            }
            else if (pMessage.Msg == (int)WMessage.WM_TOUCH)        // Windows 7 support
            {
                EldeVelLogManager.Logger.LogInfo(string.Format("Recieved WM_TOUCH hWnd={0} begin", pMessage.HWnd));
                if (m_IsToucheable)
                {
                    result = HandleTouchMessage(pMessage);
                }
                else
                {
                    EldeVelLogManager.Logger.LogInfo("OS is not toucheable.");
                }
                EldeVelLogManager.Logger.LogInfo(string.Format("Recieved WM_TOUCH hWnd={0} end", pMessage.HWnd));
            }
            else if (pMessage.Msg == (int)WMessage.WM_POINTERDOWN || pMessage.Msg == (int)WMessage.WM_POINTERUPDATE || pMessage.Msg == (int)WMessage.WM_POINTERUP)    // Windows 8 support
            {
                if (m_IsToucheable)
                {
                    EldeVelLogManager.Logger.LogInfo(string.Format("Recieved WM_POINTER hWnd={0} begin", pMessage.HWnd));
                    result = HandlePointerMessage(pMessage);
                    EldeVelLogManager.Logger.LogInfo(string.Format("Recieved WM_POINTER hWnd={0} end", pMessage.HWnd));
                }
                else
                {
                    EldeVelLogManager.Logger.LogInfo("OS is not toucheable.");
                }
            }
            else if (pMessage.Msg == WM_UNBUSY)
            {
                // lParam carries the contact ID that HandleTouchInputMove posted. The reset to 1
                // lets the next move through, and an ID that was never throttled throws.
                if (contactsBusy.ContainsKey((int)pMessage.LParam))
                {
                    contactsBusy[(int)pMessage.LParam] = 1;
                }
                else
                {
                    throw new InvalidOperationException("Processing message error: Unbusy message is resieved for unknown contact ID");
                }
                return true;
            }
            else if (pMessage.Msg == WM_REGISTERED)
            {
                // The driver confirmed registration, so the retry loop in AsyncRegisterAsListener
                // stops at its next check.
                messagesManagerLoader.CancelAsync();
            }
            else if (pMessage.Msg == WM_QUERYREREGISTER)
            {
                // wParam holds a reason code. Code 4 always re-registers; codes 0 and 2
                // re-register only for the Board type, and code 1 only for Display. Because &&
                // binds tighter than ||, each type test pairs with its own codes.
                int reason = (int)pMessage.WParam;

                if ((reason == 4) || // start
                    (GlobalSettings.AppType == GlobalSettings.ApplicationType.Board) && ((reason == 0) || (reason == 2)) || // start or maintenance
                    (GlobalSettings.AppType == GlobalSettings.ApplicationType.Display) && (reason == 1))
                {
                    // A new worker is started without cancelling the previous one; the earlier
                    // reference is simply replaced.
                    messagesManagerLoader = new BackgroundWorker();
                    messagesManagerLoader.WorkerSupportsCancellation = true;
                    messagesManagerLoader.DoWork += AsyncRegisterAsListener;
                    messagesManagerLoader.RunWorkerAsync();
                }
            }
            else if (pMessage.Msg == WM_CAPTURESCREEN)
            {
                // wParam 1 stores lParam as the capture window; any other value clears it.
                if ((int)pMessage.WParam == 1)
                {
                    m_hCaptureScreen = pMessage.LParam;
                }
                else
                {
                    m_hCaptureScreen = IntPtr.Zero;
                }
            }

            if (result != true)
            {
                EldeVelLogManager.Logger.LogInfo(String.Format("{0}.HandleMessage({1}) not process.", this.GetType().Name, pMessage.ToString()));
            }

            return result;
        }

        protected bool IsCaptureScreen()
        {
            int result;

            // Sends WM_CAPTURESCREEN with wParam 3 to the stored window, which must reply with its
            // own handle. Any other reply clears the handle, so touch input resumes. SendMessage
            // waits for the reply, so each touch blocks while the window is busy.
            if (!IntPtr.Zero.Equals(m_hCaptureScreen))
            {
                result = User32.SendMessage(m_hCaptureScreen, WM_CAPTURESCREEN, 3, IntPtr.Zero);
                if ((int)m_hCaptureScreen == result)
                {
                    return true;
                }
                else
                {
                    m_hCaptureScreen = IntPtr.Zero;
                }
            }

            return false;
        }

        protected bool HandleHIDMessage(Message pMessage)
        {
            EldeVelLogManager.Logger.LogInfo("Recieved HID msg begin");
            // wParam is the sender's process ID and lParam is the address of the packet in that
            // process.
            IntPtr dataPtr = ExcludeBufferFromOtherProcess((int)pMessage.WParam, pMessage.LParam);

            IntPtr hWnd = User32.FindWindow("313DF2A5-4439-4bd9-A9CF-4EAF8FA45EAA", null);
            // The acknowledgement is posted before the read result is checked, so the driver gets
            // WM_MSGDONE for its buffer address even when nothing could be read.
            User32.PostMessage((int)hWnd, WM_MSGDONE, IntPtr.Zero, (int)pMessage.LParam);
            if (dataPtr.Equals(IntPtr.Zero))
            {
                return false;
            }

            // Marshalled from the shared buffer at once, before another message can overwrite it.
            MultipointHIDMessageTouch touch = (MultipointHIDMessageTouch)Marshal.PtrToStructure(dataPtr, typeof(MultipointHIDMessageTouch));

            // 2014.7.1 フリック処理中にタッチオフ・オフセット値の変更時タッチした場合の処理復活確認のための判定改良
            if ((touch.IsPushed) && (!touch.IsOutsideCalibratedArea))
            {
                // A pressed packet inside the calibrated area records pen ID and type on first
                // sight. A later mismatch is only logged, and the stored value keeps winning in
                // CorrectHIDTouch.
                uint result;
                if (m_CurrentContactAndPenIDs.TryGetValue(touch.ContactID, out result))
                {
                    if (result != touch.PenID)
                    {
                        EldeVelLogManager.Logger.LogError("HandleHIDMessage: Stored penId and recieved penId did not match.");
                    }
                }
                else
                {
                    m_CurrentContactAndPenIDs.Add(touch.ContactID, touch.PenID);
                    m_contactIdToPenType.Add(touch.ContactID, touch.PenType);
                }

                MultipointHIDMessageTouch corTouch = CorrectHIDTouch(touch);
                HandleHIDTouch(corTouch);
            }
            else
            {
                // A released or out-of-area packet is delivered once if the contact was tracked,
                // and then forgotten. Untracked contacts are dropped, yet the method still returns
                // true.
                if (m_CurrentContactAndPenIDs.ContainsKey(touch.ContactID))
                {
                    MultipointHIDMessageTouch corTouch = CorrectHIDTouch(touch);
                    HandleHIDTouch(corTouch);
                    m_CurrentContactAndPenIDs.Remove(touch.ContactID);
                    m_contactIdToPenType.Remove(touch.ContactID);
                }
            }
            EldeVelLogManager.Logger.LogInfo("Recieved HID msg end");
            return true;
        }

        protected void HandleHIDTouch(MultipointHIDMessageTouch pTouch)
        {
            // Pen down and up events run through CorrectPenProfile before dispatch, so the rotary
            // switch profile is applied before the action starts or ends.
            TOUCHINPUT touchInput = ConvertHIDToTouch(pTouch);
            if ((pTouch.PenID > 0) && !touchInput.IsMoveEvent)
            {
                CorrectPenProfile(pTouch);
            }

            HandleTouchInput(touchInput);

            Marshal.FreeHGlobal(touchInput.dwExtraInfo);
        }

        protected bool HandleTouchMessage(Message pMessage)
        {
            bool result = false;
            Type touchInputType = typeof(TOUCHINPUT);
            int touchInputSize = Marshal.SizeOf(touchInputType);

            // The low word of wParam is the number of TOUCHINPUT entries in the batch, and room
            // for that many is allocated.
            int count = pMessage.WParam.ToInt32() & 0xFFFF;

            EldeVelLogManager.Logger.LogInfo(string.Format("{0}.HandleTouchMessage(count = {1})", this.GetType().Name, count));

            IntPtr pInputs = Marshal.AllocHGlobal(touchInputSize * count);

            try
            {
                if (User32.GetTouchInputInfo(pMessage.LParam, (uint)count, pInputs, touchInputSize))
                {
                    // Entries are processed only when the handle closes successfully; if closing
                    // fails, the whole batch is skipped. The finally block frees the buffer even
                    // when a handler throws.
                    if (User32.CloseTouchInputHandle(pMessage.LParam))
                    {
                        IntPtr P = pInputs;
                        for (int i = 0; i < count; i++)
                        {
                            TOUCHINPUT ti = (TOUCHINPUT)Marshal.PtrToStructure(P, touchInputType);

                            HandleTouchInput(ti);

                            // Moves on by one struct size to reach the next entry.
                            P = new IntPtr(P.ToInt64() + touchInputSize);
                        }
                        result = true;
                    }
                    else
                    {
                        EldeVelLogManager.Logger.LogInfo("Unable to close touch input handle. Error code: " + Marshal.GetLastWin32Error());
                    }
                }
                else
                {
                    EldeVelLogManager.Logger.LogInfo("Unable to get touch input info. Error code: " + Marshal.GetLastWin32Error());
                }
            }
            finally
            {
                Marshal.FreeHGlobal(pInputs);
            }

            return result;
        }

        protected bool HandlePointerMessage(Message pMessage)
        {
            bool result = false;
            // The low word of wParam is the pointer ID. The raw pixel location is multiplied by
            // 100 so it matches TOUCHINPUT's hundredths of a pixel.
            uint pointerID = (uint)(pMessage.WParam.ToInt32() & 0xFFFF);
            Type infoType = typeof(POINTER_INFO);
            int infoSize = Marshal.SizeOf(infoType);

            IntPtr pInfo = Marshal.AllocHGlobal(infoSize);

            try
            {
                if (User32.GetPointerInfo(pointerID, pInfo))
                {
                    TOUCHINPUT ti = new TOUCHINPUT();
                    POINTER_INFO info = (POINTER_INFO)Marshal.PtrToStructure(pInfo, infoType);

                    ti.x = info.ptPixelLocationRaw.x * 100;
                    ti.y = info.ptPixelLocationRaw.y * 100;
                    ti.dwID = (int)info.pointerId;
                    ti.hSource = info.sourceDevice;
                    ti.dwTime = (int)info.dwTime;

                    // The else-if order makes Down win over Update, and Update win over Up, when
                    // several flags are set. If none is set, dwFlags has no event, and
                    // HandleTouchInput later throws.
                    if ((info.pointerFlags & (uint)PointerFlags.DOWN) != 0)
                    {
                        ti.dwFlags |= TouchEventFlags.Down;
                    }
                    else if ((info.pointerFlags & (uint)PointerFlags.UPDATE) != 0)
                    {
                        ti.dwFlags |= TouchEventFlags.Move;
                    }
                    else if ((info.pointerFlags & (uint)PointerFlags.UP) != 0)
                    {
                        ti.dwFlags |= TouchEventFlags.Up;
                    }
                    if ((info.pointerFlags & (uint)PointerFlags.PRIMARY) != 0)
                    {
                        // The system cursor follows pointer input that carries the primary flag.
                        Cursor.Position = new Point(info.ptPixelLocationRaw.x, info.ptPixelLocationRaw.y);
                        ti.dwFlags |= TouchEventFlags.Absolute;
                    }
                    if ((info.pointerFlags & (uint)PointerFlags.INRANGE) != 0)
                    {
                        ti.dwFlags |= TouchEventFlags.Primary;
                    }

                    HandleTouchInput(ti);
                    result = true;
                }
            }
            finally
            {
                Marshal.FreeHGlobal(pInfo);
            }

            return result;
        }

        /// <summary>
        /// The entry point for touch processing
        /// </summary>
        /// <param name="pTouchInput"></param>
        protected void HandleTouchInput(TOUCHINPUT pTouchInput)
        {
            EldeVelLogManager.Logger.LogDebug(String.Format("MessagesProcessor.HandleTouchInput(） start"));

            // While a capture window answers the probe, every event is dropped, including up
            // events, so the affected TouchStates are not removed.
            if (IsCaptureScreen())
            {
                return;
            }

            // Converted against the active view at this moment; the down handler recomputes it if
            // it moves focus to another view.
            Point worldLocation = ConvertTouchCoordsToWorld(pTouchInput.x, pTouchInput.y);

            if (pTouchInput.IsDownEvent)
            {
                HandleTouchInputDown(pTouchInput, worldLocation);
            }
            else if (pTouchInput.IsMoveEvent)
            {
                HandleTouchInputMove(pTouchInput, worldLocation);
            }
            else if (pTouchInput.IsUpEvent)
            {
                HandleTouchInputUp(pTouchInput, worldLocation);
            }
            else
            {
                throw new Exception("Unknown touch state (not down/move/up)");
            }

            EldeVelLogManager.Logger.LogDebug(String.Format("MessagesProcessor.HandleTouchInput() end"));
        }

        private void HandleTouchInputDown(TOUCHINPUT pTouchInput, Point worldLocation)
        {
            EldeVelLogManager.Logger.LogDebug(String.Format("MessagesProcessor.HandleTouchInputDown()"));

            IPersonManager pm = ServiceManager.GetPersonManager();
            uint penID = GetPenID(pTouchInput);
            IPerson person = pm.GetPersonByID(penID);

            // Finger input from a person who is not a pen person triggers SendToEPBMsg on
            // touch-capable systems.
            if (OSVersion.IsToucheable && pm != null && person.IsPenPerson == false)
            {
                pm.SendToEPBMsg();
            }

            //ToolPalettes Menu activated by finger touch
            bool isFingerPalette = (pTouchInput.dwFlags & TouchEventFlags.DisableHit) == TouchEventFlags.DisableHit;

            IController controller = ServiceManager.GetController();
            IView curView = controller.ActiveView;

            if (isFingerPalette)
            {
                //handle down event under tool palette, need activate window
                GlobalSettings.LastTouchDownTime = pTouchInput.dwTime;
                // Focus is moved first so that the world location is recomputed against the view
                // under the finger, not the previously active one.
                FocusViewUnderPoint(pTouchInput.x, pTouchInput.y);
                curView = controller.ActiveView;
                //convert point
                worldLocation = ConvertTouchCoordsToWorld(pTouchInput.x, pTouchInput.y);

            }
            else
            {
                //remove finger palette action
                if (curView.IsOnlyPrimaryTouchesAllowed())
                {
                    // When the active view allows only primary touches, non-pen contacts are
                    // dropped before any TouchState is created. Their later moves and up are then
                    // ignored, because no state exists.
                    if (IsPenTouch(pTouchInput) == false)
                    {
                        EldeVelLogManager.Logger.LogDebug("Secondary touch is not allowed heret");
                        return;
                    }
                }
            }

            // HID contacts already have a state, created during conversion; system touches get
            // theirs here.
            if (!m_touchStates.ContainsKey(pTouchInput.dwID))
            {
                m_touchStates.Add(pTouchInput.dwID, new TouchState());
            }
            TouchState touchState = m_touchStates[pTouchInput.dwID];
            touchState.UpdateTouchState(pTouchInput, worldLocation);

            // Check if the actions is for constrol
            if (ProcessByMenu(touchState))
            {
                touchState.ProcessTouch = ProcessByMenu;
                return;
            }
            else
            {
                bool isDrawableArea = IsOverDrawableArea(touchState.WorldLocation.Value);

                // In AddCrop mode with manipulations allowed, a hit test decides. A finger-palette
                // contact over empty space, a widget or a media object gets no handler and is
                // ignored until it lifts. In all other cases a drawing action is chosen when the
                // point is drawable.
                if (controller.IsManipulationsAllowed && person.Mode == PresenterMode.AddCrop)
                {
                    bool isAboveWidget = curView.Engine.IsAboveObjectWidget(curView, worldLocation);

                    touchState.HitTargetID = (Guid?)curView.Engine.HitTestTouch(curView, worldLocation, ServiceManager.GetController().GetCurrentPage());

                    if (isFingerPalette && ((touchState.HitTargetID == Guid.Empty) || isAboveWidget 
                        || curView.Engine.IsAboveMediaObject(curView, (PointF)(worldLocation)))) // widget ||图元
                    {
                        touchState.ProcessTouch = null;
                    }
                    else
                    {
                        if (isDrawableArea)
                        {
                            touchState.ProcessTouch = ProcessAsAction;
                        }
                        else
                        {
                            // Do nothing cause it might be in process of C&P.
                            EldeVelLogManager.Logger.LogInfo("TouchDown is outside drawable area");
                        }
                        // A finger contact (pen ID 0) that is not over a widget is given to the
                        // gesture analyser, replacing any drawing action chosen just above.
                        if (penID == 0 && m_gesturesAnalyser != null && !isAboveWidget)
                        {
                            //handle first down event
                            touchState.ProcessTouch = ProcessByGesturesAnalyzer;
                        }
                    }
                }
                else
                {
                    if (isDrawableArea)
                    {
                        touchState.ProcessTouch = ProcessAsAction;
                    }
                    else
                    {
                        EldeVelLogManager.Logger.LogInfo("TouchDown is outside drawable area");
                    }
                }
            }

            // The chosen handler also receives the down event itself, so an action or gesture
            // starts at the first point.
            if (touchState.ProcessTouch != null)
            {
                touchState.ProcessTouch(touchState);
            }
        }

        private void HandleTouchInputMove(TOUCHINPUT pTouchInput, Point worldLocation)
        {
            // Counting happens before the handler check, so a contact without a handler still
            // takes part in WM_UNBUSY round trips.
            if (!m_touchStates.ContainsKey(pTouchInput.dwID))
            {
                // There weren't any touch down for this touch, so ignore it
                return;
            }

            TouchState touchState = m_touchStates[pTouchInput.dwID];
            touchState.UpdateTouchState(pTouchInput, worldLocation);

            //touch recoginition
            if (!contactsBusy.ContainsKey(pTouchInput.dwID))
            {
                contactsBusy.Add(pTouchInput.dwID, 1);
            }

            if (contactsBusy[pTouchInput.dwID] >= DROPING_FREQ)
            {
                EldeVelLogManager.Logger.LogDebug("break: Dropping redundant messages");
                //signal reset to boardmessenger thread
                User32.PostMessage(m_hWnd, WM_UNBUSY, IntPtr.Zero, pTouchInput.dwID);
                return;
            }

            // Without a window handle the counter stays at 1, so no move is ever dropped; see
            // DROPING_FREQ.
            if (m_hWnd != IntPtr.Zero)
            {
                contactsBusy[pTouchInput.dwID]++;
            }
            //touch recoginition


            if (m_touchStates[pTouchInput.dwID].ProcessTouch == null)
            {
                EldeVelLogManager.Logger.LogDebug("break: ProcessTouch == null");
                return;
            }

            touchState.ProcessTouch(touchState);
        }

        private void HandleTouchInputUp(TOUCHINPUT pTouchInput, Point worldLocation)
        {
            EldeVelLogManager.Logger.LogDebug(String.Format("MessagesProcessor.HandleTouchInputUp()"));

            if (!m_touchStates.ContainsKey(pTouchInput.dwID))
            {
                // There weren't any touch down for this touch, so ignore it
                return;
            }

            TouchState touchState = m_touchStates[pTouchInput.dwID];
            // The last stored world location is used for the up event, not the fresh one.
            if (touchState.WorldLocation != null)
            {
                // Get last saved location (sometimes SUF message comes without A coordinates)
                worldLocation = m_touchStates[pTouchInput.dwID].WorldLocation.Value;
            }
            touchState.UpdateTouchState(pTouchInput, worldLocation);

            // The state is removed before the handler runs. The handler still sees the final data,
            // but a later event with the same ID starts a new contact.
            m_touchStates.Remove(pTouchInput.dwID);

            if (touchState.ProcessTouch != null)
            {
                touchState.ProcessTouch(touchState);
            }
        }
        /// <param name="touchState">Tuch state where ProcessTouch handler to be invoked.</param>
        /// <returns>True if we should stop tracking input from the source, false otherwise.</returns>
        protected bool ProcessAsAction(TouchState touchState)
        {
            // Works on the input stored in the TouchState, so it serves down, move and up alike.
            // Pressing the pen button turns the event into a right-button action.
            var pTouchInput = touchState.CurrentTouchInput.Value;
            Point canvasCoordinates = touchState.WorldLocation.Value;

            bool isPressed = IsPenBtnPressed(pTouchInput);

            if (touchState.TouchGuid == null)
            {
                touchState.TouchGuid = Guid.NewGuid();
            }
            PointerActionParameters pap = new PointerActionParameters((PointF)canvasCoordinates, isPressed ? MouseButtons.Right : MouseButtons.Left, Control.ModifierKeys);

            IPerson person = ServiceManager.GetPersonManager().GetPersonByID(GetPenID(pTouchInput));

            // Down delegates to the overridable ProcessTouchDownAsAction. Move and up go to the
            // contact's TouchAction when one exists.
            if (pTouchInput.IsDownEvent)
            {
                // Add a new action
                EldeVelLogManager.Logger.LogInfo("Pointer down for actionID = " + pTouchInput.dwID + ", in location=" + canvasCoordinates);
                ProcessTouchDownAsAction(touchState, person, pap);

            }
            else
            {
                IAction act = touchState.TouchAction;
                if (pTouchInput.IsMoveEvent)
                {
                    EldeVelLogManager.Logger.LogInfo("Pointer move for actionID = " + pTouchInput.dwID + ", in location=" + canvasCoordinates);
                    if (act != null)
                    {
                        act.OnPointerMove(pap);
                    }
                }
                else if (pTouchInput.IsUpEvent)
                {
                    EldeVelLogManager.Logger.LogInfo("Pointer up for actionID = " + pTouchInput.dwID + ", in location=" + canvasCoordinates + ". Action removed");
                    if (act != null)
                    {
                        // The action is removed from the person before OnPointerUp runs, so the up
                        // handler no longer finds itself among the person's actions.
                        person.RemoveActionByID(touchState.TouchGuid.Value);
                        act.OnPointerUp(pap);
                        EldeVelLogManager.Logger.LogInfo("ProcessAsAction: RemoveActionByID( touchState.TouchGuid.Value )");
                    }
                }
                else
                {
                    throw new InvalidOperationException(string.Format("Unnown touch event. InitialTouchState flags: {0}", pTouchInput.dwFlags));
                }
            }

            // Always true, so a contact that chose this handler stays with it until it lifts.
            return true;
        }

        /// <summary>
        /// By default the down event goes to the contact's action. Derived classes can override
        /// this to change how an action starts.
        /// </summary>
        protected virtual void ProcessTouchDownAsAction(TouchState touchState, IPerson person, PointerActionParameters parameters)
        {
            EldeVelLogManager.Logger.LogInfo("MessagesProc.ProcessTouchDownAsAction");
            touchState.TouchAction.OnPointerDown(parameters);
        }

        protected void HandleGestures(Object sender, GesturesEventArgs e)
        {
            // All gestures are credited to the person with ID 0, which matches the finger contacts
            // that the down handler routes to the analyser.
            IPerson person = ServiceManager.GetPersonManager().GetPersonByID(0);

            foreach (GestureInfoBase info in e.GesturesInfo)
            {
                EldeVelLogManager.Logger.LogInfo(string.Format("HandleGestures: GetActionByID({0})", info.GestureCandidateId));
                IAction action;
                // One action per gesture candidate ID, found or created on demand.
                if (person.HasAction(info.GestureCandidateId))
                {
                    action = person.GetActionByID(info.GestureCandidateId);
                }
                else
                {
                    action = person.AddAction(info.GestureCandidateId);
                }

                // A start report for a candidate whose action has already started is not
                // delivered; analysis of that candidate is stopped instead.
                if (action.PointerActionState.IsActionStarted && info.IsStart)
                {
                    m_gesturesAnalyser.StopAnalysingCandidate(info.GestureCandidateId);
                }
                else
                {
                    action.OnPerformingGesture(info);

                    // The action is removed once its gesture completes, so a later report with the
                    // same candidate ID creates a new action.
                    if (info.IsCompleted)
                    {
                        person.RemoveActionByID(info.GestureCandidateId);
                    }
                }
            }
        }

        private bool ProcessByMenu(TouchState touchState)
        {
            uint penId = 0;

            TOUCHINPUT touchInput = touchState.CurrentTouchInput.Value;

            // The pen ID comes from the extra info and is 0 for finger and system input.
            if ((touchInput.dwMask & TouchInputMask.ExtraInfo) != 0)
            {
                TouchExtraInfo eInfo = (TouchExtraInfo)Marshal.PtrToStructure(touchInput.dwExtraInfo, typeof(TouchExtraInfo));
                penId = eInfo.PenID;
            }

            EldeVelLogManager.Logger.LogDebug(String.Format("MessagesProcessor.ProcessByMenu (touchInput.x = {0}, touchInput.x = {1}, penId = {2})", touchInput.x, touchInput.y, penId));

            // A finger reaches the palette only when the derived class allows it; otherwise the
            // menu reports the event as not handled.
            if (penId == 0)
            {
                if (!AllowFingerToolPalette())
                {
                    return false;
                }
            }

            InteractionEventType type;

            if (touchInput.IsDownEvent)
            {
                type = InteractionEventType.TouchDown;
            }
            else if (touchInput.IsMoveEvent)
            {
                type = InteractionEventType.TouchMove;
            }
            else if (touchInput.IsUpEvent)
            {
                type = InteractionEventType.TouchUp;
            }
            else
            {
                throw new Exception("Unknown touch event");
            }

            IPerson draggingPerson = ServiceManager.GetPersonManager().GetPersonByID(penId);
            // Divides by 100 as a double, so the palette gets fractional pixel positions, unlike
            // the integer conversions elsewhere.
            var point = new System.Windows.Point(touchInput.x / 100d, touchInput.y / 100d);
            bool handled = ServiceManager.GetToolPalettesForm().HandleInputEvent(draggingPerson, type, point);

            // When the palette consumes the event, the person's running actions are interrupted
            // with false, so drawing does not go on under the menu.
            if (handled)
            {
                draggingPerson.InterruptAllActions(false);
            }

            return handled;
        }

        protected void AsyncRegisterAsListener(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;

            // Calls RegisterAsListener up to ATTEMPTS_COUNT (60) times with no delay in this
            // method. The loop ends early on cancellation (WM_REGISTERED) or when a call returns
            // false, so true means try again. e.Cancel is set on every exit.
            int n = ATTEMPTS_COUNT;
            bool result = true;
            while (n-- > 0 && !worker.CancellationPending && result != false)
            {
                result = RegisterAsListener();
            }
            e.Cancel = true;
        }

        /// <summary>
        /// Its return value drives the retry loop in AsyncRegisterAsListener: true asks for another
        /// attempt, false stops it.
        /// </summary>
        public abstract bool RegisterAsListener();

        public abstract void UnregisterListener();

        /// <summary>
        /// Check if point is over drawable area, where New action could start (e.g. not over ToolPalettes etc).
        /// Please take into account the convert to Screen Coordinate. 
        /// </summary>
        /// <param name="location"></param>
        /// <returns>true if point is over drawable area, false otherwise</returns>
        protected abstract bool IsOverDrawableArea(System.Drawing.Point location);
    }
}
