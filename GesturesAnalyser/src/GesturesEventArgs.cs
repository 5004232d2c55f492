/*
 * Event arguments that carry all the gestures delivered in one notification to Gestures
 * subscribers.
 */
using System;
using System.Collections.Generic;
using GesturesAnalyser.GestureInfoClasses;

namespace GesturesAnalyser
{
    public class GesturesEventArgs : EventArgs
    {
        public GesturesEventArgs(List<GestureInfoBase> gesturesInfo)
        {
            GesturesInfo = gesturesInfo;
        }
        public List<GestureInfoBase> GesturesInfo { get; private set; }
    }
}
