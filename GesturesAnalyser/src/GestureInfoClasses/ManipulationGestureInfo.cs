/*
 * A gesture record for a local manipulation that carries the manipulation data. Its location is
 * read from that data.
 */
using System;
using GesturesAnalyser.GestureTypeAnalysers;
using System.Drawing;
using GesturesAnalyser.Multitouch.Manipulation;

namespace GesturesAnalyser.GestureInfoClasses
{
    public class ManipulationGestureInfo : GestureInfoBase
    {
        public ManipulationCompletedEventArgs ManipulationInfo { get; private set; }

        /// <summary>
        /// The setter discards its value, so Location always follows ManipulationInfo.Location
        /// whatever the base class assigns.
        /// </summary>
        public override PointF Location { get { return ManipulationInfo.Location; } protected set {} }

        public ManipulationGestureInfo(GestureTypeId gestureTypeId, Guid gestureCandidateId, bool isGestureCompleted, bool isStart, ManipulationCompletedEventArgs manipulationInfo) :
            base(gestureTypeId, gestureCandidateId, isGestureCompleted, isStart)
        {
            ManipulationInfo = manipulationInfo;
        }        
    }
}
