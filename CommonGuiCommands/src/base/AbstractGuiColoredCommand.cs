/*
 * Adds a color and a pen flag to a radio-style GUI command. Setting Color raises the change
 * notification through OnChange, but setting IsPen does not. The pen commands pass true for the
 * flag and refresh Color from their profile on every Execute.
 */
using System.Drawing;
namespace CommonGuiCommands.@base
{
    public abstract class AbstractGuiColoredCommand : AbstractGuiRadioCommand
    {

        protected AbstractGuiColoredCommand(GuiCommandManager.CommandNames pName, string pCaption, bool pIsPen) : base(pName, pCaption)
        {
            _isPen = pIsPen;
        }

        public Color Color
        {
            get
            {
                return _Color;
            }

            set
            {
                _Color = value;
                OnChange();
            }
        }

        public bool IsPen
        {
            get
            {
                return _isPen;
            }

            set
            {
                _isPen = value;
            }
        }

        #region Fields

        private Color _Color;

        private bool _isPen;

        #endregion
    }
}
