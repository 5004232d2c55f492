/*
 * A toolbar toggle for the on-screen keyboard. Its checked state is read live from whether a
 * keyboard window exists, and executing it closes or starts the keyboard through the overridden
 * change handler.
 */
using System;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Model.Interface;
using EldeVel.Localization;
using EldeVel.Utility;
using GuiCommandType = EldeVel.Utility.GuiCommandType;

namespace EldeVel.Controller.CommonGuiCommands.commands.FingerGuiCommands.commands.RunToolsCommands
{
  /// <summary>
  /// Represents the button in the Tools submenu of the FingerPaint gui
  /// </summary>
  public sealed class ToggleScreenKeyboardGuiCommand: AbstractGuiCheckableCommand
  {
    /// <summary>
    /// Default constructor
    /// </summary>
    /// <param name="pPerson"></param>
    public ToggleScreenKeyboardGuiCommand( IPerson pPerson)
      : base( pPerson, GuiCommandType.ToggleScreenKeyboard, Locale.ScreenKeyboard){}  

    /// <summary>
    /// Overrides the original checked to return if the on-screen-keyboard is launched
    /// </summary>
    public override bool Checked
    {
      get
      {
        // Only the getter is overridden, so the inherited setter still writes the base field, but
        // its change test uses this live value.
        return ( OnScreenKeyboard.GetKeyboardWindowHandle() != IntPtr.Zero );
      }
    }

    /// <summary>
    /// Performs the actions to toggle the Screen Keyboard application on/off
    /// </summary>
    /// <param name="pEventArgs"></param>
    protected override void OnCheckedChanged( EventArgs pEventArgs )
    {
      bool checkedState = Checked;

      // True means a keyboard window exists and it is closed. If IsTabTipLaunched also reports
      // true, the keyboard is started instead of closed.
      if ( checkedState   &&   OnScreenKeyboard.IsTabTipLaunched())
        checkedState = false;
      
      if( checkedState )  
        OnScreenKeyboard.CloseKeyboardWindow();           
      else
        OnScreenKeyboard.StartOnScreenKeyboard();


      // CheckedChanged and OnChanged are raised after the start or close call.
      base.OnCheckedChanged( pEventArgs );
    }
  }
}
