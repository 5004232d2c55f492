/*
 * Lets all drawing tool buttons on the toolbar be released at once.
 */
namespace EldeVel.Model.Interface
{
    public interface IToolBarListener
    {
        void UnPressAllDrawingToolButtons();
    }
}
