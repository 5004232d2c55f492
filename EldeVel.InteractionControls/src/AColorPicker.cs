/*
 * Provides a fixed palette of 48 RGB colours and a one-way binding converter that turns a Color
 * into a SolidColorBrush, so a colour value can be bound where a Brush is expected. The palette is
 * built in the constructor. The converter does not use the palette and can be used on its own in
 * any binding.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows;

namespace EldeVel.InteractionControls
{
    class CustomColors
    {
        /// <summary>
        /// Backing list for SelectableColors; the setter swaps in the caller's list as is, with no
        /// copy and no null check.
        /// </summary>
        private List<Color> _SelectableColors;
        public List<Color> SelectableColors
        {
            get { return _SelectableColors; }
            set { _SelectableColors = value; }
        }

        private static int CompareColors(Color x, Color y)
        {
            if (x == y) return 0;
            return ((x.R + x.G + x.B) > (y.R + y.G + y.B)) ? 1 : -1;
        }


        /// <summary>
        /// Every instance builds its own list, so changing one instance's palette never affects
        /// another. Colours stay in the order they are added.
        /// </summary>
        public CustomColors()
        {
            _SelectableColors = new List<Color>();
            _SelectableColors.Add(Color.FromRgb(255, 128, 128));
            _SelectableColors.Add(Color.FromRgb(255, 255, 128));
            _SelectableColors.Add(Color.FromRgb(128, 255, 128));
            _SelectableColors.Add(Color.FromRgb(0, 255, 128));
            _SelectableColors.Add(Color.FromRgb(128, 255, 255));
            _SelectableColors.Add(Color.FromRgb(0, 128, 255));
            _SelectableColors.Add(Color.FromRgb(255, 128, 192));
            _SelectableColors.Add(Color.FromRgb(255, 128, 255));
            _SelectableColors.Add(Color.FromRgb(255, 0, 0));
            _SelectableColors.Add(Color.FromRgb(255, 255, 0));
            _SelectableColors.Add(Color.FromRgb(128, 255, 0));
            _SelectableColors.Add(Color.FromRgb(0, 255, 64));
            _SelectableColors.Add(Color.FromRgb(0, 255, 255));
            _SelectableColors.Add(Color.FromRgb(0, 128, 192));
            _SelectableColors.Add(Color.FromRgb(128, 128, 192));
            _SelectableColors.Add(Color.FromRgb(255, 0, 255));
            _SelectableColors.Add(Color.FromRgb(128, 64, 64));
            _SelectableColors.Add(Color.FromRgb(255, 128, 64));
            _SelectableColors.Add(Color.FromRgb(0, 255, 0));
            _SelectableColors.Add(Color.FromRgb(0, 128, 128));
            _SelectableColors.Add(Color.FromRgb(0, 64, 128));
            _SelectableColors.Add(Color.FromRgb(128, 128, 255));
            _SelectableColors.Add(Color.FromRgb(128, 0, 64));
            _SelectableColors.Add(Color.FromRgb(255, 0, 128));
            _SelectableColors.Add(Color.FromRgb(128, 0, 0));
            _SelectableColors.Add(Color.FromRgb(255, 128, 0));
            _SelectableColors.Add(Color.FromRgb(0, 128, 0));
            _SelectableColors.Add(Color.FromRgb(0, 128, 64));
            _SelectableColors.Add(Color.FromRgb(0, 0, 255));
            _SelectableColors.Add(Color.FromRgb(0, 0, 160));
            _SelectableColors.Add(Color.FromRgb(128, 0, 128));
            _SelectableColors.Add(Color.FromRgb(128, 0, 255));
            _SelectableColors.Add(Color.FromRgb(64, 0, 0));
            _SelectableColors.Add(Color.FromRgb(128, 64, 0));
            _SelectableColors.Add(Color.FromRgb(0, 64, 0));
            _SelectableColors.Add(Color.FromRgb(0, 64, 64));
            _SelectableColors.Add(Color.FromRgb(0, 0, 128));
            _SelectableColors.Add(Color.FromRgb(0, 0, 64));
            _SelectableColors.Add(Color.FromRgb(64, 128, 64));
            _SelectableColors.Add(Color.FromRgb(64, 0, 128));
            _SelectableColors.Add(Color.FromRgb(0, 0, 0));
            _SelectableColors.Add(Color.FromRgb(128, 128, 0));
            _SelectableColors.Add(Color.FromRgb(128, 128, 64));
            _SelectableColors.Add(Color.FromRgb(128, 128, 128));
            _SelectableColors.Add(Color.FromRgb(64, 128, 128));
            _SelectableColors.Add(Color.FromRgb(192, 192, 192));
            _SelectableColors.Add(Color.FromRgb(64, 0, 64));
            _SelectableColors.Add(Color.FromRgb(255, 255, 255));
        }
    }

    /// <summary>
    /// Declares the Color-to-Brush direction for binding tooling; it does not restrict what values
    /// are passed in at run time.
    /// </summary>
    [System.Windows.Data.ValueConversion(typeof(Color), typeof(Brush))]
    public class ColorToSolidColorBrushConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// A non-null value is unboxed as Color, so any other type throws InvalidCastException. A
        /// null value gives a brush with the default colour instead of failing.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            if (value != null)
                return new SolidColorBrush((Color)value);
            else
                return new SolidColorBrush();
        }

        /// <summary>
        /// Conversion is one-way; a TwoWay binding that writes back through this converter throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

}
