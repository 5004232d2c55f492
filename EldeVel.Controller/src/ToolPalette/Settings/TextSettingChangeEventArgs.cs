/*
 * Routed event arguments for text-setting changes that carry an EventType. The two-argument
 * constructor leaves EventType at its default, and its setter is private.
 */
using System.Windows;
using EldeVel.Utility;

namespace EldeVel.Controller.ToolPalette.Settings
{
    public class TextSettingChangeEventArgs : RoutedEventArgs
    {
        public EventType EventType { get; private set; }

        public TextSettingChangeEventArgs(RoutedEvent routedEvent, object source)
            : base(routedEvent, source)
        {
        }

        public TextSettingChangeEventArgs(RoutedEvent routedEvent, object source, EventType eventType)
            : this(routedEvent, source)
        {
            EventType = eventType;
        }
    }
}
