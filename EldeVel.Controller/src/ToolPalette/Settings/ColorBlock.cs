/*
 * Colour chooser of the settings blocks: a combo box of colour swatches. Setting Color to a colour
 * that is not in the list adds it as a swatch. A change of the chosen swatch raises
 * SelectionChanged. Person is the person whose input works the block.
 */
using System.Windows.Media;
using System.Windows.Shapes;
using EldeVel.InteractionControls;
using EldeVel.Model.Interface;

namespace EldeVel.Controller.ToolPalette.Settings
{
    public class ColorBlock : InteractionComboBox
    {
        private static readonly Color[] s_colors =
        {
            Colors.Black, Colors.White, Colors.Gray, Colors.Red, Colors.Orange, Colors.Yellow,
            Colors.Green, Colors.Cyan, Colors.Blue, Colors.Magenta, Colors.Brown, Colors.Transparent
        };

        public ColorBlock()
        {
            foreach (Color color in s_colors)
                AddSwatch(color);
            SelectedIndex = 0;
        }

        public IPerson Person { get; set; }

        public Color Color
        {
            get { return SelectedItem == null ? Colors.Transparent : (Color)((Rectangle)SelectedItem).Tag; }
            set
            {
                foreach (Rectangle swatch in Items)
                {
                    if ((Color)swatch.Tag == value)
                    {
                        SelectedItem = swatch;
                        return;
                    }
                }
                SelectedItem = AddSwatch(value);
            }
        }

        private Rectangle AddSwatch(Color color)
        {
            var swatch = new Rectangle { Width = 60, Height = 14, Fill = new SolidColorBrush(color), Stroke = Brushes.Gray, Tag = color };
            Items.Add(swatch);
            return swatch;
        }
    }
}
