using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;

using GesturesAnalyser.GestureTypeAnalysers;
using GesturesAnalyser.Multitouch.Manipulation;
using static Win32Interop.Win32Types;

namespace GesturesAnalyser.GestureCandidate
{
  /// <summary>
  /// Represents a multi-touch gesture. Manipulations, drag
  /// </summary>
  class MultitouchGestureCandidate : GestureCandidateBase
  {
    #region declarations

    public delegate void ManipulationGestureEventHandler(object sender, ManipulationGestureEventArgs e);

    public event ManipulationGestureEventHandler ManipulationGesture;

    /// <summary>
    /// Ids (SystemIDs) of the touches which are involved into the manipulation
    /// </summary>
    private readonly List<int> m_manipulationTouchIds = new List<int>();

    /// <summary>
    /// Last known positions of the touches which are involved into the manipulation
    /// </summary>
    private readonly Dictionary<int, PointF> m_lastTouchPositions = new Dictionary<int, PointF>();

    #endregion declarations

    #region properties

    /// <summary>
    /// Manipulations processor that performs analyse of the touches and fires manipulations events
    /// </summary>
    public ManipulationProcessor ManipulationsProcessor { get; set; }

    /// <summary>
    /// Shows whether manipulation has begun or we are analysing it at the start time
    /// </summary>
    public bool IsActualManipulationStarted { get; set; }

    /// <summary>
    /// Max number of touches for manipulations
    /// </summary>
    public int MaxTouchesInManipulation { get; set; }

    #endregion properties

    #region ctors

    /// <summary>
    /// Ctor
    /// </summary>
    public MultitouchGestureCandidate(Guid gestureCandidateId)
      : base(gestureCandidateId)
    {
      InitManipulations();
    }

    #endregion ctors
    
    /// <summary>
    /// Inits manipulations
    /// </summary>
    private void InitManipulations()
    {
      // The processor is created per candidate, so each candidate's manipulation events are kept
      // separate.
      ManipulationsProcessor = new ManipulationProcessor(ProcessorManipulations.ALL);
      ManipulationsProcessor.ManipulationDelta += HandleManipulationDelta;
      ManipulationsProcessor.ManipulationCompleted += HandleManipulationCompleted;
    }

    /// <summary>
    /// Processes the ManipulationCompleted event
    /// </summary>
    private void HandleManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
    {
      ManipulationDeltaEventArgs deltaArgs =
        new ManipulationDeltaEventArgs(
          e.Location.X,
          e.Location.Y,
          0,
          0,
          1.0f,
          0,
          0,
          e.CumulativeTranslation.Width,
          e.CumulativeTranslation.Height,
          e.CumulativeScale,
          e.CumulativeExpansion,
          e.CumulativeRotation);
      ManipulationGestureEventArgs ea = new ManipulationGestureEventArgs(this, deltaArgs, true);
      // This raises the event with no null check, so it throws if no listener is attached.
      ManipulationGesture(sender, ea);
    }

    /// <summary>
    /// Processes the ManipulationDelta event
    /// </summary>
    private void HandleManipulationDelta(object sender, ManipulationDeltaEventArgs e)
    {
      ManipulationGestureEventArgs ea = new ManipulationGestureEventArgs(this, e, false);
      ManipulationGesture(sender, ea);
    }
        
    /// <summary>
    /// Adds a new touch and processes it with manipulations processor
    /// </summary>
    /// <param name="touch"></param>
    public override void AddNewTouch(TOUCHINPUT touch)
    {
      base.AddNewTouch(touch);

      //Are there touches for the manipulations left?
      if (CurStateSnapshot.Touches.Count > MaxTouchesInManipulation)
        return;

      ManipulationsProcessor.ProcessDown((UInt32)touch.dwID, new PointF(touch.x, touch.y));
      m_manipulationTouchIds.Add(touch.dwID);
      m_lastTouchPositions[touch.dwID] = new PointF(touch.x, touch.y);
    }

    /// <summary>
    /// Removes a touch and processes it with manipulations processor
    /// </summary>
    /// <param name="touch"></param>
    public override void RemoveTouch(TOUCHINPUT touch)
    {
      base.RemoveTouch(touch);

      // Only touches that were given to the processor get ProcessUp, which keeps its down/up calls
      // in pairs.
      if (m_manipulationTouchIds.Contains(touch.dwID))
        ManipulationsProcessor.ProcessUp((UInt32)touch.dwID, new PointF(touch.x, touch.y));
      
      m_manipulationTouchIds.Remove(touch.dwID);
      m_lastTouchPositions.Remove(touch.dwID);
    }

    /// <summary>
    /// Moves a touch and processes it with manipulations processor
    /// </summary>
    /// <param name="touch"></param>
    public override void MoveTouch(TOUCHINPUT touch)
    {
      // The base snapshot's touch positions are not updated here; the processor is told about
      // the move and the last known position is kept locally.
      if (m_manipulationTouchIds.Contains(touch.dwID))
      {
        m_lastTouchPositions[touch.dwID] = new PointF(touch.x, touch.y);
        ManipulationsProcessor.ProcessMove((UInt32)touch.dwID, new PointF(touch.x, touch.y));
      }
    }

    /// <summary>
    /// Some devices set WM_END gesture just on the first contact. Manipulation candidate looks in ManipulationsProcessor and see that device
    /// still maintain two touches, waits lift of the touches and then fires manipulationDelta event. Therefore fast swipe gets a pause about 250-400 ms
    /// This method corrects this by calling ManipulationProcessor.ProcessUp for all device touches
    /// </summary>
    public void CorrectManipulationEnd()
    {
      foreach (TOUCHINPUT touch in CurStateSnapshot.Touches)
      {
        if (m_manipulationTouchIds.Contains(touch.dwID))
        {
          ManipulationsProcessor.ProcessUp((UInt32)touch.dwID, m_lastTouchPositions[touch.dwID]);
        }
      }

      // After clearing, later up and move events for these touches no longer reach the processor.
      m_manipulationTouchIds.Clear();
      m_lastTouchPositions.Clear();
    }
  }
}
