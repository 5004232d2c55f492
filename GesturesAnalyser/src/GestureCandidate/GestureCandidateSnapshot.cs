/*
 * Holds the touches of one gesture candidate at a moment, together with a time stamp. It can
 * deep-copy itself and find touches by contact ID.
 */
using System.Collections.Generic;
using static Win32Interop.Win32Types;

namespace GesturesAnalyser.GestureCandidate
{
    internal class GestureCandidateSnapshot : System.ICloneable
    {
        public List<TOUCHINPUT>  Touches { set; get;}
        public long TimeStamp { set; get; }

        public GestureCandidateSnapshot()
        {
            Touches = new List<TOUCHINPUT>();
            TimeStamp = 0;
        }

        #region ICloneable Members

        /// <summary>
        /// Builds a new list and creates a new TOUCHINPUT for each entry, copying every field, so
        /// the copy shares neither the list nor its entries with the original.
        /// </summary>
        public object Clone()
        {
            GestureCandidateSnapshot result = new GestureCandidateSnapshot();
            result.Touches = new List<TOUCHINPUT>();

            foreach (TOUCHINPUT input in Touches)
            {
                TOUCHINPUT resInput = new TOUCHINPUT();
                resInput.cxContact = input.cxContact;
                resInput.cyContact = input.cyContact;
                resInput.dwExtraInfo = input.dwExtraInfo;
                resInput.dwFlags = input.dwFlags;
                resInput.dwID = input.dwID;
                resInput.dwMask = input.dwMask;
                resInput.dwTime = input.dwTime;
                resInput.hSource = input.hSource;
                resInput.x = input.x;
                resInput.y = input.y;
                
                result.Touches.Add(resInput);
            }
            result.TimeStamp = TimeStamp;

            return result;
        }

        #endregion

        /// <summary>
        /// A linear scan returns the index of the first touch whose dwID matches. It returns -1
        /// when the ID is absent, which is always the case for an empty list.
        /// </summary>
        public int GetTouchIndex(int touchId)
        {
            int i = 0;
            while (i < Touches.Count && touchId != Touches[i].dwID) ++i;
            if (i == Touches.Count) return -1;
            else return i;
        }

        /// <summary>
        /// Any non-negative index from GetTouchIndex counts as present.
        /// </summary>
        public bool ContainsTouch(int touchId)
        {
            return (GetTouchIndex(touchId) != -1);
        }
    }
}
