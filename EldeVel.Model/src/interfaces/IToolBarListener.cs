/*
 * Declares one callback for releasing every pressed drawing-tool button.
 */
namespace EldeVel.Model.interfaces { 
    public interface IToolBarListener
    {
        void UnPressAllDrawingToolButtons();
    }
}
