/*
 * Computes an IObjectDiff between two objects of type T, and applies one.
 */
using EldeVel.Model.UndoRedo.Interface;

namespace EldeVel.Model.Interface
{
    public interface IDistinguishable<T>
    {
        IObjectDiff CalcDifference(T pOther);
        void ApplyDifference(IObjectDiff pDifference);
    }
}
