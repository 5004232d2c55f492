/*
 * Receives status-bar coordinate updates and zoom changes for menus.
 */
namespace EldeVel.Model.Interface
{
    public interface IMenuListener
    {
        void UpdateStatusBarPanel(int x, int y);

        void ZoomChanged(int newZoom);
    }
}
