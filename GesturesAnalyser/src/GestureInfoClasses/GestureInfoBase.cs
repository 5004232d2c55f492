using System;
using System.Drawing;

using GesturesAnalyser.GestureTypeAnalysers;

namespace GesturesAnalyser.GestureInfoClasses
{
  /// <summary>
  /// Stores the common gesture information for joint manipulations
  /// </summary>
  public abstract class GestureInfoBase
  {
    /// <summary>
    /// Gesture location
    /// </summary>
    public abstract PointF Location { get; protected set; }

    /// <summary>
    /// Sets common fields. Should be called from subclasses
    /// </summary>
    /// <param name="gestureTypeId"></param>
    /// <param name="gestureCandidateId"></param>
    protected GestureInfoBase(GestureTypeId gestureTypeId, Guid gestureCandidateId, bool isGestureCompleted, bool isStart)
    {
      TypeId = gestureTypeId;
      GestureCandidateId = gestureCandidateId;
      IsCompleted = isGestureCompleted;
      IsStart = isStart;
    }
    
    /// <summary>
    /// Type of gesture which triggers raixed event
    /// </summary>
    public GestureTypeId TypeId { get; private set; }

    /// <summary>
    /// Id of the gesture candidate so client software can distil events from the different sources
    /// </summary>
    public Guid GestureCandidateId { get; private set; }

    /// <summary>
    /// Shows whether the gesture that occured is completed
    /// </summary>
    public bool IsCompleted { get; private set; }

    /// <summary>
    /// Shows whether the gesture that occured is started
    /// Note: intermediate gestures cannot be start
    /// </summary>
    public bool IsStart { get; private set; }
  }

  /// <summary>
  /// Gesture params for static gestures such as press-and-hold, tap..
  /// </summary>
  public class StaticalGestureInfo : GestureInfoBase
  {
    /// <summary>
    /// Location is the gesture point taken from the touch-down position given by the analyser.
    /// </summary>
    public override PointF Location { get; protected set; }
  
    public StaticalGestureInfo(GestureTypeId gestureTypeId, Guid gestureCandidateId, bool isGestureCompleted, PointF gesturePos)
      : base(gestureTypeId, gestureCandidateId, isGestureCompleted, true)
    {
      Location = gesturePos;
    }
  }
}
