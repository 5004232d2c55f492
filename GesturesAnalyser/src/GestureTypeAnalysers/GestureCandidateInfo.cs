/*
 * What a gesture-type analyser keeps about one gesture candidate between passes.
 */
using System;
using static Win32Interop.Win32Types;

namespace GesturesAnalyser.GestureTypeAnalysers
{
    internal class GestureCandidateInfo
    {
        public GestureCandidateInfo(Guid id)
        {
            Id = id;
        }

        public Guid Id { get; private set; }
        public TOUCHINPUT? InitialTouchState { get; set; }
        public TOUCHINPUT? PreviousTouchState { get; set; }
        public TOUCHINPUT? CurrentTouchState { get; set; }
        public bool IsGestureStarted { get; set; }
        public bool IsStart { get; set; }
        /// <summary>Time stamp of the pass in which the touch went down</summary>
        public long TouchTime { get; set; }
    }
}
