/*
 * A multi-touch analyser whose candidates report manipulations through one shared
 * ManipulationsFilter, with the filtered results delivered as gestures. Each new candidate is
 * attached to the gesture-type analysers and to the filter. Filtered gestures are raised at once
 * when analysing has finished; otherwise they are queued in the base class's occurred-gestures
 * list. Reset ends every running manipulation before all candidates are dropped.
 */
using System;
using System.Collections.Generic;
using GesturesAnalyser.GestureTypeAnalysers;
using GesturesAnalyser.GestureCandidate;
using static Win32Interop.Win32Types;
using GesturesAnalyser.GestureInfoClasses;
using GesturesAnalyser.Multitouch.Manipulation;

namespace GesturesAnalyser
{
    internal sealed class MultiTouchGesturesAnalyser : GesturesAnalyserBase
    {
        private readonly ManipulationsFilter m_manipulationsFilter;

        public MultiTouchGesturesAnalyser()
        {
            m_manipulationsFilter = new ManipulationsFilter();
            m_manipulationsFilter.ManipulationNotify += ReceiveManipulationInfo;
            m_analysers.Add(new PressAndHoldAnalyser());
        }

        /// <summary>
        /// Detaches the candidate from every gesture-type analyser, so none of them keeps state for
        /// it.
        /// </summary>
        protected override void StopAnalysingStaticGesturesForCandidate(GestureCandidateBase touchGroup)
        {
            foreach (var analyser in m_analysers)
            {
                analyser.RemoveGestureCandidate(touchGroup);
            }
        }

        protected override GestureCandidateBase CreateGestureCandidate(Guid gestureCandidateId)
        {
            MultitouchGestureCandidate candidate = new MultitouchGestureCandidate(gestureCandidateId);
            AttachCandidateToGestureAnalysers(candidate);
            // Every candidate feeds the same filter, which tracks the started state per candidate
            // through its IsActualManipulationStarted flag.
            candidate.ManipulationGesture += m_manipulationsFilter.ProcessManipulationGesture;
            // The candidate that collects ungrouped touches is limited to one touch in a
            // manipulation. Grouped candidates have no practical limit.
            if (gestureCandidateId == m_idForUngroupedTouches)
            {
                candidate.MaxTouchesInManipulation = 1;
            }
            else
            {
                candidate.MaxTouchesInManipulation = Int32.MaxValue;
            }
            return candidate;
        }
        
        private void ReceiveManipulationInfo(GestureTypeId gestureType, Guid targetId, bool isCompleted, bool isStart, ManipulationCompletedEventArgs eventArgs)
        {
            List<GestureInfoBase> gestures = new List<GestureInfoBase>();
            GestureInfoBase info = new ManipulationGestureInfo(gestureType, targetId, isCompleted, isStart, eventArgs);
            gestures.Add(info);
            // While analysing is still running, gestures are held back, so manipulation reports
            // join the other gestures found in the same pass.
            if (m_isAnalysingFinished)
            {
                InvokeGesturesEvent(gestures);
            }
            else
            {
                m_occuredGestures.AddRange(gestures);                
            }
        }

        private void ForceLocalManipulationsEnd()
        {
            foreach (MultitouchGestureCandidate candidate in m_gestureCandidates.Values)
            {
                candidate.CorrectManipulationEnd();
            }
        }

        protected override void Reset()
        {
            // Manipulations are ended while the candidates are still in the map. The base Reset
            // clears the map, so running it first would leave nothing to end.
            ForceLocalManipulationsEnd();
            base.Reset();
        }
    }
}
