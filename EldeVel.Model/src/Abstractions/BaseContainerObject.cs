using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing.Drawing2D;
using EldeVel.Model.Drawn;
using EldeVel.Model.Interface;
using EldeVel.Model.Property;
using EldeVel.Model.UndoRedo;
using EldeVel.Model.UndoRedo.Interface;
using EldeVel.Utility;

namespace EldeVel.Model.Abstractions
{
	/// <summary>
	/// Base class for containers
	/// </summary>
	public abstract class BaseContainerObject : ObjectWithProperties, IList<ObjectWithProperties>, IEquatable<BaseContainerObject>, IDistinguishable<BaseContainerObject>
	{
		#region Private fields
		/// <summary>
		/// Direct children in display order. Every mutator below keeps each child's Parent pointing
		/// at this container and folds its animation count into m_animatedObjectsCount.
		/// </summary>
		readonly List<ObjectWithProperties> m_Childs;
		private int m_animatedObjectsCount;

		 /// <summary>
		 /// Guards changes to m_Childs and the animated count. Reads and enumeration do not take
		 /// it, so callers that iterate while another thread mutates must lock it themselves.
		 /// </summary>
		 public readonly object ObjectsCollectionLock = new object ();

		#endregion Private fields

		#region Constructor
		// BaseContainerObject class constructor
		protected BaseContainerObject()
		{
			m_Childs = new List<ObjectWithProperties>();
			m_animatedObjectsCount = 0;
		}
		#endregion // Constructor

		#region Public interface
		#region IList<ObjectWithProperties> Members
		// Get count of childs in container
		public int Count
		{
			get { return m_Childs.Count; }
		}

		// Return if collection is Readonly or not
		public bool IsReadOnly
		{
			get { return false; }
		}

		public ObjectWithProperties this[int index]
		{
			get
			{
				return m_Childs[index];
			}
			set
			{

				lock (ObjectsCollectionLock)
				{
					// The outgoing child's share of the animated count comes off first: one for
					// itself if animated, plus everything a nested container had counted.
					if (this.m_Childs[index] is IAnimated && ((IAnimated)this.m_Childs[index]).IsAnimated)
					{
						AnimatedObjectsCount--;
					}
					if (this.m_Childs[index] is BaseContainerObject)
					{
						AnimatedObjectsCount -= ((BaseContainerObject)this.m_Childs[index]).AnimatedObjectsCount;
					}

					this.m_Childs[index].Parent = null;
					m_Childs[index] = value;
					m_Childs[index].Parent = this;

					// The new child's share is added under the same lock.
					if (value is IAnimated && ((IAnimated)value).IsAnimated)
					{
						AnimatedObjectsCount++;
					}
					if (value is BaseContainerObject)
					{
						AnimatedObjectsCount += ((BaseContainerObject)value).AnimatedObjectsCount;
					}
				}
			}
		}

		public bool NeedTranslateChildsAngle
		{
			get
			{
				// True when exactly one of the two flips is set, since one mirror reverses angle
				// direction and two cancel out.
				bool selfNeedTranslateChildsAngle = ((!FlippedH && FlippedV) || (FlippedH && !FlippedV));

				if (Parent == null)
					return selfNeedTranslateChildsAngle;
				else
				{
					bool parentNeedTranslateChildsAngle = Parent.NeedTranslateChildsAngle;
					// XOR with the parent's result, so an odd number of single-axis flips up the
					// Parent chain means child angles must be reversed.
					return ((!selfNeedTranslateChildsAngle && parentNeedTranslateChildsAngle != false) || (selfNeedTranslateChildsAngle && !(parentNeedTranslateChildsAngle)));
				}

			}
		}

		/// <summary>
		/// Gets or sets container scale factors
		/// </summary>
		public override System.Drawing.PointF Scale
		{
			get
			{
				return base.Scale;
			}
			set
			{
				// Nothing happens, not even cache invalidation, when the new scale equals the
				// current one.
				if (base.Scale.X != value.X || base.Scale.Y != value.Y)
				{
					base.Scale = value;

					float storedScale = Scale.X;
					float scale = Scale.Y;
					float absStoredScale = Math.Abs( storedScale );
					float absScale = Math.Abs( scale );
					// Only the smaller axis by magnitude is clamped, and only if it is under
					// 0.00001, so neither axis reaches zero. The other axis is scaled by the same
					// factor to keep the X/Y ratio.
					if ( absStoredScale < absScale )
					{
						if ( absStoredScale < 0.00001f )
						{
								
							// A zero axis has no sign, so it is treated as positive.
							int sign = storedScale == 0 ? 1 : Math.Sign(storedScale);
							float newStoredScale = sign * 0.00001f;
							// For example, Scale (0.000001, 2) becomes (0.00001, 20), keeping the
							// ratio of 1:2000000. When X is exactly 0 there is no ratio to keep,
							// so Y is left as it is.
							float newScale = storedScale == 0 ? scale : ( newStoredScale * scale ) / storedScale;

							base.Scale = new System.Drawing.PointF(  newStoredScale, newScale );
						}
					}
					else
					{
						if ( absScale < 0.00001f )
						{		
							int sign = scale == 0 ? 1 : Math.Sign(scale);
							float newScale = sign * 0.00001f;
							// Mirror case with Y as the small axis: (4, 0.000002) becomes (20,
							// 0.00001).
							float newStoredScale = scale == 0 ? storedScale : newScale * storedScale / scale;

							base.Scale = new System.Drawing.PointF(  newStoredScale, newScale );
						}
					}

					// Children build their transforms from this container's scale, so they have to
					// be invalidated too.
					InvalidateCachedTransforms();
				}
			}
		}

		public int AnimatedObjectsCount
		{
			get
			{
				return m_animatedObjectsCount;
			}
			private set
			{
				m_animatedObjectsCount = value;
			}
		}

		#endregion

		#endregion Public interface

		// Explicitly invalidate transformation matrices (needed when TransformOrigin changes).
		internal override void InvalidateCachedTransforms()
		{
			base.InvalidateCachedTransforms();
			// Recurse down into childs.
			if ( m_Childs != null )
			{
				foreach ( ObjectWithProperties o in m_Childs )
					o.InvalidateCachedTransforms();
			}
		}

		protected override void Dispose( bool pDisposing )
		{
			if (pDisposing)
			{
				// Children are owned by the container and are disposed with it. They are not
				// removed, so Parent links stay in place.
				foreach (ObjectWithProperties obj in this)
				{
					obj.Dispose();
				}
			}

			base.Dispose( pDisposing );
		}


		#region IList<ObjectWithProperties> Members

		/// <summary>
		/// Returns an enumerator that iterates through the collection.
		/// </summary>
		/// <returns>
		/// An <see cref="T:System.Collections.Generic.IEnumerator`1"/> that can be used to iterate through the collection.
		/// </returns>
		/// <filterpriority>1</filterpriority>
		public IEnumerator<ObjectWithProperties> GetEnumerator()
		{
			return m_Childs.GetEnumerator();
		}



		#region ICollection<FigureObject> Members

		/// <summary>
		/// Returns an enumerator that iterates through a collection.
		/// </summary>
		/// <returns>
		/// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
		/// </returns>
		/// <filterpriority>2</filterpriority>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Adds an item to the <see cref="T:System.Collections.Generic.ICollection`1"/>.
		/// </summary>
		/// <param name="item">The object to add to the <see cref="T:System.Collections.Generic.ICollection`1"/>.</param>
		/// <exception cref="T:System.NotSupportedException">The <see cref="T:System.Collections.Generic.ICollection`1"/> is read-only. </exception>
		public void Add(ObjectWithProperties item)
		{
			lock (ObjectsCollectionLock)
			{
				// IDs must be unique among direct children only. This is a linear scan, so adding
				// n items costs O(n²).
				foreach (var m_Child in m_Childs)
				{
					if (m_Child.ID == item.ID)
					{
						throw new ArgumentException("Object with the same ID already in collection.");
					}
				}

				m_Childs.Add(item);
				item.Parent = this;
				if (item is IAnimated && ((IAnimated)item).IsAnimated)
				{
					AnimatedObjectsCount++;
				}
				if (item is BaseContainerObject)
				{
					AnimatedObjectsCount += ((BaseContainerObject)item).AnimatedObjectsCount;
				}
			}
		}

		public void AddRange(IEnumerable<ObjectWithProperties> collection)
		{
			lock (ObjectsCollectionLock)
			{
				// Every item is checked before any is added, and the animated count is raised
				// only after all items pass the check. Duplicates inside the
				// collection itself are not detected.
				foreach (var objectWithProperties in collection)
				{
					foreach (var child in m_Childs)
					{
						if (child.ID == objectWithProperties.ID)
						{
							throw new ArgumentException("Object with the same ID already in collection.");
						}
					}
				}

				// The collection is enumerated three times, so it must give the same items on each
				// pass.
				foreach (var objectWithProperties in collection)
				{
					objectWithProperties.Parent = this;
					if (objectWithProperties is IAnimated && ((IAnimated) objectWithProperties).IsAnimated)
					{
						AnimatedObjectsCount++;
					}
					if (objectWithProperties is BaseContainerObject)
					{
						AnimatedObjectsCount += ((BaseContainerObject) objectWithProperties).AnimatedObjectsCount;
					}
				}
				
				m_Childs.AddRange(collection);
			}
		}

		/// <summary>
		/// Removes all items from the <see cref="T:System.Collections.Generic.ICollection`1"/>.
		/// </summary>
		/// <exception cref="T:System.NotSupportedException">The <see cref="T:System.Collections.Generic.ICollection`1"/> is read-only. </exception>
		public void Clear()
		{
			lock (ObjectsCollectionLock)
			{
				foreach (ObjectWithProperties objectWithProperties in m_Childs)
				{
					objectWithProperties.Parent = null;
				}

				m_Childs.Clear();
				// Clearing empties every child, so the count resets to zero without per-child
				// subtraction.
				AnimatedObjectsCount = 0;
			}
		}

		/// <summary>
		/// Determines whether the <see cref="T:System.Collections.Generic.ICollection`1"/> contains a specific value.
		/// </summary>
		/// <returns>
		/// true if <paramref name="item"/> is found in the <see cref="T:System.Collections.Generic.ICollection`1"/>; otherwise, false.
		/// </returns>
		/// <param name="item">The object to locate in the <see cref="T:System.Collections.Generic.ICollection`1"/>.</param>
		public bool Contains(ObjectWithProperties item)
		{
			return m_Childs.Contains(item);
		}

		/// <summary>
		/// Copies to.
		/// </summary>
		/// <param name="array">The array.</param>
		/// <param name="arrayIndex">Index of the array.</param>
		public void CopyTo(ObjectWithProperties[] array, int arrayIndex)
		{
			m_Childs.CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// Removes the first occurrence of a specific object from the <see cref="T:System.Collections.Generic.ICollection`1"/>.
		/// </summary>
		/// <returns>
		/// true if <paramref name="item"/> was successfully removed from the <see cref="T:System.Collections.Generic.ICollection`1"/>; otherwise, false. This method also returns false if <paramref name="item"/> is not found in the original <see cref="T:System.Collections.Generic.ICollection`1"/>.
		/// </returns>
		/// <param name="item">The object to remove from the <see cref="T:System.Collections.Generic.ICollection`1"/>.</param>
		/// <exception cref="T:System.NotSupportedException">The <see cref="T:System.Collections.Generic.ICollection`1"/> is read-only. </exception>
		public bool Remove(ObjectWithProperties item)
		{
			lock (ObjectsCollectionLock)
			{
				if (m_Childs.Remove(item))
				{
					if (item is IAnimated && ((IAnimated)item).IsAnimated)
					{
						AnimatedObjectsCount--;
					}
					if (item is BaseContainerObject)
					{
						AnimatedObjectsCount -= ((BaseContainerObject)item).AnimatedObjectsCount;
					}
					item.Parent = null;
					return true;
				}
				return false;
			}
		}

		#endregion

		/// <summary>
		/// Determines the index of a specific item in the <see cref="T:System.Collections.Generic.IList`1"/>.
		/// </summary>
		/// <returns>
		/// The index of <paramref name="item"/> if found in the list; otherwise, -1.
		/// </returns>
		/// <param name="item">The object to locate in the <see cref="T:System.Collections.Generic.IList`1"/>.</param>
		public int IndexOf(ObjectWithProperties item)
		{
			return m_Childs.IndexOf(item);
		}

		/// <summary>
		/// Inserts item to the <see cref="T:System.Collections.Generic.IList`1"/> at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which <paramref name="item"/> should be inserted.</param>
		/// <param name="item">The object to insert into the <see cref="T:System.Collections.Generic.IList`1"/>.</param>
		/// <exception cref="T:System.ArgumentOutOfRangeException">
		/// 	<paramref name="index"/> is not a valid index in the <see cref="T:System.Collections.Generic.IList`1"/>.
		/// </exception>
		/// <exception cref="T:System.NotSupportedException">The <see cref="T:System.Collections.Generic.IList`1"/> is read-only. </exception>
		public void Insert(int index, ObjectWithProperties item)
		{
			lock (ObjectsCollectionLock)
			{
				// Unlike Add, Insert does not check for duplicate IDs.
				item.Parent = this;
				m_Childs.Insert(index, item);
				if (item is IAnimated && ((IAnimated)item).IsAnimated)
				{
					AnimatedObjectsCount++;
				}
				if (item is BaseContainerObject)
				{
					AnimatedObjectsCount += ((BaseContainerObject)item).AnimatedObjectsCount;
				}
			}
		}

		/// <summary>
		/// Removes the <see cref="T:System.Collections.Generic.IList`1"/> item at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the item to remove.</param>
		/// <exception cref="T:System.ArgumentOutOfRangeException">
		/// 	<paramref name="index"/> is not a valid index in the <see cref="T:System.Collections.Generic.IList`1"/>.
		/// </exception>
		/// <exception cref="T:System.NotSupportedException">The <see cref="T:System.Collections.Generic.IList`1"/> is read-only. </exception>
		public void RemoveAt(int index)
		{
			lock (ObjectsCollectionLock)
			{
				if (m_Childs[index] is IAnimated && ((IAnimated)m_Childs[index]).IsAnimated)
				{
					AnimatedObjectsCount--;
				}
				if (m_Childs[index] is BaseContainerObject)
				{
					AnimatedObjectsCount -= ((BaseContainerObject)m_Childs[index]).AnimatedObjectsCount;
				}
				m_Childs[index].Parent = null;
				m_Childs.RemoveAt(index);
			}
		}
		#endregion

		public ObjectWithProperties[] ToArray()
		{
			return m_Childs.ToArray();
		}

		public BaseContainerObject Clone()
		{
			return (BaseContainerObject)this.CloneInternal();
		}

		protected void CopyTo(BaseContainerObject pBaseContainerObject)
		{
			CopyTo(pBaseContainerObject, true);
		}

		protected void CopyTo(BaseContainerObject pBaseContainerObject, bool pCopyObjectsIds)
		{
			base.CopyTo(pBaseContainerObject, pCopyObjectsIds);
			// When IDs are not copied, the clone and each direct child get fresh GUIDs. Groups
			// receive the flag so their own descendants are handled by Group.Clone. Other
			// containers are cloned through plain Clone, which copies their IDs.
			if (pCopyObjectsIds == false) pBaseContainerObject.ID = Guid.NewGuid();
			// The target is emptied first, so copying into a populated container replaces its
			// children rather than merging.
			pBaseContainerObject.Clear();
			ObjectWithProperties obj;
			foreach (ObjectWithProperties o in this)
			{
				Group group = o as Group;
				if (group != null)
					obj = group.Clone(pCopyObjectsIds);
				else
					obj = o.Clone();
				if (pCopyObjectsIds == false) obj.ID = Guid.NewGuid();
				// Add rejects duplicate IDs, so source children with equal IDs would throw here
				// when IDs are copied.
				pBaseContainerObject.Add(obj);
			}
		}

		/// <summary>
		/// Searches for the child object with the specified ID.
		/// </summary>
		/// <param name="id">The Guid of the object to locate.</param>
		/// <returns>The child object, or null if it could not be found.</returns>
		public ObjectWithProperties GetObjectById(Guid id)
		{
			foreach (ObjectWithProperties child in m_Childs)
			{
				if (child.ID == id)
					return child;
			}
			return null;
		}

		#region IEquatable<BaseContainerObject> Members

		public bool Equals(BaseContainerObject other)
		{
			if (ReferenceEquals(null, other))
				return false;
			if (ReferenceEquals(this, other))
				return true;

			return base.Equals(other) &&
			       Utility.AreEquals(other.m_Childs, m_Childs);
		}

		#endregion //IEquatable<BaseContainerObject> Members

		#region Object members

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
				return false;
			if (ReferenceEquals(this, obj))
				return true;
			return Equals(obj as BaseContainerObject);
		}

		public override int GetHashCode()
		{
			int result = base.GetHashCode();
			for (int index = 0; index < m_Childs.Count; index++)
				result = (result * 397) ^ (m_Childs[index] != null ? m_Childs[index].GetHashCode() : 0);
			return result;
		}

		#endregion //Object members

		public IObjectDiff CalcDifference(BaseContainerObject pOther)
		{
			// Equal containers yield the shared empty diff, so undo/redo records no change.
			if (Equals(pOther))
				return EmptyObjectDiff.Instance;

			IObjectDiff diff = new ContainerObjectsDiff(this, pOther);
			return diff;
		}

		public void ApplyDifference(IObjectDiff pDifference)
		{
			pDifference.Apply(this);
		}

		public override ObjectWithProperties FindObject(Guid pID)
		{
			ObjectWithProperties result = base.FindObject(pID);
			// This container is checked first, then a depth-first search through the children,
			// stopping at the first match.
			if (result == null)
				foreach (ObjectWithProperties child in m_Childs)
				{
					result = child.FindObject(pID);
					if (result != null)
						break;
				}

			return result;
		}

		public override bool HasLinksToPage(Guid pageGuid)
		{
			if (base.HasLinksToPage(pageGuid))
				return true;
			foreach (ObjectWithProperties child in this)
				if (child.HasLinksToPage(pageGuid))
					return true;

			return false;
		}

		public override void DeleteLinksToPage(Guid pageGuid)
		{
			base.DeleteLinksToPage(pageGuid);
			foreach (ObjectWithProperties child in this)
				child.DeleteLinksToPage(pageGuid);
		}

		public override bool HasLinksToAttachment(Attachment attachment)
		{
			if (base.HasLinksToAttachment(attachment))
				return true;
			foreach (ObjectWithProperties child in this)
				if (child.HasLinksToAttachment(attachment))
					return true;

			return false;
		}

		public override void DeleteLinksToAttachment(Attachment attachment)
		{
			base.DeleteLinksToAttachment(attachment);
			foreach (ObjectWithProperties child in this)
				child.DeleteLinksToAttachment(attachment);
		}
	}
}
