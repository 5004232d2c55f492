/*
 * Menu command that asks the controller to apply CommandType.Flip to the current selection. It
 * does nothing when there is no controller or nothing is selected.
 */
using CommonGuiCommands;
using CommonGuiCommands.@base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.GuiCommands.FormatCommands
{
  /// <summary>
  /// flip up and down
  /// </summary>
 internal sealed class FormatFlipVerticalGuiCommand : AbstractGuiCommand
  {
      private readonly IController m_Controller;
      public FormatFlipVerticalGuiCommand(IController pController)
          : base(GuiCommandManager.CommandNames.Flip, Locale.UpDown)
      {
          m_Controller = pController;
      }

      public override void Execute()
      {
          if ((m_Controller != null) && (m_Controller.Selection.Count != 0))
          {
              // Passes null as the second argument and false as the last one, while the grouping
              // and step-to-front commands pass true.
              m_Controller.ModifySelection(CommandType.Flip, null, 0f, 0f, 0f, 0f, false);
          }
      }
  }
}
