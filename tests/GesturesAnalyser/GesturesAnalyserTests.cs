using System;
using System.Collections.Generic;
using GesturesAnalyser;
using GesturesAnalyser.GestureInfoClasses;
using GesturesAnalyser.GestureTypeAnalysers;
using static Win32Interop.Win32Constants;
using static Win32Interop.Win32Types;
using Xunit;

namespace GesturesAnalyser.Tests
{
    // Touches go in one at a time, the way the controller's DTMessagesProcessor feeds the analyser:
    // a down under its hit target's id, a move or an up in the up/move list, stamped with dwTime.
    public class GesturesAnalyserTests
    {
        private readonly GesturesAnalyserFacade m_analyser = new GesturesAnalyserFacade(true);
        private readonly List<GestureInfoBase> m_gestures = new List<GestureInfoBase>();

        public GesturesAnalyserTests()
        {
            m_analyser.Gestures += (s, e) => m_gestures.AddRange(e.GesturesInfo);
        }

        private void Send(TouchEventFlags flags, int x, int y, int time, Guid target)
        {
            var touch = new TOUCHINPUT { dwID = 7, dwFlags = flags, x = x, y = y, dwTime = time };
            var grouped = new Dictionary<Guid, List<TOUCHINPUT>>();
            var ungrouped = new List<TOUCHINPUT>();
            var moves = new List<TOUCHINPUT>();
            if (touch.IsDownEvent && target != Guid.Empty) grouped.Add(target, new List<TOUCHINPUT> { touch });
            else if (touch.IsDownEvent) ungrouped.Add(touch);
            else moves.Add(touch);
            m_analyser.Analyse(grouped, ungrouped, moves, touch.dwTime);
        }

        [Fact]
        public void FingerDraggedOverObjectIsPanOfThatObject()
        {
            Guid target = Guid.NewGuid();
            Send(TouchEventFlags.Down, 100, 100, 0, target);
            Send(TouchEventFlags.Move, 140, 90, 50, target);
            Send(TouchEventFlags.Up, 140, 90, 100, target);

            Assert.Equal(2, m_gestures.Count);
            foreach (ManipulationGestureInfo info in m_gestures)
            {
                Assert.Equal(GestureTypeId.G_LOCAL_MANIPULATION, info.TypeId);
                Assert.Equal(target, info.GestureCandidateId);
                Assert.Equal(40f, info.ManipulationInfo.CumulativeTranslation.Width);
                Assert.Equal(-10f, info.ManipulationInfo.CumulativeTranslation.Height);
                Assert.Equal(1f, info.ManipulationInfo.CumulativeScale);
            }
            Assert.True(m_gestures[0].IsStart && !m_gestures[0].IsCompleted);
            Assert.True(m_gestures[1].IsCompleted);
        }

        // The second row holds past the maximum hold time, though within it plus the animation
        // time, and jitters just before the lift.
        [Theory]
        [InlineData(1500, 2200)]
        [InlineData(6200, 6300)]
        public void FingerHeldStillIsPressAndHoldOnLift(int moveTime, int upTime)
        {
            Send(TouchEventFlags.Down, 200, 300, 1000, Guid.Empty);
            Send(TouchEventFlags.Move, 203, 301, moveTime, Guid.Empty);
            Send(TouchEventFlags.Up, 203, 301, upTime, Guid.Empty);

            GestureInfoBase info = Assert.Single(m_gestures);
            Assert.Equal(GestureTypeId.G_PRESS_AND_HOLD, info.TypeId);
            Assert.True(info.IsCompleted);
            Assert.Equal(200f, info.Location.X);
            Assert.Equal(300f, info.Location.Y);
        }
    }
}
