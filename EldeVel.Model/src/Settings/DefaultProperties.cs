/*
 * Stores two tool palette flags: SetDefaultValues turns the general palette on and the small one
 * off, and SetValue assigns either flag from text while ignoring any other name.
 */
namespace EldeVel.Model.Settings
{
    /// <summary>
    /// Represent the settings with default values
    /// </summary>
    public struct DefaultProperties
    {
        public bool ToolPaletteGeneral { get; set; }
        public bool ToolPaletteSmall { get; set; }

        public void SetDefaultValues()
        {
            ToolPaletteGeneral = true;
            ToolPaletteSmall = false;
        }

        /// <summary>
        /// Matching is exact and case-sensitive; Convert.ToBoolean accepts "true" or "false" in any
        /// case and throws FormatException on other text.
        /// </summary>
        public void SetValue(string name, string value)
        {
            if (name.Equals("ToolPaletteGeneral"))
            {
                ToolPaletteGeneral = System.Convert.ToBoolean(value);
            }
            else if (name.Equals("ToolPaletteSmall"))
            {
                ToolPaletteSmall = System.Convert.ToBoolean(value);
            }
        }
    }
}
