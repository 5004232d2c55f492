/*
 * Event data carrying the new and previous page index, plus a settable Canceled flag that handlers
 * set to report back to the code that raised the event.
 */
using System;

namespace EldeVel.Model.Interface.Parameters
{
    public sealed class PageIndexChangedEventArgs : EventArgs
    {
        public PageIndexChangedEventArgs(int pCurrentIndex, int pOldIndex)
        {
            CurrentIndex = pCurrentIndex;
            OldIndex = pOldIndex;
        }

        public int CurrentIndex { get; private set; }
        public int OldIndex { get; private set; }

        public bool Canceled { get; set; }
    }
}
