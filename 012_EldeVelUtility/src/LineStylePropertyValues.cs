namespace EldeVel.Utility
{
    /// <summary>
    /// Explicit values overlap: StyleRainbow restarts at 7, giving StyleFalseRainbowVioletOut 9,
    /// while StyleFancyStarA is 6 and StyleFancyStarB restarts at 11.
    /// </summary>
    public enum LineStylePropertyValues : int
    {
        StyleSolid,
        StyleDotted,
        StyleDashed,
        StyleDotDashed,
        StyleDotDotDashed,
        None,
        StyleFancyStarA,
        StyleFancyStarB = 11,
        StyleFancyBrilliantA,
        StyleFancyHeartB,
        StyleRainbow = 7,
        StyleFalseRainbowRedOut,
        StyleFalseRainbowVioletOut
    }
}
