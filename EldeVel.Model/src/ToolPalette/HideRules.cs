/*
 * Combinable bit flags in which each member except No is a distinct power of two, so several can
 * be joined with | in one HideRules value.
 */
using System;


namespace EldeVel.Model.ToolPalette
{
    [Flags]
    public enum HideRules
    {
        NotDefined          = 0x0001,
        RevertHideFlag      = 0x0002,
        HideAfterExecution  = 0x0004,
        HideOnToolListClick = 0x0008,
        HideOnBttnClick     = 0x0010,
        NeedAdvanced        = 0x0020,
        NeedFriendsShow     = 0x0040,
        NeedHaveFunShow     = 0x0080,
        ShouldUncheckCommandButtons = 0x0100,
        ShouldUncheckChildButtons   = 0x0200,
        /// <summary>
        /// No aliases NotDefined (0x0001), not zero, so default(HideRules) matches no named member.
        /// </summary>
        No = NotDefined,
    }
}
