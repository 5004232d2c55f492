/*
 * Defines the black-pen customizing command. Its base is given the PenBlackCustomize type and
 * CustomizeBlack text, and Execute passes the "blackpen" key with the black pen profile's current
 * index to CustomizingExecute.
 */
using EldeVel.Model;
using EldeVel.Model.Interface;
using EldeVel.Model.Profiler;
using EldeVel.Utility;
using EldeVel.Localization;
using System.Windows.Forms;

namespace EldeVel.EldeVelGuiCommands.CustomizingCommands.PensCustomizingCommands
{
    internal sealed class PenBlackCustomizeGuiCommand: CustomizeGuiCommandBase
    {
        public PenBlackCustomizeGuiCommand(IPerson pPerson, MainForm pForm , FullScreenForm pFScreenForm, IController pController)
            : base(pPerson, pForm, pFScreenForm, pController, GuiCommandType.PenBlackCustomize, Locale.CustomizeBlack)
        { 
        }

        public override void Execute()
        {
            // The cast throws InvalidCastException if BlackPenProfile is not an AbstractProfiler.
            CustomizingExecute("blackpen", ((AbstractProfiler)Person.Profile.BlackPenProfile).CurrentIndex);
        }
    }
}
