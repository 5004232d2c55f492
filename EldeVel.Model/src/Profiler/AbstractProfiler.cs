/*
 * Holds an ordered, editable list of property sets together with a "current" position into it.
 * Derived profilers supply the default sets and cloning. Selection goes through CurrentIndex,
 * which raises CurrentIndexChanged. A per-entry bitmap list rides alongside, and its length is
 * meant to match the number of sets. Equality covers the index, the count and each entry in order,
 * while deep copies go through per-set Clone calls in SetProfiles and CloneTo.
 */
#region [ Usings ]

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using EldeVel.Model.Interface;
using EldeVel.Model.Property;
using EldeVel.Utility;

#endregion [ Usings ]

namespace EldeVel.Model.Profiler
{
    public abstract class AbstractProfiler : IList<AbstractPropertySet>, ICloneable, IEquatable<AbstractProfiler>
    {
        /// <summary>
        /// Created lazily by the ToolVariantImages getter, or reset to an empty list by the sized
        /// InitToolVariantImages overload.
        /// </summary>
        protected List<Bitmap> m_toolVariantImages;

        private readonly IList<AbstractPropertySet> m_PropertySetList;

        /// <summary>
        /// Nothing here keeps this within the list bounds, so readers such as CurrentColor compare
        /// it against Count before indexing.
        /// </summary>
        private int m_CurrentIndex;

        public abstract object Clone();

        public abstract List<AbstractPropertySet> GetDefaultValues();

        protected AbstractProfiler()
        {
            m_PropertySetList = new List<AbstractPropertySet>();

            m_CurrentIndex = 0;
        }

        /// <summary>
        /// The getter never returns null. The setter silently keeps the old list unless the new one
        /// has exactly one entry per property set. For example, with three sets, assigning two
        /// bitmaps changes nothing.
        /// </summary>
        public List<Bitmap> ToolVariantImages
        {
            get
            {
                if (m_toolVariantImages == null)
                {
                    m_toolVariantImages = new List<Bitmap>();
                }
                return m_toolVariantImages;
            }
            set
            {
                if (value.Count == Count)
                {
                    m_toolVariantImages = value;
                }
            }

        }

        /// <summary>
        /// Assigning the same value does nothing, so handlers run only on a real change.
        /// </summary>
        public int CurrentIndex
        {
            get { return m_CurrentIndex; }
            set
            {
                if (m_CurrentIndex != value)
                {
                    m_CurrentIndex = value;

                    OnCurrentIndexChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Write-only twin of CurrentIndex that moves the selection without raising
        /// CurrentIndexChanged, for callers that must not trigger handlers.
        /// </summary>
        public int CurrentIndexSet
        {
            set
            {
                if (m_CurrentIndex != value)
                {
                    m_CurrentIndex = value;
                }
            }
        }

        /// <summary>
        /// Unlike CurrentIndex, this raises CurrentIndexChanged even when the index is unchanged,
        /// which forces listeners to refresh.
        /// </summary>
        public void RenewIndex(int index)
        {
            m_CurrentIndex = index;
            OnCurrentIndexChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Returns Color.Empty when the index is past the end or the current set has no Color
        /// entry. Otherwise alpha is dropped: a stored color with alpha 128 comes back with the
        /// same RGB and alpha 255.
        /// </summary>
        public Color CurrentColor
        {
            get
            {
                Color color = Color.Empty;
                AbstractPropertyValue value;
                if (m_CurrentIndex < Count && this[m_CurrentIndex].TryGetValue(PropertyTypes.Color, out value))
                {
                    Color c = ((ColorPropertyValue)value).Color;
                    color = Color.FromArgb(c.R, c.G, c.B);
                }
                return color;
            }
        }

        #region [ IList<AbstractPropertySet> Members ]

        public int Count
        {
            get { return m_PropertySetList.Count; }
        }

        bool ICollection<AbstractPropertySet>.IsReadOnly
        {
            get { return false; }
        }

        public AbstractPropertySet this[int pIndex]
        {
            get { return m_PropertySetList[pIndex]; }
            set { m_PropertySetList[pIndex] = value; }
        }

        #endregion [ IList<Profile> Members ]

        #region [ Events ]

        public event EventHandler CurrentIndexChanged;

        #endregion [ Events ]

        /// <summary>
        /// The static object.Equals deals with null operands before calling the virtual
        /// Equals(object), so comparing two nulls yields true without a null dereference.
        /// </summary>
        public static bool operator ==(AbstractProfiler pLeft, AbstractProfiler pRight)
        {
            return Equals(pLeft, pRight);
        }

        public static bool operator !=(AbstractProfiler pLeft, AbstractProfiler pRight)
        {
            return !Equals(pLeft, pRight);
        }

        public void Add(AbstractPropertySet pItem)
        {
            m_PropertySetList.Add(pItem);
        }

        /// <summary>
        /// An index at or beyond Count is ignored rather than throwing.
        /// </summary>
        public void ChangeProfile(int pIndex, PropertyTypes pPropertyType, object pPropertyValue)
        {
            if (m_PropertySetList.Count > pIndex)
            {
                m_PropertySetList[pIndex].SetValue(pPropertyType, pPropertyValue);
            }
        }

        public void Clear()
        {
            m_PropertySetList.Clear();
        }

        public bool Contains(AbstractPropertySet pItem)
        {
            return m_PropertySetList.Contains(pItem);
        }

        /// <summary>
        /// Checks run cheapest first: null, identity, current index, count, then the entries
        /// pairwise in order. The images are not compared.
        /// </summary>
        public bool Equals(AbstractProfiler pObj)
        {
            if (ReferenceEquals(null, pObj))
            {
                return false;
            }
            if (ReferenceEquals(this, pObj))
            {
                return true;
            }
            if (pObj.m_CurrentIndex != m_CurrentIndex)
            {
                return false;
            }
            if (pObj.m_PropertySetList.Count != m_PropertySetList.Count)
            {
                return false;
            }
            for (int i = 0; i < pObj.m_PropertySetList.Count; i++)
            {
                if (m_PropertySetList[i] != pObj.m_PropertySetList[i])
                {
                    return false;
                }
            }
            return true;
        }

        public override bool Equals(object pObj)
        {
            if (ReferenceEquals(null, pObj))
            {
                return false;
            }
            if (ReferenceEquals(this, pObj))
            {
                return true;
            }
            // Accepts any AbstractProfiler, including derived instances, and compares them by
            // contents through the typed Equals.
            if (!(pObj is AbstractProfiler))
            {
                return false;
            }
            return Equals((AbstractProfiler)pObj);
        }

        public IEnumerator<AbstractPropertySet> GetEnumerator()
        {
            return m_PropertySetList.GetEnumerator();
        }

        /// <summary>
        /// Example: index 2 and three entries give 794 XOR 3 = 793.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                // The hash uses the index and the entry count only, so two profilers that Equals
                // reports as equal always hash alike.
                return ((m_CurrentIndex * 397) ^ (m_PropertySetList != null ? m_PropertySetList.Count : 0));
            }
        }

        public int IndexOf(AbstractPropertySet pItem)
        {
            return m_PropertySetList.IndexOf(pItem);
        }

        /// <summary>
        /// A null argument leaves the list as it is. Otherwise the list is replaced with clones, so
        /// later edits to the source sets do not reach this profiler. The current index is left
        /// alone even if it now points past the end.
        /// </summary>
        public void SetProfiles(IList<AbstractPropertySet> pProfiles)
        {
            if (pProfiles != null)
            {
                Clear();
                foreach (AbstractPropertySet profile in pProfiles)
                {
                    Add(profile.Clone());
                }
            }
        }

        /// <summary>
        /// Only sets that already contain the key are updated, and no key is ever added. The same
        /// value object is handed to every matching set.
        /// </summary>
        public void SetAllPropertyValues(PropertyTypes key, AbstractPropertyValue value)
        {
            foreach (AbstractPropertySet set in this)
            {
                if (set.ContainsKey(key))
                {
                    set[key] = value;
                }
            }
        }

        /// <summary>
        /// Appends clones to the target without clearing it first, and copies neither the current
        /// index nor the images. The target must therefore start empty to end up as an equal copy.
        /// </summary>
        protected virtual void CloneTo(AbstractProfiler pProfiler)
        {
            foreach (AbstractPropertySet profile in m_PropertySetList)
            {
                pProfiler.m_PropertySetList.Add(profile.Clone());
            }
        }

        void ICollection<AbstractPropertySet>.CopyTo(AbstractPropertySet[] pArray, int pArrayIndex)
        {
            m_PropertySetList.CopyTo(pArray, pArrayIndex);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        void IList<AbstractPropertySet>.Insert(int pIndex, AbstractPropertySet pItem)
        {
            m_PropertySetList.Insert(pIndex, pItem);
        }

        /// <summary>
        /// Copying the delegate to a local before the null test keeps the invocation valid if the
        /// last subscriber detaches between the test and the call.
        /// </summary>
        private void OnCurrentIndexChanged(EventArgs pEventArgs)
        {
            EventHandler handler = CurrentIndexChanged;
            if (handler != null) handler(this, pEventArgs);
        }

        bool ICollection<AbstractPropertySet>.Remove(AbstractPropertySet pItem)
        {
            return m_PropertySetList.Remove(pItem);
        }

        void IList<AbstractPropertySet>.RemoveAt(int pIndex)
        {
            m_PropertySetList.RemoveAt(pIndex);
        }

        public virtual void InitToolVariantImages(IEngine engine)
        {
        }

        /// <summary>
        /// Resets the bitmap list to empty; at this level the sizes argument is not used.
        /// </summary>
        public virtual void InitToolVariantImages(IEngine engine, params int[] sizes)
        {
            m_toolVariantImages = new List<Bitmap>();
        }
    }
}
