/*
 * A tool command for the cloner. It passes the cloner command type and its localized title to
 * AbstractGuiToolCommand and adds no behaviour of its own.
 */
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.GuiCommands
{
    internal sealed class ClonerGuiCommand : AbstractGuiToolCommand
    {
        #region Construction

        public ClonerGuiCommand(IPerson pPerson)
            : base(pPerson, GuiCommandType.Cloner, Locale.InfiniteClonerSelect)
        {
        }
        #endregion
    }
}
