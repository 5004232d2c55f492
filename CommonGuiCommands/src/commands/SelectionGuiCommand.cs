using CommonGuiCommands.@base;
using EldeVel.Configuration;
using EldeVel.Localization;
using EldeVel.Controller;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace CommonGuiCommands.commands
{
  /// <summary>
  /// Class of gui Selection command to manage selection mouse mode
  /// </summary>
  internal sealed class SelectionGuiCommand : AbstractGuiRadioCommand
  {
    private readonly BaseController m_Controller;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="pController">base model controller</param>
    public SelectionGuiCommand(IController pController) : 
        base(GuiCommandManager.CommandNames.Selection, Locale.Select)
    {      
      m_Controller = (BaseController)pController;
    }
    #region ICommand Members

    /// <summary>
    /// This function setup the selection mouse mode on active presenter
    ///</summary>
    public override void Execute()
    {
      // Setting the mode before the cursor and AutoGroup puts the active view in selection mode
      // first; the radio check is set only after all three have been applied.
      m_Controller.Mode = PresenterMode.lmMODE_GROUP;
      m_Controller.ActiveView.MouseCursor = MouseCursor.LeftButton;
      // Selection must not keep grouping automatically, so AutoGroup is turned off every time this
      // command runs.
      m_Controller.AutoGroup = false; // reset Autogroup point if LeftMousebutton Selected
      Checked = true;
    }

    #endregion ICommand Members
  }
}
