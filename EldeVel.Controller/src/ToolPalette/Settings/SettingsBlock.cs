/*
 * Common ground of the fill, line, transparency and text blocks that the settings tabs and the
 * properties window hold: a titled group of labelled rows, and the SettingsChanged routed event
 * that each block raises when the user changes one of its controls. A combo box's own
 * SelectionChanged is marked handled, so it does not reach an enclosing tab control.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using EldeVel.Localization;

namespace EldeVel.Controller.ToolPalette.Settings
{
    public abstract class SettingsBlock : UserControl
    {
        public static readonly RoutedEvent SettingsChangedEvent = EventManager.RegisterRoutedEvent(
            "SettingsChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SettingsBlock));

        protected readonly StackPanel Rows = new StackPanel();

        protected SettingsBlock(string header)
        {
            Content = new GroupBox { Header = Locale.RemoveAccelerationKeys(header), Content = Rows };
        }

        public event RoutedEventHandler SettingsChanged
        {
            add { AddHandler(SettingsChangedEvent, value); }
            remove { RemoveHandler(SettingsChangedEvent, value); }
        }

        protected void RaiseSettingsChanged()
        {
            RaiseEvent(new RoutedEventArgs(SettingsChangedEvent, this));
        }

        protected static FrameworkElement AddRow(Panel parent, string label, FrameworkElement control)
        {
            var row = new DockPanel();
            row.Children.Add(new Label { Content = Locale.RemoveAccelerationKeys(label), MinWidth = 90 });
            row.Children.Add(control);
            parent.Children.Add(row);
            return row;
        }

        /// <summary>Selects the value, adding it first when the box does not list it.</summary>
        protected static void Select(Selector box, object value)
        {
            if (!box.Items.Contains(value))
                box.Items.Add(value);
            box.SelectedItem = value;
        }

        protected static void OnSelected(Selector box, Action changed)
        {
            box.SelectionChanged += (sender, e) => { e.Handled = true; changed(); };
        }

        protected static void AddItems(ItemsControl box, Array values)
        {
            foreach (object value in values)
                box.Items.Add(value);
        }
    }
}
