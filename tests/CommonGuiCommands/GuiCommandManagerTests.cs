using CommonGuiCommands.@base;
using CommonGuiCommands.GuiCommandManager;
using Xunit;

namespace CommonGuiCommands.Tests
{
    public class GuiCommandManagerTests
    {
        private sealed class Manager : GuiCommandManager.GuiCommandManager { }

        [Fact]
        public void CheckingARadioCommandUnchecksTheOthersOfItsGroup()
        {
            // Registered and grouped as the drawing tool's manager does it.
            var manager = new Manager();
            manager.RegisterAll(null);
            var group = new RadioCommandParent();
            foreach (var name in new[] { CommandNames.Eraser, CommandNames.PenRed, CommandNames.PenBlue })
                group.AddCommand((AbstractGuiRadioCommand)manager.GetCommand(name));

            manager.CheckCommand(CommandNames.Eraser, true);
            manager.CheckCommand(CommandNames.PenRed, true);

            Assert.True(manager.isCommandChecked(CommandNames.PenRed));
            Assert.False(manager.isCommandChecked(CommandNames.Eraser));
            Assert.False(manager.isCommandChecked(CommandNames.PenBlue));
        }
    }
}
