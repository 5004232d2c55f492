/*
 * Immutable pairing of a created ObjectWithProperties with its NewObjEndpoints and the ParentIndx
 * index it belongs to.
 */
using EldeVel.Model.Abstractions;

namespace EldeVel.Model.EraserController
{
    internal struct CreatedObject
    {
        internal readonly ObjectWithProperties Owp;
        internal readonly int ParentIndx;

        internal readonly NewObjEndpoints EndPoints;

        internal CreatedObject(int parentIndx, NewObjEndpoints endPoints, ObjectWithProperties owp)
        {
            Owp = owp;
            EndPoints = endPoints;
            ParentIndx = parentIndx;
        }
    }
}
