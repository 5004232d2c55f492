using System.Runtime.CompilerServices;
using EldeVel.Model.Interface;
using EldeVel.Model.SingletonRepository;
using EldeVel.Utility;
using Xunit;

namespace EldeVel.Tests
{
    /// <summary>
    /// The tool palettes (EldeVel.Controller FingerToolPalette, PenToolPalette) are WPF and don't run here; their
    /// buttons name a command type and the profile whose variants they show. In the running main
    /// program, the command each button finds must select the tool that draws with that profile.
    /// </summary>
    public class ToolPaletteCommandsTests
    {
        /// <summary>The persons of the running main program (its form starts once, on the first test's thread).</summary>
        private static IPersonManager Persons
        {
            get
            {
                RuntimeHelpers.RunClassConstructor(typeof(MainFormTests).TypeHandle);
                return ServiceManager.GetPersonManager();
            }
        }

        private static void AssertButtonsSelectTheirProfiles(IPerson person, params object[] typesAndProfiles)
        {
            for (int i = 0; i < typesAndProfiles.Length; i += 2)
            {
                var type = (GuiCommandType)typesAndProfiles[i];
                IGuiCommand command = person.GuiCommandManager.GetCommand(type);
                Assert.True(command != null, type + " finds no command");
                command.Execute();
                Assert.True(ReferenceEquals(typesAndProfiles[i + 1], person.Profile.SelectedTool.Profile), type + " selects another tool's profile");
            }
        }

        [Fact]
        public void FingerPaletteButtonsSelectTheToolOfTheirProfile()
        {
            IPerson person = Persons.GetMousePerson();
            IPersonProfile profile = person.Profile;
            AssertButtonsSelectTheirProfiles(person,
                GuiCommandType.TP_GPLines, profile.LineProfile, GuiCommandType.TP_GP, profile.ShapeProfile,
                GuiCommandType.TP_BlackPen, profile.BlackPenProfile, GuiCommandType.TP_RedPen, profile.RedPenProfile,
                GuiCommandType.TP_BluePen, profile.BluePenProfile, GuiCommandType.TP_GreenPen, profile.GreenPenProfile,
                GuiCommandType.TP_FancyPen, profile.FancyPenProfile, GuiCommandType.TP_Highlighter, profile.HighlighterProfile,
                GuiCommandType.TP_Eraser, profile.EraserProfile);
            person.GuiCommandManager.GetCommand(GuiCommandType.Selection).Execute();
        }

        /// <summary>A pen person (any id but the mouse person's) gets the pen palette's command set.</summary>
        [Fact]
        public void PenPaletteButtonsSelectTheToolOfTheirProfile()
        {
            IPerson person = Persons.GetPersonByID(1);
            IPersonProfile profile = person.Profile;
            AssertButtonsSelectTheirProfiles(person,
                GuiCommandType.PenToolPaletteSpecialPenColorsListButton, profile.LineProfile,
                GuiCommandType.PenToolPaletteShapePenButton, profile.ShapeProfile,
                GuiCommandType.PenToolPalettePenThicknessListButton, profile.FancyPenProfile,
                GuiCommandType.PenToolPaletteRedHatchButton, profile.RedPenProfile,
                GuiCommandType.PenToolPaletteBlueHatchButton, profile.BluePenProfile,
                GuiCommandType.PenToolPaletteGreenHatchButton, profile.GreenPenProfile,
                GuiCommandType.PenToolPaletteBlackHatchButton, profile.BlackPenProfile,
                GuiCommandType.PenToolPaletteEraserButton, profile.EraserProfile,
                GuiCommandType.PenToolPaletteYellowHighlighterButton, profile.YellowHighlighterProfile,
                GuiCommandType.PenToolPaletteGreenHighlighterButton, profile.GreenHighlighterProfile,
                GuiCommandType.PenToolPalettePinkHighlighterButton, profile.PinkHighlighterProfile);
        }
    }
}
