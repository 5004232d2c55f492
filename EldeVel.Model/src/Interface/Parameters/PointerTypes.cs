/*
 * Pointer kinds. EMULATOR is set to 255, and the others take the values 0 to 2.
 */
namespace EldeVel.Model.Interface.Parameters
{
    public enum PointerTypes
    {
        FINGER,
        MOUSE,
        PEN,
        EMULATOR = 255
    }
}
