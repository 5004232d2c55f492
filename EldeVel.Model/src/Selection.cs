/*
 * Keeps an ordered, null-free list of selected drawing objects and exposes it as an IList, raising
 * SelectionChanged after each change unless notifications are batched. BeginUpdate and EndUpdate
 * keep a nesting count under a lock. A change made while the count is above zero only sets a
 * pending flag, and the event fires once when the last EndUpdate(true) brings the count back to
 * zero. The IsCaptured flag is pushed down to the items, and the removal paths clear it on items
 * leaving a captured selection. The aggregate queries fold item properties, and CreateCopyDeeply
 * clones items while carrying audio link data into the clones, including inside groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using EldeVel.Model.Drawn;
using EldeVel.Utility;
using System.Collections;
using EldeVel.Model.Abstractions;

namespace EldeVel.Model
{
    /// <summary>
    /// Represents selection of objects - objects which are selected by user
    /// </summary>
    public sealed class Selection : IList<ObjectWithProperties>
    {
        #region private member

        /// <summary>
        /// Backing list. Items are held as references, so the copy constructor and CopyTo put the
        /// same objects into a second selection rather than clones.
        /// </summary>
        private readonly List<ObjectWithProperties> m_Selection;
        /// <summary>
        /// Nesting depth of BeginUpdate calls; SelectionChanged is raised only while this is zero.
        /// </summary>
        private int m_BeginUpdateCount;
        /// <summary>
        /// Set when a change happens during a batch, so EndUpdate knows a deferred event is owed.
        /// </summary>
        private bool m_HasSelectionChanges;
        /// <summary>
        /// Last value given to IsCaptured; it also decides whether removals reset the item's own
        /// flag.
        /// </summary>
        private bool m_isCaptured;
        #endregion

        #region constructor

        public Selection()
        {
            m_Selection = new List<ObjectWithProperties>();
            MousePressedFigure = null;
            m_HasSelectionChanges = false;
            IsSelectionForTxtRecognition = false;
            ID = Guid.NewGuid();
        }

        /// <summary>
        /// Shallow copy: takes the same item references, the pressed figure and the pending-change
        /// flag, but gets a fresh ID and starts with a zero update count and an uncaptured state.
        /// </summary>
        public Selection(Selection sourceSelection)
        {
            m_Selection = new List<ObjectWithProperties>();
            m_Selection.AddRange(sourceSelection.m_Selection);
            MousePressedFigure = sourceSelection.MousePressedFigure;
            m_HasSelectionChanges = sourceSelection.m_HasSelectionChanges;
            IsSelectionForTxtRecognition = sourceSelection.IsSelectionForTxtRecognition;
            ID = Guid.NewGuid();
        }
        #endregion

        #region public property

        /// <summary>
        /// define if this selection is created for txt recognition
        /// </summary>
        public bool IsSelectionForTxtRecognition
        {
            get;
            set;
        }

        /// <summary>
        /// Get/Set pressed figure
        /// In the cas of group the figure would be the group
        ///</summary>
        public ObjectWithProperties MousePressedFigure
        {
            get;
            set;
        }

        public int Count
        {
            get
            {
                return m_Selection.Count;
            }
        }


        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Selection ID. Used for text recognitio thread safety. No semantical meaning
        /// </summary>
        public Guid ID
        {
            get; private set;
        }
        /// <summary>
        /// Setting it writes the same flag to every current item; items added afterwards are not
        /// touched by this setter.
        /// </summary>
        public bool IsCaptured
        {
            get
            {
                return m_isCaptured;
            }
            set
            {
                m_isCaptured = value;
                foreach (ObjectWithProperties obj in m_Selection)
                {
                    obj.IsCaptured = value;
                }
            }
        }


        /// <summary>
        /// gets or sets an item of selection
        /// </summary>
        public ObjectWithProperties this[int index]
        {
            get
            {
                return m_Selection[index];
            }
            // Replacing an item uncaptures the outgoing one when the selection is captured, but
            // leaves the incoming item's flag as it is and raises no SelectionChanged.
            set
            {
                var prevValue = m_Selection[index];
                if (IsCaptured)
                {
                    prevValue.IsCaptured = false;
                }

                m_Selection[index] = value;
            }
        }

        /// <summary>
        /// True when every item allows moving; an empty selection yields true.
        /// </summary>
        public bool IsAllowMove
        {
            get
            {
                foreach (ObjectWithProperties obj in this)
                {
                    if (!obj.IsAllowMove)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Reports the greatest LockMode value among the items, starting from None, so an empty
        /// selection reports None. Example: items with None and a higher mode report the higher
        /// one.
        /// </summary>
        public LockMode CommonLockMode
        {
            get
            {
                var lockMode = LockMode.None;

                foreach (ObjectWithProperties obj in this)
                {
                    if (obj.LockMode > lockMode)
                    {
                        lockMode = obj.LockMode;
                    }
                }

                return lockMode;
            }
        }
        #endregion

        #region events

        public event EventHandler SelectionChanged;
        #endregion

        #region private methods

        /// <summary>
        /// Runs under the instance lock. With no open batch it raises the event and clears the
        /// pending flag; inside a batch it only records that a change is pending. The handler is
        /// copied to a local first so that an unsubscription between the check and the call cannot
        /// leave it null.
        /// </summary>
        private void OnSelectionChanged()
        {
            lock (this)
            {
                if (m_BeginUpdateCount == 0)
                {
                    var selectionChanged = SelectionChanged;
                    if (selectionChanged != null)
                    {
                        selectionChanged(this, EventArgs.Empty);
                    }
                    m_HasSelectionChanges = false;
                }
                else
                {
                    m_HasSelectionChanges = true;
                }
            }
        }
        #endregion

        #region public methods

        /// <summary>
        /// temporary disables notification about selection changes
        /// </summary>
        public void BeginUpdate()
        {
            lock (this)
            {
                m_BeginUpdateCount++;
            }
        }

        /// <summary>
        /// unlocks OnSelectionChanged event
        /// </summary>
        /// <param name="doUpdate">if this is true and there were changes in selection, event OnSelectionChanged is called</param>
        public void EndUpdate(bool doUpdate)
        {
            // Decrements the nesting count; extra calls with a zero count do nothing. The lock is
            // reentrant, so calling OnSelectionChanged while holding it is allowed.
            lock (this)
            {
                if (m_BeginUpdateCount > 0)
                {
                    m_BeginUpdateCount--;

                    // Returning here keeps the pending flag set, so a later EndUpdate(true) that
                    // closes the outermost batch still fires. Example: BeginUpdate twice, Add,
                    // then EndUpdate(false) leaves the count at 1 with a change pending;
                    // EndUpdate() then brings the count to 0 and raises the event once.
                    if (!doUpdate)
                    {
                        return;
                    }

                    if (m_BeginUpdateCount == 0 && m_HasSelectionChanges)
                    {
                        OnSelectionChanged();
                    }
                }
            }
        }

        public void EndUpdate()
        {
            EndUpdate(true);
        }

        /// <summary>
        /// Checks the whole collection before adding anything, so a null element leaves the
        /// selection unchanged. The collection is enumerated twice, and one event covers the whole
        /// batch.
        /// </summary>
        public void AddRange(IEnumerable<ObjectWithProperties> collection)
        {
            foreach (ObjectWithProperties owp in collection)
            {
                if (owp == null)
                    throw new ArgumentNullException("collection", "Selection should not contains null objects.");
            }
            m_Selection.AddRange(collection);
            OnSelectionChanged();
        }

        /// <summary>
        /// Order-sensitive comparison using Equals at each position; the argument must not be null.
        /// </summary>
        public bool IsContentEqualsTo(Selection pSelection)
        {
            if (pSelection.Count != this.Count)
                return false;

            for (int i = 0; i < this.Count; i++)
            {
                if (!this[i].Equals(pSelection[i]))
                    return false;
            }

            return true;
        }



        #region interface implementation
        public IEnumerator<ObjectWithProperties> GetEnumerator()
        {
            return m_Selection.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    
        public void Add(ObjectWithProperties item)
        {
            if (item == null)
                throw new ArgumentNullException("item", "Selection should not contains null objects.");
            m_Selection.Add(item);
            OnSelectionChanged();
        }

        /// <summary>
        /// Adds without raising SelectionChanged and without touching the capture flag.
        /// </summary>
        public void AddSilent(ObjectWithProperties item)
        {
            if (item == null)
                throw new ArgumentNullException("item", "Selection should not contains null objects.");
            m_Selection.Add(item);
        }

        /// <summary>
        /// When the selection is already empty it does nothing and raises no event.
        /// </summary>
        public void Clear()
        {
            if (m_Selection.Count > 0)
            {
                if (IsCaptured)
                {
                    foreach (ObjectWithProperties obj in m_Selection)
                    {
                        obj.IsCaptured = false;
                    }
                }

                m_Selection.Clear();
                OnSelectionChanged();
            }

        }

        public bool Contains(ObjectWithProperties item)
        {
            return m_Selection.Contains(item);
        }

        public void CopyTo(ObjectWithProperties[] array, int arrayIndex)
        {
            m_Selection.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Appends this selection's items to the target's backing list without clearing the target
        /// and without raising the target's SelectionChanged.
        /// </summary>
        public void CopyTo(Selection selection)
        {
            int selectionCount = m_Selection.Count;
            selection.m_Selection.AddRange(m_Selection.GetRange(0, selectionCount));
        }

        /// <summary>
        /// Clears the capture flag only on an item actually removed from a captured selection; the
        /// event is raised whether or not the item was found.
        /// </summary>
        public bool Remove(ObjectWithProperties item)
        {
            bool removed = m_Selection.Remove(item);
            if (IsCaptured)
            {
                if (removed)
                {
                    item.IsCaptured = false;
                }
            }

            OnSelectionChanged();
            return removed;
        }

        /// <summary>
        /// Same as Remove, but leaves the item's capture flag as it is.
        /// </summary>
        public bool RemoveWithoutUncapturing(ObjectWithProperties item)
        {
            bool removed = m_Selection.Remove(item);
            OnSelectionChanged();
            return removed;
        }

        /// <summary>
        /// Same as Remove, but raises no SelectionChanged.
        /// </summary>
        public bool RemoveSilent(ObjectWithProperties item)
        {
            bool removed = m_Selection.Remove(item);
            if (IsCaptured)
            {
                if (removed)
                {
                    item.IsCaptured = false;
                }
            }

            return removed;
        }

        public int IndexOf(ObjectWithProperties item)
        {
            return m_Selection.IndexOf(item);
        }

        public void Insert(int index, ObjectWithProperties item)
        {
            m_Selection.Insert(index, item);
            OnSelectionChanged();
        }

        /// <summary>
        /// Reads the item before removing it so its capture flag can be cleared; an out-of-range
        /// index throws at that read, before anything changes.
        /// </summary>
        public void RemoveAt(int index)
        {
            var removed = m_Selection[index];

            if (IsCaptured)
            {
                removed.IsCaptured = false;
            }

            m_Selection.RemoveAt(index);
            OnSelectionChanged();
        }
        #endregion

        /// <summary>
        /// Order-insensitive comparison by ID. After the counts match, each item here must find an
        /// item with the same ID somewhere in the other selection, a nested scan of count times
        /// count steps.
        /// </summary>
        public bool EqualsObjects(Selection otherSelection)
        {
            if (otherSelection == null)
                return false;
            if (Count != otherSelection.Count)
                return false;

            foreach (ObjectWithProperties owp in this)
            {
                bool isINOtherSelection = false;
                foreach (ObjectWithProperties otherOWP in otherSelection)
                {
                    if (owp.ID == otherOWP.ID)
                    {
                        isINOtherSelection = true;
                        break;
                    }
                }
                if (!isINOtherSelection)
                    return false;
            }
            return true;
        }

        public bool ContainsMediaObjects()
        {
            foreach (ObjectWithProperties owp in this)
            {
                if (owp.ContainsMediaObjects())
                {
                    return true; /// to prevent from complexity
                }
            }
            return false;
        }

        public bool ContainsFlashMedia()
        {
            foreach (ObjectWithProperties owp in this)
            {
                if (owp.ContainsFlashMedia())
                {
                    return true; /// to prevent from complexity
                }
            }
            return false;
        }

        public bool ContainsMediaObjectWithoutLoop()
        {
            foreach (ObjectWithProperties owp in this)
            {
                if (owp.ContainsMediaObjectWithoutLoop())
                {
                    return true; /// to prevent from complexity
                }
            }
            return false;
        }

        /// <summary>
        /// Every item must report media-only. The loop alone would return true for no items, so the
        /// empty case is turned into false afterwards.
        /// </summary>
        public bool ContainsMediaObjectsOnly()
        {
            foreach (ObjectWithProperties owp in this)
            {
                if (!owp.ContainsMediaObjectsOnly())
                {
                    return false; /// to prevent from complexity
                }
            }
            if (Count == 0)
                return false;
            return true;
        }

        /// <summary>
        /// Returns clones in selection order. Each Clone is followed by CopyAudioLinkState so the
        /// audio device name and link reach the copy. For a group, both the original and the clone
        /// are flattened, and leaves with equal IDClip get the same treatment, pairing nested
        /// originals with their clones.
        /// </summary>
        public List<ObjectWithProperties> CreateCopyDeeply()
        {
            var listOWP = new List<ObjectWithProperties>();
            foreach (ObjectWithProperties owp in this)
            {
                ObjectWithProperties newOWP = owp.Clone();
                CopyAudioLinkState(owp, newOWP);
                var g = owp as Group;

                if (g != null)
                {
                    var UngroupOrgGroupOWPS = new List<ObjectWithProperties>();
                    Utility.GetUngroupedObjects(g, UngroupOrgGroupOWPS, true, true);
                    
                    var UngroupGroup = new List<ObjectWithProperties>();
                    Utility.GetUngroupedObjects((Group)newOWP, UngroupGroup, true, true);
                    foreach (ObjectWithProperties oOrgOWP in UngroupOrgGroupOWPS)             
                    {         
                        foreach (ObjectWithProperties oOWP in UngroupGroup)         
                        {	     
                            if (oOrgOWP.IDClip == oOWP.IDClip)	        
                                CopyAudioLinkState(oOrgOWP, oOWP);        
                        }    
                    }
                }
                listOWP.Add(newOWP);
            }
            return listOWP;

        }
        /// <summary>
        /// Copies the device name and link only when the source's AudioDeviceStatus differs from
        /// the exact string "no file"; otherwise dest keeps whatever Clone produced.
        /// </summary>
        private void CopyAudioLinkState(ObjectWithProperties src, ObjectWithProperties dest)
        {
            if (src.AudioDeviceStatus != "no file")
            {
                dest.AudioDeviceName = src.AudioDeviceName;
                dest.Link = src.Link;
            }
        }
        #endregion
    }
}
