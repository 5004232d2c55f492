/*
 * Customizing command for the highlighter: it registers under the highlighter-customize button
 * type with its localized caption. When run, it passes the "highlighter" key and the profile's
 * current highlighter index to the base class's shared customizing routine.
 */
using EldeVel.Localization;
using EldeVel.Model;
using EldeVel.Model.Commands;
using EldeVel.Model.Interface;
using EldeVel.Utility;
using EldeVel.GuiCommands;

namespace EldeVel.EldeVelGuiCommands.CustomizingCommands
{
    sealed class HighlighterCustomizeGuiCommand : CustomizeGuiCommandBase
    {
        public HighlighterCustomizeGuiCommand(IPerson pPerson, MainForm pForm, FullScreenForm pFScreenForm,
            IController pController):base(pPerson,pForm,pFScreenForm,pController,
            GuiCommandType.CustomizeHighlighterButton, Locale.CustomizeHigh)
        {

        }
        
        public override void Execute()
        {
            CustomizingExecute("highlighter",
                Person.Profile.HighlighterProfile.CurrentIndex);
        }
    }
}
