/*
 * Routed event arguments that carry which setting property changed.
 */
using System.Windows;
using EldeVel.Utility;

namespace EldeVel.Controller.ToolPalette.Settings
{
    public class SettingChangeEventArgs : RoutedEventArgs
    {
        public PropertyTypes SettingPropertyType { get; private set; }

        public SettingChangeEventArgs(RoutedEvent routedEvent, object source)
            : base(routedEvent, source)
        {
            // The default is PropertyTypes.all, so a setting event raised without a property type
            // covers every property.
            SettingPropertyType = PropertyTypes.all; 
           
        }

        public SettingChangeEventArgs(RoutedEvent routedEvent, object source, PropertyTypes settingPropertyType)
            : this(routedEvent, source)
        {
            SettingPropertyType = settingPropertyType;
        }
    }
}
