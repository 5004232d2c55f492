/*
 * Records how a container's child list changed between two versions of the same container, and can
 * replay or undo that change in place. The constructor compares the two lists position by
 * position. It keeps cloned snapshots of the objects that left and of those that arrived, each
 * tagged with its index. Apply removes the departed objects from the highest index down, then
 * inserts fresh copies of the arrivals from the lowest index up. Revert does the same with the two
 * lists swapped. Both then run any per-object diffs held by ID, and they dispose removed instances
 * that were not matched to a reinserted object.
 */
using System;
using System.Collections.Generic;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;
using EldeVel.Model.UndoRedo.Interface;

namespace EldeVel.Model.UndoRedo
{
    /// <summary>
    /// This class holds information about the difference between two states of a container's child objects.
    /// </summary>
    internal sealed class ContainerObjectsDiff : IObjectDiff, IDisposable
    {
        /// <summary>
        /// Per-object diffs keyed by object ID; they run after the list changes and are found by ID
        /// rather than by index.
        /// </summary>
        private readonly Dictionary<Guid, IObjectDiff> m_changedObjects;
        /// <summary>
        /// m_newObjects holds snapshots from the new state at their new indices, and
        /// m_outdatedObjects holds snapshots from the old state at their old indices. A replaced
        /// slot appears in both lists.
        /// </summary>
        private readonly List<IndexObjectPair> m_newObjects;
        private readonly List<IndexObjectPair> m_outdatedObjects;

        public ContainerObjectsDiff(BaseContainerObject oldObj, BaseContainerObject newObj)
        {
            if (oldObj.GetType() != newObj.GetType())
            {
                throw new ArgumentException("Types of the compared objects must match.");
            }
            if (oldObj.ID != newObj.ID)
            {
                throw new ArgumentException("Ids of the compared objects must match.");
            }
            m_newObjects = new List<IndexObjectPair>();
            m_outdatedObjects = new List<IndexObjectPair>();
            m_changedObjects = new Dictionary<Guid, IObjectDiff>();
            // Example: old [A, B, C] and new [A, D] give num 3. Index 0 matches and is skipped,
            // index 1 records B as outdated and D as new, and index 2 records only C as outdated.
            int num = Math.Max(oldObj.Count, newObj.Count);
            for (int i = 0; i < num; i++)
            {
                if (i < oldObj.Count)
                {
                    if (i < newObj.Count)
                    {
                        // The comparison uses object.Equals, so whether an edited object at the
                        // same index counts as replaced depends on its type's Equals.
                        if (!object.Equals(oldObj[i], newObj[i]))
                        {
                            m_outdatedObjects.Add(new IndexObjectPair(i, oldObj[i]));
                            m_newObjects.Add(new IndexObjectPair(i, newObj[i]));
                        }
                    }
                    else
                    {
                        m_outdatedObjects.Add(new IndexObjectPair(i, oldObj[i]));
                    }
                }
                else
                {
                    m_newObjects.Add(new IndexObjectPair(i, newObj[i]));
                }
            }
        }

        public bool IsEmpty
        {
            get
            {
                return m_newObjects.Count == 0 && m_outdatedObjects.Count == 0 && m_changedObjects.Count == 0;
            }
        }

        public void Apply(AbstractObject toObj)
        {
            BaseContainerObject baseContainerObject = (BaseContainerObject)toObj;
            Dictionary<Guid, ObjectWithProperties> dictionary = new Dictionary<Guid, ObjectWithProperties>(m_outdatedObjects.Count);
            List<IndexObjectPair> list = new List<IndexObjectPair>(m_outdatedObjects);
            // Removing from the highest index down keeps the lower stored indices valid. In the
            // example, C at 2 goes before B at 1, leaving [A].
            list.Sort();
            list.Reverse();
            foreach (IndexObjectPair indexObjectPair in list)
            {
                ObjectWithProperties objectWithProperties = baseContainerObject[indexObjectPair.Index];
                // The object at each stored index must carry the recorded ID; otherwise the
                // container is not in the state this diff expects, and InvalidOperationException
                // is thrown.
                if (!objectWithProperties.ID.Equals(indexObjectPair.ObjectId))
                {
                    throw new InvalidOperationException("Unable to find object with id = " + indexObjectPair.ObjectId);
                }
                // Removed live instances are kept by ID so they can be matched with a reinserted
                // object or disposed later. Two removals with the same ID would make Add throw.
                dictionary.Add(objectWithProperties.ID, objectWithProperties);
                baseContainerObject.Remove(objectWithProperties);
            }
            list = new List<IndexObjectPair>(m_newObjects);
            // Ascending order means each stored index refers to the final list; the example
            // inserts D at 1 to give [A, D].
            list.Sort();
            foreach (IndexObjectPair indexObjectPair2 in list)
            {
                // Object returns a new unpacked clone on each call, so the stored snapshot itself
                // is never placed in the container and stays available for later Apply or Revert
                // calls.
                baseContainerObject.Insert(indexObjectPair2.Index, indexObjectPair2.Object);
                baseContainerObject[indexObjectPair2.Index].Visible = true;
                ObjectWithProperties objectWithProperties2;
                // A removed instance may have the same ID as the inserted one and an equal Link.
                // In that case its link type and audio device name carry over, and it is withdrawn
                // from disposal.
                if (dictionary.TryGetValue(indexObjectPair2.ObjectId, out objectWithProperties2))
                {
                    Link link = baseContainerObject[indexObjectPair2.Index].Link;
                    if (object.Equals(link, objectWithProperties2.Link))
                    {
                        link.LinkType = objectWithProperties2.Link.LinkType;
                        baseContainerObject[indexObjectPair2.Index].AudioDeviceName = objectWithProperties2.AudioDeviceName;
                        dictionary.Remove(indexObjectPair2.ObjectId);
                    }
                }
            }
            foreach (KeyValuePair<Guid, ObjectWithProperties> item in dictionary)
            {
                // Unmatched removed instances have their audio device closed and are disposed; the
                // container no longer holds them.
                item.Value.CloseAudioDevice(true);
                item.Value.Dispose();
            }
            foreach (KeyValuePair<Guid, IObjectDiff> changedObject in m_changedObjects)
            {
                ObjectWithProperties objectById = baseContainerObject.GetObjectById(changedObject.Key);
                if (objectById == null)
                {
                    throw new InvalidOperationException("Unable to find object with id = " + changedObject.Key);
                }
                changedObject.Value.Apply(objectById);
            }
        }

        public void Dispose()
        {
            // Disposes the stored snapshots and per-object diffs, not the objects living in the
            // container.
            if (m_changedObjects != null)
            {
                foreach (KeyValuePair<Guid, IObjectDiff> changedObject in m_changedObjects)
                {
                    changedObject.Value.Dispose();
                }
            }
            if (m_newObjects != null)
            {
                foreach (IndexObjectPair newObject in m_newObjects)
                {
                    newObject.Dispose();
                }
            }
            if (m_outdatedObjects != null)
            {
                foreach (IndexObjectPair outdatedObject in m_outdatedObjects)
                {
                    outdatedObject.Dispose();
                }
            }
        }

        /// <summary>
        /// Mirror of Apply: the arrivals are removed from the highest index down and the departed
        /// snapshots reinserted from the lowest index up, so [A, D] returns to [A, B, C].
        /// </summary>
        public void Revert(AbstractObject formObj)
        {
            BaseContainerObject baseContainerObject = (BaseContainerObject)formObj;
            Dictionary<Guid, ObjectWithProperties> dictionary = new Dictionary<Guid, ObjectWithProperties>(m_newObjects.Count);
            List<IndexObjectPair> list = new List<IndexObjectPair>(m_newObjects);
            list.Sort();
            list.Reverse();
            foreach (IndexObjectPair indexObjectPair in list)
            {
                ObjectWithProperties objectWithProperties = baseContainerObject[indexObjectPair.Index];
                if (!objectWithProperties.ID.Equals(indexObjectPair.ObjectId))
                {
                    throw new InvalidOperationException("Unable to find object with id = " + indexObjectPair.ObjectId);
                }
                dictionary.Add(objectWithProperties.ID, objectWithProperties);
                baseContainerObject.Remove(objectWithProperties);
            }
            list = new List<IndexObjectPair>(m_outdatedObjects);
            list.Sort();
            foreach (IndexObjectPair indexObjectPair2 in list)
            {
                baseContainerObject.Insert(indexObjectPair2.Index, indexObjectPair2.Object);
                baseContainerObject[indexObjectPair2.Index].Visible = true;
                ObjectWithProperties objectWithProperties2;
                if (dictionary.TryGetValue(indexObjectPair2.ObjectId, out objectWithProperties2))
                {
                    Link link = baseContainerObject[indexObjectPair2.Index].Link;
                    if (object.Equals(link, objectWithProperties2.Link))
                    {
                        link.LinkType = objectWithProperties2.Link.LinkType;
                        baseContainerObject[indexObjectPair2.Index].AudioDeviceName = objectWithProperties2.AudioDeviceName;
                        dictionary.Remove(indexObjectPair2.ObjectId);
                    }
                }
            }
            foreach (KeyValuePair<Guid, ObjectWithProperties> item in dictionary)
            {
                item.Value.CloseAudioDevice(true);
                item.Value.Dispose();
            }
            foreach (KeyValuePair<Guid, IObjectDiff> changedObject in m_changedObjects)
            {
                ObjectWithProperties objectById = baseContainerObject.GetObjectById(changedObject.Key);
                if (objectById == null)
                {
                    throw new InvalidOperationException("Unable to find object with id = " + changedObject.Key);
                }
                changedObject.Value.Revert(objectById);
            }
        }

        private struct IndexObjectPair : IComparable<IndexObjectPair>, IDisposable
        {
            private readonly ObjectWithProperties m_object;

            public IndexObjectPair(int index, ObjectWithProperties obj)
            {
                // Assigning default first gives every field a value before the auto-property
                // setter runs, as a struct constructor requires.
                this = default(IndexObjectPair);
                Index = index;
                // A clone is stored rather than the caller's object. AbstractBLOBObject clones are
                // packed while held and unpacked again by Object.
                ObjectWithProperties objectWithProperties = obj.Clone();
                if (objectWithProperties is AbstractBLOBObject)
                {
                    ((AbstractBLOBObject)objectWithProperties).Pack();
                }
                m_object = objectWithProperties;
            }

            public int Index { get; private set; }

            public Guid ObjectId
            {
                get
                {
                    return m_object.ID;
                }
            }

            public ObjectWithProperties Object
            {
                get
                {
                    ObjectWithProperties result = m_object.Clone();
                    if (result is AbstractBLOBObject)
                    {
                        ((AbstractBLOBObject)result).Unpack();
                    }
                    return result;
                }
            }

            public int CompareTo(IndexObjectPair other)
            {
                // Ordering uses only Index, which is all Sort needs to set the removal and
                // insertion order.
                return Index.CompareTo(other.Index);
            }

            public void Dispose()
            {
                // Media objects release their control before the snapshot is disposed.
                if (m_object is BaseMediaObject)
                    ((BaseMediaObject)m_object).DisposeControl();
                m_object.Dispose();
            }
        }
    }
}
