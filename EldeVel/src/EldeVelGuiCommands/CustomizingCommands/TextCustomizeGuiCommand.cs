/*
 * Runs its base class's customizing flow for text, passing the text customizing command type and
 * caption to the base constructor.
 */
using Model = EldeVel.Model;
using Utility = EldeVel.Utility;
using Configuration = EldeVel.Configuration;
using Localization = EldeVel.Localization;

namespace EldeVel.EldeVelGuiCommands.CustomizingCommands
{
    internal sealed class TextCustomizeGuiCommand : CustomizeGuiCommandBase
    {
        public TextCustomizeGuiCommand(Model.Interface.IPerson pPerson, MainForm pForm, FullScreenForm pFScreenForm, Model.Interface.IController pController)
            : base(pPerson, pForm, pFScreenForm, pController, Utility.GuiCommandType.TextCustomizing, Localization.Locale.CustomizeText)
        {

        }

        public override void Execute()
        {
            // The type key is the enum member's name, "text", and the start index is the current
            // index of the person's text profile.
            CustomizingExecute(CustomizeTypes.text.ToString(), Person.Profile.TextProfile.CurrentIndex);
        }
    }
}
