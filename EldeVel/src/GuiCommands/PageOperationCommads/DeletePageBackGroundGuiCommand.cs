/*
 * Removes the current page's background image through an undoable-style ModifyPageCommand that
 * keeps the page's size, caption and background color. The command is run by CommandManager, and
 * the view is updated only when the command reports success.
 */
using System.Drawing;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model;
using EldeVel.Model.Commands;
using ModifyPageArgument = EldeVel.Model.Commands.ModifyPageCommand.ModifyPageArgument;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.GuiCommands.PageOperationCommads
{
    /// <summary>
    /// Deleting page background gui command
    /// </summary>
    internal sealed class DeletePageBackGroundGuiCommand : AbstractGuiCommand
    {
        private readonly IController m_controller;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="person">Object of current application profile.</param>
        /// <param name="controller">Application controller object</param>
        public DeletePageBackGroundGuiCommand(IPerson person, IController controller)
            : base(person, GuiCommandType.DeleteBackground, Locale.DeletePageBackground)
        {
            m_controller = controller;
        }

        /// <summary>
        /// Executing command
        /// </summary>
        public override void Execute()
        {
            Page page = m_controller.GetCurrentPage();

            // Size comes from the frame's Point2, truncated to int: Point2 at (800.7, 600.2) gives
            // Size(800, 600). Caption and color are passed through unchanged, and the image source
            // argument is null.
            var commandArgument = new ModifyPageArgument(new Size((int)page.Frame.Point2.X, (int)page.Frame.Point2.Y), page.Caption, page.BackgroundColor, null);

            var command = new ModifyPageCommand(page);

            // ExecuteCommand returning false leaves the view untouched.
            if (CommandManager.Instance.ExecuteCommand(command, commandArgument, m_controller))
                m_controller.UpdateViewForCommand(command);
        }
    }
}
