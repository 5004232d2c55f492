/*
 * Pointer down, move and up callbacks, each carrying PointerActionParameters, plus a double-click
 * callback with no parameters. IView registers these listeners through AddMouseListener.
 */
using EldeVel.Model.Interface.Parameters;

namespace EldeVel.Model.Interface
{
    public interface IPointerActionListener
    {
        void OnDoubleClick();
        void OnPointerDown(PointerActionParameters pParameters);
        void OnPointerMove(PointerActionParameters pParameters);
        void OnPointerUp(PointerActionParameters pParameters);
    }
}
