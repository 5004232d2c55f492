/*
 * Builds mutually exclusive commands on top of the checkable base. Checking a radio command
 * unchecks the other commands in its RadioCommandParent, and a tool command also installs a new
 * tool in the person's profile when checked. Both classes override OnCheckedChanged and chain to
 * the base, so CheckedChanged and OnChanged still fire.
 */
using System;
using EldeVel.Configuration;
using EldeVel.Model.Interface;
using EldeVel.Model.Profiler;
using EldeVel.Model.SingletonRepository;
using EldeVel.Utility;

namespace EldeVel.Controller.CommonGuiCommands.Base
{
  /// <summary>
  /// Base abstract class for RadioCommand creation
  /// </summary>
  public abstract class AbstractGuiRadioCommand: AbstractGuiCheckableCommand
  {
    /// <summary>
    /// May stay null; the command is then checked and unchecked independently of any group.
    /// </summary>
    private RadioCommandParent m_GroupParent;

    /// <summary>
    /// Gets parent of group of radiocommands
    /// </summary>
    public RadioCommandParent GroupParent
    {
      get { return m_GroupParent; }
      set { m_GroupParent = value; }
    }
    /// <summary>
    /// If the command is checked all other commands within its parent get checked state = false
    /// </summary>
    /// <param name="pEventArgs"></param>
    protected override void OnCheckedChanged( EventArgs pEventArgs )
    {
      // Only a change to checked affects the group; unchecking leaves the siblings alone.
      if (Checked && m_GroupParent != null)
      {
        // Each CommandList entry is cast to AbstractGuiRadioCommand, so the list must hold only
        // such commands.
        foreach (AbstractGuiRadioCommand command in m_GroupParent.CommandList)
        {
          // Siblings are told apart by Type, not by reference, so an entry with this command's
          // Type is left alone. A sibling raises its own handlers only if it was checked.
          if (command.Type != Type)
            command.Checked = false;
        }
      }
      base.OnCheckedChanged( pEventArgs );
    }

    /// <summary>
    /// Sets the checked property to true
    /// </summary>
    public override void Execute()
    {
      // Unlike the checkable base, this never unchecks, and executing an already checked command
      // raises nothing.
      Checked = true;
    }

    protected AbstractGuiRadioCommand( IPerson pPerson, GuiCommandType pType, string pCaption )
      : base( pPerson, pType, pCaption ){}
  }


  /// <summary>
  /// Base abstract class for tool command creation
  /// </summary>
  public abstract class AbstractGuiToolCommand: AbstractGuiRadioCommand
  {
    /// <summary>
    /// Creates new tool for the selected tool command
    /// </summary>
    protected virtual ITool CreateNewTool()
    {
      return new Tool(Type);
    }

    /// <summary>
    /// If the command is checked a new tools is created and set as selected tool
    /// </summary>
    /// <param name="pEventArgs"></param>
    protected override void OnCheckedChanged( EventArgs pEventArgs )
    {
      // The group is updated first, so siblings are unchecked before the new tool is installed.
      base.OnCheckedChanged( pEventArgs );
      // A new tool replaces the profile's SelectedTool on every change to checked.
      if (Checked)
        Person.Profile.SelectedTool = CreateNewTool();

      // The view refresh runs on every check change, including unchecking, but only in FingerPaint
      // mode and for a person that is not a pen person.
      if ( GlobalSettings.AppType == GlobalSettings.ApplicationType.FingerPaint  &&
           !Person.IsPenPerson )
      {
        ServiceManager.GetController().ActiveView.UpdateView();        
      }
    }

    protected AbstractGuiToolCommand(IPerson pPerson, GuiCommandType pType, string pCaption)
      :base(pPerson, pType, pCaption){}
  }
  
}
