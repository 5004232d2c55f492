/*
 * Decides which manipulation updates from gesture candidates reach subscribers as
 * local-manipulation gestures. Until a candidate's manipulation has started, an update is
 * forwarded only when its cumulative translation, scale or rotation reaches a threshold. That
 * update is flagged as the start and marks the candidate as started. After that, every update with
 * a non-empty delta is forwarded, and completion clears the started flag and is forwarded as the
 * last update.
 */
using System;
using GesturesAnalyser.GestureTypeAnalysers;
using System.Drawing;
using GesturesAnalyser.Multitouch.Interop;
using System.Runtime.InteropServices;
using GesturesAnalyser.Multitouch.Manipulation;
using System.Runtime.CompilerServices;

namespace GesturesAnalyser
{
    internal class ManipulationsFilter
    {
        /// <summary>
        /// Subscribers receive the gesture type, the candidate's Id, whether the manipulation
        /// completed, whether this is its first report, and the event data itself.
        /// </summary>
        public delegate void ManipulationNotifyDelegate(GestureTypeId gestureType, Guid targetId, bool isCompleted, bool isStart, ManipulationCompletedEventArgs eventArgs);
        private ManipulationNotifyDelegate m_manipulationNotify;
        public event ManipulationNotifyDelegate ManipulationNotify
        {
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            add { m_manipulationNotify += value; }
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            remove { m_manipulationNotify -= value; }
        }

        public void ProcessManipulationGesture(object sender, ManipulationGestureEventArgs e)
        {            
            // A started candidate skips the threshold test, so small movements keep flowing once a
            // manipulation is under way.
            if (e.GestureCandidate.IsActualManipulationStarted)
            {
                if (e.IsManipulationCompleted)
                {
                    // The flag is cleared before notifying, so any later update for this candidate
                    // has to pass the thresholds again to count as a new start.
                    e.GestureCandidate.IsActualManipulationStarted = false;
                    m_manipulationNotify(GestureTypeId.G_LOCAL_MANIPULATION, e.GestureCandidate.Id, e.IsManipulationCompleted, false, e);
                }
                else if ((e.TranslationDelta != SizeF.Empty) || (e.ScaleDelta != 1.0f) || (e.RotationDelta != 0.0f))
                {
                    // Updates whose deltas are all neutral (no translation, scale 1, rotation 0)
                    // fall through without a report.
                    m_manipulationNotify(GestureTypeId.G_LOCAL_MANIPULATION, e.GestureCandidate.Id, e.IsManipulationCompleted, false, e);
                }
                // Returning here keeps an already started candidate from being flagged as a start
                // a second time.
                return;
            }

            // Either axis alone can pass the test. For example, a cumulative move of (3, -10)
            // qualifies because its height magnitude reaches 10.
            Boolean translationGreaterThanThreshold = (Math.Abs(e.CumulativeTranslation.Height) >= GesturesAnalyserConstants.TRANSLATION_THRESHOLD)
                || (Math.Abs(e.CumulativeTranslation.Width) >= GesturesAnalyserConstants.TRANSLATION_THRESHOLD);
            // Scale is measured as its distance from 1.0, so both shrinking to 0.85 and growing to
            // 1.2 pass the 0.1 threshold.
            Boolean scaleGreaterThanThreshold = Math.Abs(e.CumulativeScale - 1.0f) >= GesturesAnalyserConstants.SCALE_THRESHOLD;
            Boolean rotationGreaterThanThreshold = Math.Abs(e.CumulativeRotation) >= GesturesAnalyserConstants.ROTATION_THRESHOLD;

            if (scaleGreaterThanThreshold || translationGreaterThanThreshold || rotationGreaterThanThreshold)
            {
                // The candidate is marked before notifying, so updates that arrive after this one
                // take the started branch above.
                e.GestureCandidate.IsActualManipulationStarted = true;                
                m_manipulationNotify(GestureTypeId.G_LOCAL_MANIPULATION, e.GestureCandidate.Id, e.IsManipulationCompleted, true, e);
            }
        }
    }
}
