using System;
using CommonConfiguration;
using CommonGuiCommands.@base;
using EldeVel;
using EldeVel.Localization;
using EldeVel.Utility;

namespace CommonGuiCommands.commands.RunToolsCommands
{
  /*
   * Toogle on/off visualization of PlanDrawClient On Screen Keyboard
   */
  /// <summary>
  /// Command to toogle OnScreen keyboard
  /// </summary>
  public class ToggleScreenKeyboardGuiCommand : AbstractGuiCheckableCommand
  {
    private bool m_isKeyboardLaunched;

    /// <summary>
    /// Command constructor
    /// </summary>
    public ToggleScreenKeyboardGuiCommand()
      : base(GuiCommandManager.CommandNames.ToggleScreenKeyboard, Locale.ScreenKeyboard)
    { }

    #region ICommand Members

    public override void Execute()
    {
      bool isAlreadyLaunched = false;
      bool is3_5Keyboard = (CommonSettings.ScreenKeyboard ==
                            CommonSettings.OnScreenKeyboard.Keyboard);

      // Check if a keyboard is launched
      IntPtr keyboardWin = OnScreenKeyboard.GetKeyboardWindowHandle(ref isAlreadyLaunched);
      // A non-zero handle means some keyboard window exists.
      m_isKeyboardLaunched = (keyboardWin != IntPtr.Zero);
      if (m_isKeyboardLaunched)
      {
        // A window reported as already launched counts as not launched here, so the branch below
        // starts the keyboard instead of closing it.
        if (isAlreadyLaunched)
        {
          m_isKeyboardLaunched = false;
        }
      }

      if (!m_isKeyboardLaunched)
      {
        // Launch On Screen Keyboard ...
        m_isKeyboardLaunched = OnScreenKeyboard.StartOnScreenKeyboard35(is3_5Keyboard);
      }
      else
      {
        // ... Or close
        OnScreenKeyboard.CloseKeyboardWindow();
        // After closing, the command always shows as unchecked.
        m_isKeyboardLaunched = false;
      }
      Checked = m_isKeyboardLaunched;
    }

    #endregion ICommand Members
  }
}
