/*
 * Filters window messages for the hidden application window and reports whether each one was fully
 * handled. On Windows 8 and later, touch messages go straight to the active view. Other messages
 * go first to DTMessagesProcessor and are then matched against registered and configuration
 * messages. These cover owned-window queries, settings and profile reloads, tool switching from
 * companion modules, and restore requests during calibration.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using EldeVel.Controller.Multitouch;
using EldeVel.Model;
using EldeVel.Model.Interface;
using EldeVel.Model.Profiler;
using EldeVel.Utility;
using Win32Interop;
using Message = System.Windows.Forms.Message;
using SingletonRepository = EldeVel.Model.SingletonRepository;

namespace EldeVel.DrawingTool
{
    internal sealed class ToolbarFormHelper
    {
        private delegate void TouchEventDelegate(ref Message message);

        public readonly DTMessagesProcessor m_DTMessagesProcessor;

        #region Protected Varaibles

        private readonly HiddenApplicationWindow m_HiddenApplicationWindow;

        /// <summary>
        /// Toolbar form registered message. Used for communication with PB modules.
        /// </summary>
        private readonly uint m_WMRegTooldraw;

        /// <summary>
        /// LParam markers that are compared against the PBToolDraw message.
        /// </summary>
        private const Int32 PB_MESSAGE_LPARAM_MARKER_TO_POINTER = 17;
        private const Int32 PB_MESSAGE_LPARAM_DRAWTOOL_EXCHANGE = 18;
        /// <summary>
        /// WM_QUERYOPEN is sent to a minimized window when it is about to be restored.
        /// </summary>
        private const Int32 WM_QUERYOPEN = 0x0013;
        #endregion        

        /// <summary>
        /// Touch event delegate
        /// </summary>
        private TouchEventDelegate m_TouchEventProcess;

        ///<summary>
        /// process new touch message version
        ///</summary>
        private void TouchEventProcessNew(ref Message message)
        {
            // SendMessage waits until the view has processed the message, and the original message
            // ID and parameters are kept.
            User32.SendMessage(DrawingToolManager.ActiveViewHandle, message.Msg, message.WParam, message.LParam);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pHiddenApplicationWindow">Forms this helper will use for messages from toolbar form.</param>
        public ToolbarFormHelper(HiddenApplicationWindow pHiddenApplicationWindow)
        {
            this.m_HiddenApplicationWindow = pHiddenApplicationWindow;
            m_DTMessagesProcessor = new DTMessagesProcessor(pHiddenApplicationWindow.Handle);
            // RegisterWindowMessage returns the same ID in every process for the same string, so
            // companion modules can send this message.
            this.m_WMRegTooldraw = User32.RegisterWindowMessage("PBToolDraw");

            // On older systems the delegate stays null, so touch messages fall through to the
            // other checks.
            if (OSVersion.IsWin8OSorLater)
            {
                m_TouchEventProcess = TouchEventProcessNew;
            }
        }

        /// <summary>
        /// Process message.
        /// </summary>
        /// <param name="pMessage">Message to process.</param>
        /// <returns>
        /// <see langword="true" /> If this helper finished processing of message and nobody else need process it <see langword="false" /> otherwise.
        /// </returns>
        public bool HandleMessage(ref Message pMessage)
        {
            bool isHandled = false;
            // The message is registered on every call, and the same name always yields the same
            // ID, so the comparison stays stable.
            int zWM_GetFirstOwnedWindow = (int)User32.RegisterWindowMessage("WM_GetFirstOwnedWindow");
            if (m_TouchEventProcess != null && m_DTMessagesProcessor.WM_TOUCHEVENT == pMessage.Msg)
            {
                m_TouchEventProcess.Invoke(ref pMessage);
                isHandled = true;
                return isHandled;
            }
            if (m_DTMessagesProcessor.HandleMessage(pMessage))
            {
                isHandled = true;
            }
            else if (pMessage.Msg == zWM_GetFirstOwnedWindow)
            {
                // The reply is the hidden window handle; the message counts as handled, so the
                // caller's default processing does not overwrite it.
                pMessage.Result = m_HiddenApplicationWindow.Handle;
                isHandled = true;
            }
            else if (pMessage.Msg == (int)CommonConfiguration.BaseConfigManager.WM_UPDATESETTINGS)
            {
                CommonConfiguration.TTConfigManager.Instance().Reload();
                IPerson pPerson = SingletonRepository.ServiceManager.GetPersonManager().GetMousePerson();
                // After the settings reload, the mouse person's document camera path is refreshed
                // from them.
                pPerson.GuiCommandManager.SetDocCameraExecutableFile(CommonConfiguration.TTConfigManager.Instance().GetProperties().DocCameraPath);
                isHandled = true;
            }
            else if (pMessage.Msg == (int)CommonConfiguration.BaseConfigManager.WM_UPDATEPROFILE)
            {
                // LParam is compared with this process's ID, and when they match the message is
                // left unhandled.
                if (Process.GetCurrentProcess().Id != (int)pMessage.LParam)
                {
                    // WParam is read as the ID of the person whose profile is reloaded.
                    uint pPersonId = (uint)(int)pMessage.WParam;
                    IPerson pPerson = SingletonRepository.ServiceManager.GetPersonManager().GetPersonByID(pPersonId);
                    CommonConfiguration.DTConfigManager.Instance().Reload();
                    CommonConfiguration.DTConfigManager.Instance().GetPersonProfileNew(pPerson);
                    AbstractProfiler pProfiler = pPerson.Profile.SelectedTool.Profile;
                    // The person's selected tool is refreshed with its own profiler so it picks up
                    // the reloaded profile.
                    pPerson.Profile.RefreshSelectedTool(pProfiler);
                    isHandled = true;
                }
            }
            else if (pMessage.Msg == (int)m_WMRegTooldraw)
            {
                IPerson zPerson = SingletonRepository.ServiceManager.GetPersonManager().GetMousePerson();                
                IntPtr refPtrToLParam = pMessage.LParam;
                // Every PBToolDraw message is marked handled whatever its LParam, but only 17
                // triggers an action and 18 or any other value does nothing.
                if (refPtrToLParam.ToInt32() != PB_MESSAGE_LPARAM_DRAWTOOL_EXCHANGE)
                {
                    if (pMessage.LParam.ToInt32() == PB_MESSAGE_LPARAM_MARKER_TO_POINTER)
                    {
                        zPerson.GuiCommandManager.GetCommand(GuiCommandType.PointerCommand).Execute();
                    }
                }

                isHandled = true;
            }
            else if (pMessage.Msg == WM_QUERYOPEN && Utility.IsCalibrationRunning())
            {
                // While calibration runs, a zero result refuses the restore, so the window stays
                // minimized.
                pMessage.Result = IntPtr.Zero;
                isHandled = true;
            }
            return isHandled;
        }
    }
}
