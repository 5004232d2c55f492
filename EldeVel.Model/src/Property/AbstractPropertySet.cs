/*
 * Wraps a dictionary from PropertyTypes to AbstractPropertyValue and exposes it through
 * IDictionary, adding cloning, value-based equality and on-demand creation of entries. Most
 * dictionary members forward straight to m_Properties, which is the only state. The indexer and
 * SetValue differ by never throwing for a missing or an existing key. SetValue is the path that
 * builds a typed value object from a key through CreateAbstractPropertyValue and then assigns the
 * raw value to it. Clone builds an empty set and fills it through the private CopyTo. Equality
 * compares entries by key and by each entry's Value, not by the value objects themselves.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using EldeVel.Utility;

namespace EldeVel.Model.Property
{
    /// <summary>
    /// Class, used to set different (or group of) element properties.
    /// </summary>
    [Serializable]
   public sealed class AbstractPropertySet : ICloneable, IDictionary<PropertyTypes, AbstractPropertyValue>, IEquatable<AbstractPropertySet>
    {
        #region Fields (2)

        /// <summary>
        /// Keeps element properties.
        /// </summary>
       private IDictionary<PropertyTypes, AbstractPropertyValue> m_Properties = new Dictionary<PropertyTypes, AbstractPropertyValue>();

        #endregion Fields

        #region Constructors (2)

        /// <summary>
        /// Constructor that uses the given properties.
        /// </summary>
        public AbstractPropertySet(IDictionary<PropertyTypes, AbstractPropertyValue> properties)
        {
            // The given dictionary is kept by reference rather than copied, so later changes made
            // through this set or through the caller's dictionary are visible to both.
            m_Properties = properties;
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public AbstractPropertySet()
        {
            m_Properties = new Dictionary<PropertyTypes, AbstractPropertyValue>();
        }

        #endregion Constructors

        #region Properties (4)

        #region IDictionary Members

        /// <summary>
        /// Gets the number of key/value pairs contained in the <see cref="T:System.Collections.Generic.IDictionary`2"></see>.
        /// </summary>
        /// <returns>
        /// The number of key/value pairs contained in the <see cref="T:System.Collections.Generic.IDictionary`2"></see>.
        /// </returns>
        public int Count
        {
            get { return m_Properties.Count; }
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="T:System.Collections.Generic.ICollection`1"></see> is read-only.
        /// </summary>
        /// <returns>true if the <see cref="T:System.Collections.Generic.ICollection`1"></see> is read-only; otherwise, false.</returns>
        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Gets or sets the element with the specified key.
        /// </summary>
        /// <returns>
        /// The element with the specified key, or null if the key does not exist.
        /// </returns>
        /// <param name="key">The key of the element to get or set.</param>
        public AbstractPropertyValue this[PropertyTypes key]
        {
            get
            {
                AbstractPropertyValue value;
                // Unlike Dictionary, a missing key yields null instead of throwing
                // KeyNotFoundException, so callers cannot tell a missing entry from one stored as
                // null; use ContainsKey or TryGetValue for that.
                return m_Properties.TryGetValue(key, out value) ? value : null;
            }

            set
            {
                // The setter adds or replaces, so assigning to a key never throws for duplicates;
                // for example, setting Width twice leaves one Width entry holding the second
                // value.
                if (m_Properties.ContainsKey(key))
                    m_Properties[key] = value;
                else
                    m_Properties.Add(key, value);
            }
        }

        /// <summary>
        /// Gets an <see cref="T:System.Collections.Generic.ICollection`1"></see> containing the keys of the <see cref="T:System.Collections.Generic.IDictionary`2"></see>.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.Generic.ICollection`1"></see> containing the keys of the object that implements <see cref="T:System.Collections.Generic.IDictionary`2"></see>.
        /// </returns>
        public ICollection<PropertyTypes> Keys
        {
            // Keys and Values are handed out straight from the backing dictionary, not as copies,
            // so for a Dictionary-backed set their contents follow later additions and removals.
            get { return m_Properties.Keys; }
        }

        /// <summary>
        /// Gets an <see cref="T:System.Collections.Generic.ICollection`1"></see> containing the values in the <see cref="T:System.Collections.Generic.IDictionary`2"></see>.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.Generic.ICollection`1"></see> containing the values in the object that implements <see cref="T:System.Collections.Generic.IDictionary`2"></see>.
        /// </returns>
        public ICollection<AbstractPropertyValue> Values
        {
            get { return m_Properties.Values; }
        }
        #endregion
        #endregion Properties

        #region Methods (15)

        /// <summary>
        ///  Clone() the object, and returns the new instance.
        /// </summary>
        /// <returns>The System.Object that represents new instance.</returns>
        public AbstractPropertySet Clone()
        {
            // The new set starts empty and CopyTo fills it, so the original and the clone hold
            // separate dictionaries and adding or removing keys on one never affects the other.
            var propertySet = new AbstractPropertySet();
            CopyTo(propertySet);
            return propertySet;
        }

       /// <summary>
       /// Clone() the object, returns the new instance.
       /// 
       /// </summary>
       /// <returns>
       /// A copy of this instance.
       /// </returns>
       object ICloneable.Clone()
       {
           // The explicit ICloneable implementation forwards to the typed Clone, so both paths
           // produce the same kind of copy.
           return Clone();
       }

        /// <summary>
        /// Copy value to another set.
        /// </summary>
        /// <param name="pPropertySet">PropertySet to copy.</param>
        private void CopyTo(AbstractPropertySet pPropertySet)
        {
            if (pPropertySet == null)
            {
                throw new ArgumentNullException("pPropertySet", "Parameter can not be null.");
            }
            // The target's existing entries are discarded by giving it a fresh dictionary, so it
            // ends with exactly this set's keys; this also detaches the target from any dictionary
            // that was passed to its constructor.
            pPropertySet.m_Properties = new Dictionary<PropertyTypes, AbstractPropertyValue>();
            foreach (var keyValuePair in this)
            {
                // Each non-null value is passed through its own Clone rather than shared by
                // reference; a null value is copied as null because there is nothing to clone.
                if (keyValuePair.Value != null)
                    pPropertySet.Add(keyValuePair.Key, keyValuePair.Value.Clone());
                else
                    pPropertySet.Add(keyValuePair.Key, null);

            }
        }

        #region IDictionary Members

        /// <summary>
        /// Adds an item to the <see cref="T:System.Collections.Generic.ICollection`1"></see>.
        /// </summary>
        /// <param name="item">The object to add to the <see cref="T:System.Collections.Generic.ICollection`1"></see>.</param>
        /// <exception cref="T:System.NotSupportedException">
        /// The <see cref="T:System.Collections.Generic.ICollection`1"></see> is read-only.
        /// </exception>
        public void Add(KeyValuePair<PropertyTypes, AbstractPropertyValue> item)
        {
            ((ICollection<KeyValuePair<PropertyTypes, AbstractPropertyValue>>) m_Properties).Add(item);
        }

        /// <summary>
        /// Adds an element with the provided key and value to the <see cref="T:System.Collections.Generic.IDictionary`2"></see>.
        /// </summary>
        /// <param name="key">The object to use as the key of the element to add.</param>
        /// <param name="value">The object to use as the value of the element to add.</param>
        /// <exception cref="T:System.NotSupportedException">
        /// The <see cref="T:System.Collections.Generic.IDictionary`2"></see> is read-only.
        /// </exception>
        public void Add(PropertyTypes key, AbstractPropertyValue value)
        {
            // For a Dictionary backing store this throws ArgumentException if the key is already
            // present; use the indexer or SetValue to replace an existing entry.
            m_Properties.Add(key, value);
        }

        /// <summary>
        /// Removes all items from the <see cref="T:System.Collections.Generic.ICollection`1"></see>.
        /// </summary>
        /// <exception cref="T:System.NotSupportedException">
        /// The <see cref="T:System.Collections.Generic.ICollection`1"></see> is read-only.
        /// </exception>
        public void Clear()
        {
            m_Properties.Clear();
        }

        /// <summary>
        /// Determines whether the <see cref="T:System.Collections.Generic.ICollection`1"></see> contains a specific value.
        /// </summary>
        /// <returns>
        /// true if item is found in the <see cref="T:System.Collections.Generic.ICollection`1"></see>; otherwise, false.
        /// </returns>
        /// <param name="item">The object to locate in the <see cref="T:System.Collections.Generic.ICollection`1"></see>.</param>
        public bool Contains(KeyValuePair<PropertyTypes, AbstractPropertyValue> item)
        {
            // Matches only when the key is present and its stored value equals item.Value; a
            // matching key with a different value gives false.
            return m_Properties.Contains(item);
        }

        /// <summary>
        /// Determines whether the <see cref="T:System.Collections.Generic.IDictionary`2"></see> contains an element with the specified key.
        /// </summary>
        /// <returns>
        /// true if the <see cref="T:System.Collections.Generic.IDictionary`2"></see> contains an element with the key; otherwise, false.
        /// </returns>
        /// <param name="key">The key to locate in the <see cref="T:System.Collections.Generic.IDictionary`2"></see>.</param>
        /// <exception cref="T:System.ArgumentNullException">key is null.</exception>
        public bool ContainsKey(PropertyTypes key)
        {
            return m_Properties.ContainsKey(key);
        }

        /// <summary>
        /// Copies the elements of the <see cref="T:System.Collections.Generic.ICollection`1"></see> to an <see cref="T:System.Array"></see>, starting at a particular <see cref="T:System.Array"></see> index.
        /// </summary>
        /// <param name="array">The one-dimensional <see cref="T:System.Array"></see> that is the destination of the elements copied from <see cref="T:System.Collections.Generic.ICollection`1"></see>. The <see cref="T:System.Array"></see> must have zero-based indexing.</param>
        /// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
        /// <exception cref="T:System.ArgumentException">The number of elements in the source <see cref="T:System.Collections.Generic.ICollection`1"></see> is greater than the available space from arrayIndex to the end of the destination array.</exception>
        public void CopyTo(KeyValuePair<PropertyTypes, AbstractPropertyValue>[] array, int arrayIndex)
        {
            m_Properties.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Collections.Generic.IEnumerator`1"></see> that can be used to iterate through the collection.
        /// </returns>
        /// <filterpriority>1</filterpriority>
        public IEnumerator<KeyValuePair<PropertyTypes, AbstractPropertyValue>> GetEnumerator()
        {
            return m_Properties.GetEnumerator();
        }

        /// <summary>
        /// Removes the first occurrence of a specific object from the <see cref="T:System.Collections.Generic.ICollection`1"></see>.
        /// </summary>
        /// <returns>
        /// true if item was successfully removed from the <see cref="T:System.Collections.Generic.ICollection`1"></see>; otherwise, false. This method also returns false if item is not found in the original <see cref="T:System.Collections.Generic.ICollection`1"></see>.
        /// </returns>
        /// <param name="item">The object to remove from the <see cref="T:System.Collections.Generic.ICollection`1"></see>.</param>
        /// <exception cref="T:System.NotSupportedException">
        /// The <see cref="T:System.Collections.Generic.ICollection`1"></see> is read-only.
        /// </exception>
        public bool Remove(KeyValuePair<PropertyTypes, AbstractPropertyValue> item)
        {
            // Removes the entry only when the key matches and the stored value equals item.Value,
            // whereas Remove(key) below ignores the value.
            return ((ICollection<KeyValuePair<PropertyTypes, AbstractPropertyValue>>) m_Properties).Remove(item);
        }

        /// <summary>
        /// Removes the element with the specified key from the <see cref="T:System.Collections.Generic.IDictionary`2"></see>.
        /// </summary>
        /// <returns>
        /// true if the element is successfully removed; otherwise, false. This method also returns false if key was not found in the original <see cref="T:System.Collections.Generic.IDictionary`2"></see>.
        /// </returns>
        /// <param name="key">The key of the element to remove.</param>
        /// <exception cref="T:System.ArgumentNullException">key is null.</exception>
        public bool Remove(PropertyTypes key)
        {
            return m_Properties.Remove(key);
        }

        /// <summary>
        /// Gets the value associated with the specified key.
        /// </summary>
        /// <returns>
        /// true if the object that implements <see cref="T:System.Collections.Generic.IDictionary`2"></see> contains an element with the specified key; otherwise, false.
        /// </returns>
        /// <param name="key">The key whose value to get.</param>
        /// <param name="value">When this method returns, the value associated with the specified key, if the key is found; otherwise, the default value for the type of the value parameter. This parameter is passed uninitialized.</param>
        /// <exception cref="T:System.ArgumentNullException">key is null.</exception>
        public bool TryGetValue(PropertyTypes key, out AbstractPropertyValue value)
        {
            return m_Properties.TryGetValue(key, out value);
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// 
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
        /// </returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // The non-generic enumerator forwards to the generic one, so both yield the same
            // KeyValuePair entries in the same order.
            return GetEnumerator();
        }
        #endregion

        /// <summary>
        /// Compares two <see cref="AbstractPropertySet" /> objects.
        /// </summary>
        /// <param name="left">A first <see cref="AbstractPropertySet" /> object.</param>
        /// <param name="right">A second <see cref="AbstractPropertySet" /> object.</param>
        /// <returns>true if the two <see cref="AbstractPropertySet" /> are equal; otherwise false.</returns>
        public static bool operator ==(AbstractPropertySet left, AbstractPropertySet right)
        {
            // The static Object.Equals returns true when both sides are null and false when only
            // one is; otherwise it calls the Equals(Object) override, so == never throws on null
            // operands.
            return Equals(left, right);
        }

        /// <summary>
        /// It compares two <see cref="AbstractPropertySet" /> objects for equality.
        /// </summary>
        /// <param name="left">A first <see cref="AbstractPropertySet" /> object.</param>
        /// <param name="right">A second <see cref="AbstractPropertySet" /> object.</param>
        /// <returns>
        /// true if the two <see cref="AbstractPropertySet" /> are not equal; otherwise false.
        /// </returns>
        public static bool operator !=(AbstractPropertySet left, AbstractPropertySet right)
        {
            // Defined as the exact negation of the same call used by ==, so the two operators
            // always agree, including for null operands.
            return !Equals(left, right);
        }
        /// <summary>
        /// Creates property value of specified key
        /// </summary>
        /// <param name="key"></param>
        /// <returns>The System.Object that represents new instance.</returns>
        /// <exception cref="System.ArgumentException">
        /// key - Unknown value
        /// or
        /// Can not create property value of unknown type.
        /// </exception>
        private static AbstractPropertyValue CreateAbstractPropertyValue(PropertyTypes key)
        {
            // Maps each key to a new value object of the matching type. SetValue gets its new
            // entries only from here, so a PropertyTypes member needs a case in this switch before
            // SetValue can store it.
            AbstractPropertyValue value;
            switch (key)
            {
                case PropertyTypes.BackgroundColor:
                    value = new ColorPropertyValue();
                    break;
                case PropertyTypes.FontBold:
                    value = new FontBoldPropertyValue();
                    break;
                case PropertyTypes.EraserType:
                    value = new EraserTypePropertyValue();
                    break;
                case PropertyTypes.FontAlignment:
                    value = new FontAlignmentPropertyValue();
                    break;
                case PropertyTypes.FontDecoration:
                    value = new FontDecorationPropertyValue();
                    break;
                case PropertyTypes.FontFamily:
                    value = new FontFamilyPropertyValue();
                    break;
                case PropertyTypes.FontSize:
                    value = new FontSizePropertyValue();
                    break;
                case PropertyTypes.FontItalic:
                    value = new FontItalicPropertyValue();
                    break;
                // HeadDecoration and TailDecoration share the LineEndPropertyValue type but each
                // call returns its own instance, so the two line ends never share one value
                // object.
                case PropertyTypes.HeadDecoration:
                    value = new LineEndPropertyValue();
                    break;
                case PropertyTypes.TailDecoration:
                    value = new LineEndPropertyValue();
                    break;
                case PropertyTypes.Style:
                    value = new LineStylePropertyValue();
                    break;
                case PropertyTypes.Width:
                    value = new LineWeightPropertyValue();
                    break;
                // PrimaryColor uses the same ColorPropertyValue type as BackgroundColor; only the
                // key tells the two entries apart.
                case PropertyTypes.PrimaryColor:
                    value = new ColorPropertyValue();
                    break;
                case PropertyTypes.Transparency:
                    value = new TransparencyPropertyValue();
                    break;
                // Noise has a case but no value type, so it throws here instead of reaching the
                // default case; SetValue(PropertyTypes.Noise, x) therefore throws unless a Noise
                // entry was already added directly.
                case PropertyTypes.Noise:
                    throw new ArgumentException("Can not create property value of unknown type.");
                case PropertyTypes.FontUnderline:
                    value = new FontUnderlinePropertyValue();
                    break;
                case PropertyTypes.FaderPen:
                    value = new IsFaderPenPropertyValue();
                    break;
                case PropertyTypes.FileId:
                    value = new SimplePropertyValue<int>(0);
                    break;
                default:
                    // Any key not listed above, including a number cast to PropertyTypes that
                    // names no member, ends here; Enum.GetName returns null for such a number, so
                    // the message then ends right after the colon.
                    throw new ArgumentException("Unknown value: " + Enum.GetName(typeof(PropertyTypes), key));
            }
            return value;
        }
        /// <summary>
        /// Adds the range.
        /// 
        /// </summary>
        /// <param name="collection">The collection.
        ///             - </param>
        /// <exception cref="System.ArgumentException">
        /// An item with the same key has already been added.  
        /// </exception>
        public void AddRange(IDictionary<PropertyTypes, AbstractPropertyValue> collection)
        {
            // Entries are added one at a time, so a duplicate key throws partway through, and the
            // entries added before it stay in the set.
            foreach (var value in collection)
            {
                // Each pair goes into the backing dictionary with its value reference as given,
                // without calling Clone.
                m_Properties.Add(value);
            }
        }

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.
        ///             - </param>
        /// <returns>
        /// Returns true if key added, false otherwise.
        /// </returns>
        public bool SetValue(PropertyTypes key, object value)
        {
            var result = false;
            AbstractPropertyValue propertyValue;
            // Only a missing key creates a new value object and makes the result true; for an
            // existing key the stored object is reused and just receives the new Value.
            if (!m_Properties.TryGetValue(key,out propertyValue))
            {
                // The factory throws for Noise and unknown keys before Add runs, so in that case
                // the set is left unchanged.
                propertyValue = CreateAbstractPropertyValue(key);
                m_Properties.Add(key, propertyValue);
                result = true;
            }
            // Example: SetValue(Width, 3) on an empty set creates a LineWeightPropertyValue, adds
            // it, sets its Value to 3 and returns true; a later SetValue(Width, 5) finds that
            // entry, sets its Value to 5 and returns false.
            propertyValue.Value = value;
            return result;
        }

        #region IEquatable<AbstractPropertySet> Members

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// 
        /// </summary>
        /// <returns>
        /// true if the current object is equal to the <paramref name="obj"/> parameter; otherwise, false.
        /// </returns>
        /// <param name="obj">An object to compare with this object.</param>
        public bool Equals(AbstractPropertySet obj)
        {
            // A null argument is never equal and the same instance is always equal; both cases are
            // settled before any entries are compared.
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // Equal counts, plus every key of obj being found here, mean that both sets hold the
            // same keys, so one pass over obj is enough and entry order does not matter.
            if (obj.m_Properties.Count != m_Properties.Count)
            {
                return false;
            }
            foreach (var keyValuePair in obj.m_Properties)
            {
                AbstractPropertyValue value;
                // Entries are compared through their Value contents, so two sets whose value
                // objects are different instances still compare equal; for example, {Width: 2,
                // PrimaryColor: Red} equals {PrimaryColor: Red, Width: 2}.
                if (!m_Properties.TryGetValue(keyValuePair.Key, out value) ||
                    (ReferenceEquals(value, null) ? !ReferenceEquals(keyValuePair.Value, null)
                        : ReferenceEquals(keyValuePair.Value, null) || !Object.Equals(value.Value, keyValuePair.Value.Value)))
                    return false;
            }
            return true;
        }

        #endregion
        #region Object overrides

        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object"></see> is equal to the current <see cref="T:System.Object"></see>.
        /// </summary>
        /// <param name="obj">The <see cref="T:System.Object"></see> to compare with the current <see cref="T:System.Object"></see>.</param>
        /// <returns>
        /// true if the specified <see cref="T:System.Object"></see> is equal to the current <see cref="T:System.Object"></see>; otherwise, false.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public override bool Equals(Object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // Only an exact AbstractPropertySet passes this check; an object of any other type is
            // unequal even if it holds the same entries.
            if (obj.GetType() != typeof (AbstractPropertySet))
            {
                return false;
            }
            return Equals((AbstractPropertySet) obj);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"></see>.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public override int GetHashCode()
        {
            // The hash is recomputed from the backing dictionary on every call rather than cached.
            // Any change to how Equals compares entries must be matched here so that equal sets
            // keep producing equal hashes.
            return HashCalculator.DictionaryHash(m_Properties, true);
        }
        #endregion
        #endregion Methods
    }
}
