/*
 * Flips the active view's selected objects vertically. Execute packs the current selection into a
 * FlipVertical formatting command and passes it to the command manager. With no controller or an
 * empty selection it does nothing, and unlike the order command it requests no extra redraw.
 */
using System.Drawing;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Model.Commands;
using EldeVel.Model.Interface;
using EldeVel.Utility;
using EldeVel.Localization;

namespace EldeVel.Controller.CommonGuiCommands.commands.CommonCommands.FormatCommands
{
    /// <summary>
    /// This command flips vertically selected objects.
    /// </summary>
    public sealed class FormatFlipVerticalGuiCommand : AbstractGuiCommand
    {
        private readonly IController m_Controller;

        /// <summary>
        /// Initializes new instance of <see cref="FormatFlipVerticalGuiCommand"/> object instance.
        /// </summary>
        /// <param name="pPerson">Parameter describes which person sent the command.</param>
        /// <param name="pController">IController object instance.</param>
        public FormatFlipVerticalGuiCommand(IPerson pPerson, IController pController)
            : base(pPerson, GuiCommandType.FlipVertical, Locale.UpDown)
        {
            m_Controller = pController;
        }

        /// <summary>
        /// Performs the command.
        /// </summary>
        public override void Execute()
        {
            if (m_Controller != null)
            {
                if (m_Controller.ActiveView.GetSelection().Count != 0)
                {
                    // No secondary command type is given, so null fills that slot. The empty
                    // points and the false flag passed next are fixed for this command.
                    var commandParams = new GetCommandParams(CommandType.FlipVertical, CommandStyle.Formatting,
                                                             m_Controller.ActiveView.GetSelection(),
                                                             null, m_Controller);
                    CommandManager.Instance.ModifySelection(commandParams, PointF.Empty, PointF.Empty, false, m_Controller);
                }
            }
        }
    }
}
