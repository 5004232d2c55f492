/*
 * Extends tool commands with a selectable variant held in a profile supplied by the subclass.
 * SelectedIndex reads and writes the profile's CurrentIndex, and each write raises
 * SelectedIndexChanged and then OnChanged. When the command is checked, CreateNewTool builds a
 * tool from the same profile and carries over the shape recognition setting of the tool it
 * replaces.
 */
using System;
using EldeVel.Model.Interface;
using EldeVel.Model.Profiler;
using EldeVel.Utility;


namespace EldeVel.Controller.CommonGuiCommands.Base
{
  /// <summary>
  /// Base abstract class for tool commands that have multiple profiles(some geometric figures shoud be drawn)
  /// </summary>
  public abstract class AbstractGuiMultivariantToolCommand : AbstractGuiToolCommand
  {
    /// <summary>
    /// Returns the Profile for the selected tool specific geometric figure
    /// </summary>
    protected abstract AbstractProfiler ToolProfile { get; }

    /// <summary>
    /// Gets and sets selectedIndex property to the current profile
    /// </summary>
    public int SelectedIndex
    {
      get{ return ToolProfile.CurrentIndex; }
      set
      {
        // No range check is made here, and the events fire even when the value is unchanged; the
        // profile is the only store.
        ToolProfile.CurrentIndex = value;
        OnSelectedIndexChanged( EventArgs.Empty );
      }
    }

    /// <summary>
    /// Event that represents the change of profile for a specific tool
    /// </summary>
    public event EventHandler SelectedIndexChanged;

    /// <summary>
    /// Creates the new tool for the specific geometric profile
    /// </summary>
    protected override ITool CreateNewTool()
    {
      // Read from the previous tool before SelectedTool is replaced, so
      // Person.Profile.SelectedTool must not be null when the command is checked.
      bool isShapeRecognitionEnabled =
        Person.Profile.SelectedTool.IsShapeRecognitionEnabled;
      return new Tool(Type, ToolProfile, isShapeRecognitionEnabled );
    }

    /// <summary>
    /// Handles the change of profile for the specifc tool
    /// </summary>
    /// <param name="pEventArgs"></param>
    protected virtual void OnSelectedIndexChanged( EventArgs pEventArgs )
    {
      if (SelectedIndexChanged != null)
        SelectedIndexChanged(this, pEventArgs);
      // Passes EventArgs.Empty to OnChanged, not pEventArgs.
      OnChanged( EventArgs.Empty );
    }    
        
    
    /// <summary>
    /// Default constructor
    /// </summary>
    /// <param name="pPerson"></param>
    /// <param name="pType"></param>
    /// <param name="pCaption"></param>
    protected AbstractGuiMultivariantToolCommand( IPerson pPerson, GuiCommandType pType, string pCaption)
      :base(pPerson, pType, pCaption){}
  }  
}
