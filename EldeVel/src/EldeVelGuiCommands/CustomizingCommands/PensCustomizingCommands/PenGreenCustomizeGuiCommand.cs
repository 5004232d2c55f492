/*
 * Green-pen entry of the customizing commands. The constructor registers it as
 * GuiCommandType.PenProfileGreen with the green caption. Execute hands the base class's
 * CustomizingExecute the "greenpen" key plus the current index of the person's green pen profile.
 */
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Model.Profiler;
using EldeVel.Utility;

namespace EldeVel.EldeVelGuiCommands.CustomizingCommands.PensCustomizingCommands
{
    // ReSharper disable once ClassNeverInstantiated.Global
    internal sealed class PenGreenCustomizeGuiCommand : CustomizeGuiCommandBase
    {
        public PenGreenCustomizeGuiCommand(IPerson pPerson, MainForm pForm, FullScreenForm pFScreenForm, IController pController)
			: base(pPerson, pForm, pFScreenForm, pController, GuiCommandType.PenProfileGreen, Locale.CustomizeGreen)
        {
        }

        #region Overrides of AbstractGuiCommand

        public override void Execute()
        {
            CustomizingExecute("greenpen", Person.Profile.GreenPenProfile.CurrentIndex);
        }

        #endregion

    }

}
