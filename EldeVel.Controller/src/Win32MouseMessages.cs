/*
 * The window messages of the left mouse button that the additional tool palettes' window hook
 * tells apart.
 */
namespace EldeVel.Controller
{
    public enum Win32MouseMessages
    {
        WM_LBUTTONDOWN = 0x0201,
        WM_LBUTTONUP = 0x0202
    }
}
