/*
 * Visitor entry point: an object accepts an IVisitor through VisitObject.
 */
namespace EldeVel.Model.Visitors
{
    public interface IVisitorObject
    {
        void VisitObject( IVisitor pVisitor );
    }
}
