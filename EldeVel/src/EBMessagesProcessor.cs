using System;
using System.Collections.Generic;
using System.Drawing;
using EldeVel.Controller.Multitouch;
using EldeVel.Model.Interface;
using EldeVel.Model.SingletonRepository;
using EldeVel.Utility;
using Win32Interop;
using TOUCHINPUT = Win32Interop.Win32Types.TOUCHINPUT;

namespace EldeVel
{
    /// <summary>
    /// The main program's tablet and touch processor: it registers the full-screen form with the
    /// messages manager window and hands finger touches to the gestures analyser in world
    /// coordinates.
    /// </summary>
    public sealed class EBMessagesProcessor : MessagesProcessor
    {
        private const string MessagesManagerClass = "313DF2A5-4439-4bd9-A9CF-4EAF8FA45EAA";

        public EBMessagesProcessor(IntPtr hWnd) : base(hWnd) { }

        protected override bool AllowFingerToolPalette()
        {
            return true;
        }

        public override bool ProcessByGesturesAnalyzer(TouchState touchState)
        {
            IController controller = ServiceManager.GetController();
            if (!controller.IsManipulationsAllowed)
                return false;
            TOUCHINPUT input = (TOUCHINPUT)touchState.CurrentTouchInput.Value.Clone();
            Point world = touchState.WorldLocation.Value;
            input.x = world.X;
            input.y = world.Y;
            var ungrouped = new List<TOUCHINPUT>();
            var grouped = new Dictionary<Guid, List<TOUCHINPUT>>();
            var moves = new List<TOUCHINPUT>();
            if (input.IsDownEvent && controller.ActiveView.Contains(world))
            {
                if (touchState.HitTargetID.HasValue && touchState.HitTargetID != Guid.Empty)
                    grouped.Add(touchState.HitTargetID.Value, new List<TOUCHINPUT> { input });
                else
                    ungrouped.Add(input);
            }
            else
                moves.Add(input);
            m_gesturesAnalyser.Analyse(grouped, ungrouped, moves, input.dwTime);
            return true;
        }

        /// <summary>True asks the registration worker to try again: the manager window isn't there yet.</summary>
        public override bool RegisterAsListener()
        {
            IntPtr manager = User32.FindWindow(MessagesManagerClass, null);
            if (manager == IntPtr.Zero)
            {
                System.Threading.Thread.Sleep(1000);
                return true;
            }
            if (m_hWnd != IntPtr.Zero)
                User32.PostMessage((int)manager, WM_REGLISTENER, (IntPtr)1, (int)m_hWnd);
            return false;
        }

        public override void UnregisterListener()
        {
            IntPtr manager = User32.FindWindow(MessagesManagerClass, null);
            if (manager != IntPtr.Zero && m_hWnd != IntPtr.Zero)
                User32.PostMessage((int)manager, WM_UNREGLISTENER, (IntPtr)1, (int)m_hWnd);
        }

        protected override bool IsOverDrawableArea(Point location)
        {
            return ServiceManager.GetController().ActiveView.Contains(location);
        }
    }
}
