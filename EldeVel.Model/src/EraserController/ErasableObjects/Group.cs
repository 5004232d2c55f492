/*
 * Represents a grouped container as an erasable object of type Group. Its members expose the
 * container and build a tree vertex from its transform matrix. The segment, erase, create and
 * cache operations all throw NotSupportedException, so this object takes part only in tree
 * building, not in segment-level erasing.
 */
using EldeVel.Model.Abstractions;
using System.Collections.Generic;

namespace EldeVel.Model.EraserController.ErasableObjects
{
    /// <summary>
    /// This class created for storing group data
    /// </summary>
    internal sealed class Group : ErasableObject
    {
        /// <summary>
        /// Holds the result of an "as" cast, so it is null when the passed object is not a
        /// BaseContainerObject, even though the base still received its ID.
        /// </summary>
        private readonly BaseContainerObject container;
        #region Properties(x)
        public override ObjsTypes Type
        {
            get { return ObjsTypes.Group; }
        }

        public override ObjectWithProperties Owp
        {
            get { return container; }
        }

        public BaseContainerObject Container
        {
            get { return container; }
        }
        #endregion //Properties(x)

        /// <summary>
        /// Creates new Group object
        /// </summary>
        /// <param name="groupIndx">global index of group in indexerGroups</param>
        public Group(int groupIndx, ObjectWithProperties container)
            : base(groupIndx, container.ID)
        {
            this.container = container as BaseContainerObject;
        }

        internal override void SetObjSegmentsInGrid(Grid grid)
        {
            // A group supplies no segments of its own to the grid; calling this throws.
            throw new System.NotSupportedException();
        }

        //prepare OwpVertex for building ErasableObjectTree
        internal override OwpVertex CreateTreeVertex(int containerIndx)
        {
            // The vertex takes the container's own transform through Owp together with the index
            // the caller passes in.
            return new OwpVertex(containerIndx, Owp.TransformMatrix, container);
        }

        internal override List<Segment> FindErasedParts(int cell, Grid grid, Drawn.Eraser eraser, bool isCellInsideEraser)
        {
            throw new System.NotSupportedException();
        }
        
        internal override List<CreatedObject> CreateNewObjects(List<Segment> objErasedParts)
        {
            throw new System.NotSupportedException();
        }

        #region IDisposeHandler properties(x)
        public override bool NeedUpdateSegments
        {
            get { throw new System.NotSupportedException(); }
        }
        #endregion
        internal override void SetObjInCache()
        {
            throw new System.NotSupportedException();
        }
    }
}
