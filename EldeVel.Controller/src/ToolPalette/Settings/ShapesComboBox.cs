/*
 * A combo box that draws each shape item in the colour of its item container. When a container is
 * prepared for a Path, both Stroke and Fill are bound to the container's Foreground, so any change
 * of that Foreground recolours the shape. Other items or containers keep the base behaviour.
 */
using System.Windows;
using System.Windows.Data;
using System.Windows.Shapes;
using EldeVel.InteractionControls;

namespace EldeVel.Controller.ToolPalette.Settings
{
    public class ShapesComboBox : InteractionComboBox
    {
        protected override void PrepareContainerForItemOverride(DependencyObject element, object obj)
        {
            base.PrepareContainerForItemOverride(element, obj);

            var path = obj as Path;
            var item = element as InteractionComboBoxItem;

            if (path != null && item != null)
            {
                var fbind = new Binding("Foreground") { Source = item };

                path.SetBinding(Path.StrokeProperty, fbind);
                path.SetBinding(Path.FillProperty, fbind);
            }
        }
    }
}
