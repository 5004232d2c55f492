/*
 * The contract shared by the multi-touch and limited analysers. Callers feed batches of touch
 * events with a time stamp, receive gestures through an event, force a reset, or stop tracking one
 * candidate.
 */
using System;
using System.Collections.Generic;
using GesturesAnalyser.GestureTypeAnalysers;
using GesturesAnalyser.GestureCandidate;
using static Win32Interop.Win32Types;

namespace GesturesAnalyser
{
    public interface IGesturesAnalyser
    {
        event EventHandler<GesturesEventArgs> Gestures;

        void Analyse(Dictionary<Guid, List<TOUCHINPUT>> groupedTouchDowns, List<TOUCHINPUT> ungroupedTouchDowns, List<TOUCHINPUT> touchUpMoves, long timeStamp);

        void ForceReset();

        void StopAnalysingCandidate(Guid gestureCandidateId);
    }
}
