/*
 * Pen pointer state: selection may always begin, an alternate-button press may always show the
 * palette, and no point counts as being over a link or shade; everything else comes from the
 * alterable base.
 */
using EldeVel.Model.Interface;
using Win32Interop;
using static Win32Interop.Win32Constants;

namespace EldeVel.Controller.Actions.ActionState
{
    sealed class PenPointerActionState : BaseAlterablePointerActionState
    {
        bool Button2Down { get; set; }
        bool Button3Down { get; set; }
        int SwitchPosition { get; set; }

        public override bool CanBeginSelection(IPerson Person)
        {
            return true;
        }

        public override bool CanShowPalette()
        {
            if (IsAltButtonPressed)
                return true;
            return base.CanShowPalette();
        }

        public override bool IsPointOnLinkOrShade()
        {
            return false;
        }
    }
}
