using System.Collections.Generic;
using System;
using EldeVel.Model.EraserController.ErasableObjects;
namespace EldeVel.Model.EraserController
{
	/// <summary>
	/// Contains two dictionaries: one <owpGuid--index(value)> and one <index--owp tree>.
	/// It has two methods for retrieving info from 'Owp Tree'.
	/// </summary>
	internal sealed class Trees
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		internal Trees()
		{
			// Maps an object's Guid to its index in the drawing; the index is the key into
			// owpTrees, so both dictionaries must always be updated together.
			owpIndex = new Dictionary<Guid, Int32>();
			// Keyed by object index; each vertex stores its container's index, so following
			// ContainerIndx walks upward until -1, which marks a Page root.
			owpTrees = new Dictionary<Int32, OwpVertex>();
		}


		/// <summary>
		/// Given the index of the object return the container object in tree structure.
		/// </summary>
		/// <param name="objIndx">The object index in the drawing.</param>
		/// <returns>The container vertex of concrete object.</returns>
		internal OwpVertex GetContainerVertexOfObject(Int32 objIndx)
		{
			OwpVertex resultVertex;
			// An index never passed to CreateTreeVertex fails here with an exception instead of
			// returning null.
			if (owpTrees.TryGetValue(objIndx, out resultVertex) == false)
			{
				throw new ArgumentException("Unknown object with " + objIndx + " index.");
			}

			// A root vertex (a Page) has no container and is returned as its own container.
			if (resultVertex.ContainerIndx == -1)
			{
				return resultVertex;
			}
			OwpVertex containerVertex;
			if (owpTrees.TryGetValue(resultVertex.ContainerIndx, out containerVertex))
			{
				return containerVertex;
			}
			throw new ArgumentException("Unknown container index.");
		}


		/// <summary>
		/// Indicates if object with particular owpGuid is added to the tree.
		/// </summary>
		internal bool IsAdded(Guid owpGuid)
		{
			Int32 objIndx;
			if (TryGetOwpIndex(owpGuid, out objIndx))
			{
				return true;
			}
			return false;
		}


		/// <summary>
		/// Add an erasable object into tree.
		/// </summary>
		/// <param name="obj">Erasable object.</param>
		internal void CreateTreeVertex(ErasableObject obj)
		{
			Int32 objIndx;
			var owp = obj.Owp;
			// Duplicate Guids are rejected, so each object may be added once; Remove must come
			// first before re-adding.
			if (TryGetOwpIndex(obj.Id, out objIndx) == false)
			{
				owpIndex.Add(obj.Id, obj.ObjIndx);
				// The parent must already be in the tree, so containers have to be added before
				// their children or GetContainerIndxForOwp throws.
				Int32 containerIndx = GetContainerIndxForOwp(owp);
				OwpVertex vertex = obj.CreateTreeVertex(containerIndx);
				// Keyed by obj.ObjIndx rather than the value found in owpIndex; two objects
				// sharing an index would make Add throw after owpIndex was already updated.
				owpTrees.Add(obj.ObjIndx, vertex);
			}
			else
			{
				throw new ArgumentException("The owp tree contains this object.");
			}
		}


		/// <summary>
		/// Computes the overall transformation matrix of an object in case objects are grouped.
		/// </summary>
		/// <param name="obj">Erasable object.</param>
		/// <returns>The overall transformation matrix of the object.</returns>
		internal System.Drawing.Drawing2D.Matrix ComputeCompleteTransformationMatrix(ErasableObject obj)
		{
			Int32 crrIndx = obj.ObjIndx;
			// Starts from the object's own complete matrix; the Multiply calls below change that
			// instance in place.
			var resultMatrix = obj.CompleteTransformMatrix;
			Int32 index = crrIndx;
			// Walks from the object up to the Page, appending each vertex's matrix so inner
			// transforms apply first and outer ones later. The object's own vertex is included as
			// the first step; the loop ends at the root's ContainerIndx of -1.
			while (index >= 0)
			{
				OwpVertex vertex;
				if (owpTrees.TryGetValue(index, out vertex))
				{
					resultMatrix.Multiply(vertex.TransformMatrix, System.Drawing.Drawing2D.MatrixOrder.Append);
					index = vertex.ContainerIndx;
				}
				else
				{
					// A gap in the chain means the tree is missing a vertex, so partial results
					// are not returned.
					throw new ArgumentException(String.Format("The vertex with index {0} in owpTrees was not found.", index));
				}
			}
			return resultMatrix;
		}


		/// <summary>
		/// Clear all data.
		/// </summary>
		internal void Clear()
		{
			owpIndex.Clear();
			owpTrees.Clear();
		}


		/// <summary>
		/// Remove an object from tree structure.
		/// </summary>
		/// <param name="owpGuid">Owp object Guid.</param>
		internal void Remove(Guid owpGuid)
		{
			Int32 objIndx;
			// Unknown Guids are ignored. Children of the removed vertex keep its index as their
			// container and are not removed with it.
			if (TryGetOwpIndex(owpGuid, out objIndx))
			{
				owpIndex.Remove(owpGuid);
				owpTrees.Remove(objIndx);
			}
		}

		/// <summary>
		/// Create a node represented by owp group and add it to the tree.
		/// </summary>
		/// <param name="group">Owp group.</param>
		/// <param name="childrenGuids">Selected children in the group.</param>
		internal void AddChildrenGuids(Group group, List<Guid> childrenGuids)
		{
			Int32 objIndx;
			Guid groupGuid = group.Id;
			// Does nothing if the group or its vertex is absent; otherwise the existing vertex is
			// replaced by a copy holding the child Guids.
			if (TryGetOwpIndex(groupGuid, out objIndx))
			{
				OwpVertex parentVertex;
				if (owpTrees.TryGetValue(objIndx, out parentVertex))
				{
					owpTrees[objIndx] = new OwpVertex(parentVertex, childrenGuids);
				}
			}
		}

		/// <summary>
		/// Given an object guid get its index in drawing's file list.
		/// </summary>
		/// <param name="owpGuid">Owp guid.</param>
		/// <param name="objIndx">Object index.</param>
		/// <returns>True if object index is found, initial value otherwise.</returns>
		private bool TryGetOwpIndex(Guid owpGuid, out Int32 objIndx)
		{
			if (owpIndex != null)
			{
				int resultIndex;
				if (owpIndex.TryGetValue(owpGuid, out resultIndex))
				{
					objIndx = resultIndex;
					return true;
				}

				// Int32.MinValue is a sentinel that can never be a valid index and would stop the
				// container walk, which needs an index of 0 or more.
				objIndx = Int32.MinValue;
				return false;
			}
			throw new System.ArgumentNullException("owpIndex dictionary is null");
		}

		/// <summary>
		/// Given an object guid gets tree container index.
		/// </summary>
		/// <param name="owp">Owp object.</param>
		/// <returns>owp tree container index.</returns>
		private Int32 GetContainerIndxForOwp(EldeVel.Model.Abstractions.ObjectWithProperties owp)
		{
			// Pages are roots; every other object needs a parent that is already registered.
			if (owp is Page)
			{
				return -1;
			}
			if (owp.Parent == null)
			{
				throw new System.ArgumentException("The parent container for owp object is null.");
			}
			Int32 parentIndx;
			if (!TryGetOwpIndex(owp.Parent.ID, out parentIndx))
			{
				throw new System.ArgumentException("The owp object is in unknown parent container.");
			}
			return parentIndx;
		}


		#region Data Members
		/// <summary>
		/// A dictionary of <owpGuid--index(value)> type.
		/// </summary>
		private readonly Dictionary<Guid, Int32> owpIndex;

		/// <summary>
		/// A dictionary of <index(value)--treeVertex> type.
		/// </summary>
		private readonly Dictionary<Int32, OwpVertex> owpTrees;
		#endregion Data Members
	}
}
