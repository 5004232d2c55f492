using System;
using System.Drawing;
using CommonGuiCommands.@base;
using CommonGuiCommands.GuiCommandManager;
using EldeVel.Controller;
using EldeVel.Model.Interface;
using EldeVel.Model.SingletonRepository;
using EldeVel.Model.UndoRedo;
using EldeVel.Model.UndoRedo.Interface;
using EldeVel.Utility;
using EldeVel.View;
using Xunit;

namespace CommonGuiCommands.Tests
{
    /// <summary>The services a program hands out: a presenter on one view, a person manager.</summary>
    internal sealed class TestServices : IServicesFactory, INavigationPane
    {
        private readonly IView m_View;

        public TestServices(IView pView) { m_View = pView; }

        public object CreateServiceOfType(Type pType)
        {
            if (pType == typeof(IEBConfigManager) || pType == typeof(IPersonConfigManager))
                return CommonConfiguration.EBConfigManager.Instance();
            if (pType == typeof(IPersonManager))
                return new PersonManager();
            if (pType == typeof(IController))
                return new Presenter(this, m_View);
            return pType == typeof(IUndoRedoStackService) ? new UndoRedoStackService() : null;
        }

        public void UpdateViewRectangle(RectangleF newRect) { }
        public void UpdateNavigator(int SelectedIndex, bool reDrawPage, bool ChangeIndex) { }
        public void FullUpdateNavigator(bool bRedrawPage) { }
    }

    public class GuiCommandManagerTests
    {
        private sealed class Manager : GuiCommandManager.GuiCommandManager { }

        /// <summary>The red marker puts the controller in creator mode with the pen cursor, as the other markers do.</summary>
        [Fact]
        public void RedPenSetsCreatorModeAsTheOtherPens()
        {
            using (var view = new GraphicsView())
            {
                ServiceManager.Initialize(new TestServices(view));
                var controller = (BaseController)ServiceManager.GetController();
                var manager = new Manager();
                manager.RegisterAll(controller);

                manager.GetCommand(CommandNames.PenRed).Execute();

                Assert.Equal(PresenterMode.Creator, controller.Mode);
                Assert.Equal(MouseCursor.Pen, controller.CreationMouseCursor);
            }
        }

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
