/*
 * The public entry point. It picks the multi-touch analyser when the operating system supports
 * touch and the limited analyser otherwise, then forwards every call to it. Gestures raised by the
 * chosen analyser are raised again through the facade's own event, keeping the original sender.
 * The parameterless constructor assumes touch is not supported.
 */
using System;
using System.Collections.Generic;
using GesturesAnalyser.GestureTypeAnalysers;
using GesturesAnalyser.GestureCandidate;
using static Win32Interop.Win32Types;
using System.Runtime.CompilerServices;

namespace GesturesAnalyser
{    
    public class GesturesAnalyserFacade : IGesturesAnalyser
    {
        private readonly IGesturesAnalyser m_gesturesAnalyser;

        public GesturesAnalyserFacade():this(false){}
        public GesturesAnalyserFacade(bool IsOSTouchable)
        {
            if (IsOSTouchable)
            {
                m_gesturesAnalyser = new MultiTouchGesturesAnalyser();
            }
            else
            {
                m_gesturesAnalyser = new LimitedGesturesAnalyser();
            }
            // Subscribing here, once for the facade's lifetime, routes every gesture batch from
            // the inner analyser to the facade's subscribers.
            m_gesturesAnalyser.Gestures += HandleGesturesFromAnalyser;
        }

        private EventHandler<GesturesEventArgs> m_gesturesEventHandler;
        public event EventHandler<GesturesEventArgs> Gestures
        {
            // Synchronized accessors lock the instance, so concurrent subscribe and unsubscribe
            // calls cannot lose a handler.
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            add { m_gesturesEventHandler += value; }
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            remove { m_gesturesEventHandler -= value; }
        }

        /// <summary>
        /// Touch-downs arrive already split into candidate groups keyed by Guid plus ungrouped
        /// touches, while up and move events come in one list.
        /// </summary>
        public void Analyse(Dictionary<Guid, List<TOUCHINPUT>> groupedTouchDowns, List<TOUCHINPUT> ungroupedTouchDowns, List<TOUCHINPUT> touchUpMoves, long timeStamp)
        {
            m_gesturesAnalyser.Analyse(groupedTouchDowns, ungroupedTouchDowns, touchUpMoves, timeStamp);
        }        

        private void HandleGesturesFromAnalyser(object sender, GesturesEventArgs e)
        {
            // The sender passed on is the inner analyser, not the facade.
            EventHandler<GesturesEventArgs> handler = m_gesturesEventHandler;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        public void ForceReset()
        {
            m_gesturesAnalyser.ForceReset();
        }

        public void StopAnalysingCandidate(Guid gestureCandidateId)
        {
            m_gesturesAnalyser.StopAnalysingCandidate(gestureCandidateId);
        }

    }
}
