/*
 * Holds DT settings as public fields with fixed defaults. SetDefaultValues fills every field,
 * SetValue overwrites one field from a name and string value pair, and two Point properties read
 * or write the paired X and Y fields. Because this is a struct, changes made through a copy do not
 * reach the original.
 */
using System.Drawing;

namespace EldeVel.Model.Settings
{
    /// <summary>
    /// Represent the settings with default values required for DT application
    /// </summary>
    public struct DTProperties
    {
        public bool SameWidth;
        public int ToolbarXPos;
        public string ShrinkState;
        public int ToolbarYPos;
        public bool FingerToolPaletteFullSize;
        public int WhiteBoadrToolPaletteXPos;
        public int WhiteBoadrToolPaletteYPos;
        public int DefaultHighlighterTransrency;

        public void SetDefaultValues()
        {
            SameWidth = false;
            ToolbarXPos = 1;
            ShrinkState = "FillSize";
            ToolbarYPos = 1;
            FingerToolPaletteFullSize = true;
            WhiteBoadrToolPaletteXPos = 1;
            WhiteBoadrToolPaletteYPos = 1;
            DefaultHighlighterTransrency = 127;
        }

        /// <summary>
        /// Names are matched exactly and case-sensitively, and unknown names are ignored. Boolean
        /// and integer values go through Convert, so text that does not parse throws
        /// FormatException, and a null value yields false or 0.
        /// </summary>
        public void SetValue(string name, string value)
        {
            if (name.Equals("SameWidth"))
            {
                SameWidth = System.Convert.ToBoolean(value);
            }
            else if (name.Equals("ToolbarXPos"))
            {
                ToolbarXPos = System.Convert.ToInt32(value);
            }
            else if (name.Equals("ShrinkState"))
            {
                ShrinkState = value;
            }
            else if (name.Equals("ToolbarYPos"))
            {
                ToolbarYPos = System.Convert.ToInt32(value);
            }
            else if (name.Equals("FingerToolPaletteFullSize"))
            {
                FingerToolPaletteFullSize = System.Convert.ToBoolean(value);
            }
            else if (name.Equals("WhiteBoadrToolPaletteXPos"))
            {
                WhiteBoadrToolPaletteXPos = System.Convert.ToInt32(value);
            }
            else if (name.Equals("WhiteBoadrToolPaletteYPos"))
            {
                WhiteBoadrToolPaletteYPos = System.Convert.ToInt32(value);
            }
            else if (name.Equals("DefaultHighlighterTransrency"))
            {
                DefaultHighlighterTransrency = System.Convert.ToInt32(value);
            }
        }
        
        /// <summary>
        /// Each get builds a new Point from the two fields, and each set splits the Point back into
        /// them.
        /// </summary>
        public Point ToolbarLocation
        {
            get { return new Point(ToolbarXPos, ToolbarYPos); }
            set
            {
                ToolbarXPos = value.X;
                ToolbarYPos = value.Y;
            }
        }

        public Point WhiteBoardToolPalettePosition
        {
            get { return new Point(WhiteBoadrToolPaletteXPos, WhiteBoadrToolPaletteYPos); }
            set
            {
                WhiteBoadrToolPaletteXPos = value.X;
                WhiteBoadrToolPaletteYPos = value.Y;
            }
        }
    }
}
