/*
 * Adds a checked state to GUI commands. Execute flips that state, and every real change goes
 * through OnCheckedChanged, which raises CheckedChanged and then the base OnChanged. Subclasses
 * override OnCheckedChanged to act on the new state and chain back to this one.
 */
using System;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.Controller.CommonGuiCommands.Base
{
  /// <summary>
  /// Base abstract class for checkable GUI commands
  /// </summary>
  public abstract class AbstractGuiCheckableCommand : AbstractGuiCommand
  {
    /// <summary>
    /// If the checkable command should be checked
    /// </summary>
    private bool m_IsChecked = false;
    /// <summary>
    /// Represents the event of change of check state
    /// </summary>
    public event EventHandler CheckedChanged;

    /// <summary>
    /// Returns and sets if the command is checked 
    /// </summary>
    public virtual bool Checked
    {
      get
      {
        return m_IsChecked;
      }
      set
      {
        // The test reads the virtual Checked getter, not m_IsChecked, so an overriding getter
        // decides whether a set counts as a change. Setting the current value raises nothing.
        if( Checked != value )
        {
          m_IsChecked = value;
          OnCheckedChanged( EventArgs.Empty );
        }
      }
    }

    
    public override void Execute()
    {
      // Assigns the inverse of the getter's value, so the setter raises the change handlers unless
      // Checked changes between the two reads.
      Checked = !Checked;
    }

    /// <summary>
    /// Default constructor
    /// </summary>
    /// <param name="pPerson"></param>
    /// <param name="pType"></param>
    /// <param name="pCaption"></param>
    protected AbstractGuiCheckableCommand( IPerson pPerson, GuiCommandType pType, string pCaption )
      : base( pPerson, pType, pCaption ){}

    /// <summary>
    /// More advanced constructor
    /// </summary>
    /// <param name="pPerson"></param>
    /// <param name="pType"></param>
    /// <param name="pCaption"></param>
    /// <param name="pIsChecked"></param>
    protected AbstractGuiCheckableCommand( IPerson pPerson, GuiCommandType pType, string pCaption, bool pIsChecked )
      : this( pPerson, pType, pCaption )
    {
      // Writes the field directly, so the initial state raises neither CheckedChanged nor
      // OnChanged.
      m_IsChecked = pIsChecked;
    }

    /// <summary>
    /// Handles Check state change
    /// </summary>
    /// <param name="pEventArgs"></param>
    protected virtual void OnCheckedChanged( EventArgs pEventArgs )
    {
      // CheckedChanged listeners run before the general OnChanged notification.
      if( CheckedChanged != null )
        CheckedChanged( this, pEventArgs );

      OnChanged( pEventArgs );
    }
  }
}
