using EldeVel.Model.Interface;
using EldeVel.Localization;

namespace EldeVel.EldeVelGuiCommands.CustomizingCommands.PensCustomizingCommands
{
    /// <summary>
    /// GUI command of customizing Red pen tool
    /// </summary>
    internal sealed class PenRedCustomizeGuiCommand : CustomizeGuiCommandBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pPerson">Local access to the data structure</param>
        /// <param name="pForm">Local access to the MainForm (GUI)</param>
        public PenRedCustomizeGuiCommand(IPerson pPerson, MainForm pForm, FullScreenForm pFScreenForm,IController pController)
            : base(pPerson, pForm, pFScreenForm,pController, Utility.GuiCommandType.CustomizeRed, Locale.CustomizeRed)
        {
        }


        /// <summary>
        /// Call the method of the IPerson control to customize red pen tool properties
        /// </summary>
        public override void Execute()
        {
            // Passes the "redpen" key and the red-pen profile's current index, so the dialog opens
            // on the preset that is in use now.
            CustomizingExecute("redpen", Person.Profile.RedPenProfile.CurrentIndex);
        }
    }
}
