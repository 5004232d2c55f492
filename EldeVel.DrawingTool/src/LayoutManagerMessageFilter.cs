/*
 * Filters thread messages before dispatch. Layout request and response messages addressed to the
 * window registered as LayoutWindowType.All are resent to the WhiteBoard window and then
 * swallowed. Every other message, system commands included, continues normally.
 */
using System;
using System.Windows.Forms;
using EldeVel.Utility.LayoutManager;
using Win32Interop;


namespace EldeVel.DrawingTool
{
    internal sealed class LayoutManagerMessageFilter : IMessageFilter
    {
        /// <summary>
        /// Returning true stops further dispatch of the message. The layout message ids come from a
        /// LayoutMessenger instance and are compared as ints.
        /// </summary>
        public bool PreFilterMessage(ref Message pMessage)
        {
            bool isFiltered = false;
            if (pMessage.Msg == Win32Constants.WM_SYSCOMMAND)
            {
                isFiltered = HandleSystemCommand(pMessage);
            }
            else if (pMessage.Msg == (int)new LayoutMessenger().RequestLayoutMsg)
            {
                isFiltered = HandleRequestLayoutMessage(pMessage);
            }
            else if (pMessage.Msg == (int)new LayoutMessenger().ResponseLayoutMsg)
            {
                isFiltered = HandleResponseLayoutMessage(pMessage);
            }

            return isFiltered;
        }

        private IntPtr GetWindowHandle(LayoutWindowType pType)
        {
            return WindowsRegister.Instance.GetWindow(pType).Handle;
        }

        private bool HandleRequestLayoutMessage(Message pMessage)
        {
            bool isHandled = false;
            if (IsMessageToWindow(LayoutWindowType.All, pMessage))
            {
                SendMessage(LayoutWindowType.WhiteBoard, pMessage);
                isHandled = true;
            }
            return isHandled;
        }

        private bool HandleResponseLayoutMessage(Message pMessage)
        {
            bool isHandled = false;
            // SendMessage is synchronous, so the whiteboard window has processed the message
            // before the filter reports it handled.
            if (IsMessageToWindow(LayoutWindowType.All, pMessage))
            {
                SendMessage(LayoutWindowType.WhiteBoard, pMessage);
                isHandled = true;
            }
            return isHandled;
        }

        /// <summary>
        /// This always returns false, so system commands reach their window unchanged.
        /// </summary>
        private bool HandleSystemCommand(Message pMessage)
        {
            bool isHandled = false;
            int wParam = pMessage.WParam.ToInt32();

            return isHandled;
        }

        private bool IsMessageToWindow(LayoutWindowType pType, Message pMessage)
        {
            // The target handle is looked up from WindowsRegister on every call.
            return (pMessage.HWnd == GetWindowHandle(pType));
        }

        private void SendMessage(LayoutWindowType pType, Message pMessage)
        {
            User32.SendMessage(GetWindowHandle(pType), pMessage.Msg, pMessage.WParam, pMessage.LParam);
        }
    }
}
