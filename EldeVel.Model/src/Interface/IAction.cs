/*
 * An action that takes pointer, drag-and-drop and gesture input through the three listener
 * interfaces it extends, and can be interrupted.
 */
using EldeVel.Model.Interface.Parameters;

namespace EldeVel.Model.Interface
{
    public interface IAction : IPointerActionListener, IDragDropListener, IGestureListener
    {
        IPointerActionState PointerActionState { get; }
        bool IsActionFinishing { get; }
        void Inerrupt();
    }
}
