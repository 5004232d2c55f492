/*
 * Command that opens customizing for the fancy pen: the constructor registers it with the base
 * under its command type and localized label, and Execute hands off to the shared customizing
 * routine.
 */
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.EldeVelGuiCommands.CustomizingCommands.PensCustomizingCommands
{
  internal sealed class
    FancyPenCustomizeGuiCommand : CustomizeGuiCommandBase
  {
    #region Konstruktor

    public FancyPenCustomizeGuiCommand(IPerson pPerson,
      MainForm pForm, FullScreenForm pFScreenForm, IController pController)
      : base(pPerson, pForm, pFScreenForm, pController,
      GuiCommandType.FancyPenCustomize, Locale.CustomizeFancy)
    {
    }

    #endregion


    #region Methoden

    public override void Execute()
    {
      // Passes the pen key plus the fancy-pen profile's current index, read each time Execute runs
      // rather than once at construction.
      CustomizingExecute("fancypen",
        Person.Profile.FancyPenProfile.CurrentIndex);
    }

    #endregion
  }
}
