using System;


namespace EldeVel.Model.ToolPalette
{
    /// <summary>
    /// Bit flags, so values may be combined with |. NotDefined is 1, not 0, so default(HideRules)
    /// matches no named member.
    /// </summary>
    [Flags]
    public enum HideRules
    {
        NotDefined          = 0x0001,
        RevertHideFlag      = 0x0002,
        HideAfterExecution  = 0x0004,
        HideOnToolListClick = 0x0008,
        HideOnBttnClick     = 0x0010,
    }
}
