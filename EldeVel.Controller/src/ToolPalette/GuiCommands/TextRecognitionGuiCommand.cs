/*
 * A tool command for text recognition that stays disabled for good when no selection recognizer
 * can be created at construction.
 */
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using GuiCommandType = EldeVel.Utility.GuiCommandType;

namespace EldeVel.Controller.ToolPalette.GuiCommands
{
  /// <summary>
  /// Represents the gui command for the Text Recognition tool
  /// </summary>
  sealed internal class TextRecognitionGuiCommand : AbstractGuiToolCommand
  {
    readonly IController m_Controller;
    readonly bool m_isCommandAvailable;

    /// <summary>
    /// Default constructor
    /// </summary>
    /// <param name="pPerson"></param>
    /// <param name="pController"></param>
    public TextRecognitionGuiCommand( IPerson pPerson, IController pController )
      : base( pPerson, GuiCommandType.TextRecognition, Locale.TextRecognition )
    {
      m_Controller = pController;
      Model.Recognition.Recognizer recognizer;
      // Availability is decided once. Only the success flag is kept, and the recognizer itself is
      // discarded.
      m_isCommandAvailable = Model.Recognition.LateBindInkAnalizer.CreateSelectionRecognizer(out recognizer);
      // Goes through the Enabled override below, which stores false here.
      if ( !m_isCommandAvailable )
        Enabled = false;
    }

    public override bool Enabled
    {
      set
      {
        // Any later attempt to enable is turned into false while the recognizer is unavailable.
        base.Enabled = (!m_isCommandAvailable)? false : value;
      }
      get
      {
        return base.Enabled;
      }
    }

    /// <summary>
    /// Sets the tool as checked
    /// </summary>
    public override void Execute()
    {
      // Checks only, as in the radio base, so executing again does not toggle.
      Checked = true;
    }
  }
}
