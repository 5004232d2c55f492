/*
 * Narrows a command that creates several objects to one whose single result is the first entry of
 * the inherited created-objects collection, and allows it to run only when that collection is
 * non-empty.
 */
using System.Drawing;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Factory;
using EldeVel.Utility;

namespace EldeVel.Model.Commands
{
    public abstract class BaseCreateObjectCommand : BaseCreateObjectsCommand
    {
        protected BaseCreateObjectCommand(CommandName pCommandName, Page pParent, CreationFactory pFactory)
            : base(pCommandName, pParent, pFactory) { }

        protected BaseCreateObjectCommand(CommandName pCommandName, Page pParent, CreationFactory pFactory, CommandStyle pStyle)
            : base(pCommandName, pParent, pFactory, pStyle) { }

        /// <summary>
        /// Reads index 0 without a count check, so it should only be used after CanExecute has
        /// returned true.
        /// </summary>
        protected ObjectWithProperties CreatedObject => CreatedObjects[0];

        /// <summary>
        /// Both conditions must hold: the inherited point checks and at least one created object.
        /// </summary>
        public override bool CanExecute(PointF pPoint1, PointF pPoint2)
            => base.CanExecute(pPoint1, pPoint2) && CreatedObjects.Count > 0;
    }
}
