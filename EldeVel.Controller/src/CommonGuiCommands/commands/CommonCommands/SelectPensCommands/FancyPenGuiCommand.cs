/*
 * Selects the fancy pen tool type and hands the person's fancy pen profile to the shared
 * multivariant tool command logic.
 */
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model;
using EldeVel.Model.Interface;
using EldeVel.Model.Profiler;
using EldeVel.Utility;

namespace EldeVel.Controller.CommonGuiCommands.commands.CommonCommands.SelectPensCommands
{
    /// <summary>
    /// Command initiating changing toolbar to fancy pen toolbar.
    /// </summary>
    public sealed class FancyPenGuiCommand : AbstractGuiMultivariantToolCommand
    {
        public FancyPenGuiCommand(IPerson pPerson)
            : base(pPerson, GuiCommandType.PenFancy, Locale.FancyPen)
        {

        }

        #region Overrides of AbstractGuiMultivariantToolCommand

        /// <summary>
        /// Read from the person's profile on each access rather than stored.
        /// </summary>
        protected override AbstractProfiler ToolProfile
        {
            get { return Person.Profile.FancyPenProfile; }
        }

        #endregion
    }
}
