/*
 * Red pen tool command that supplies the person's red pen profile as ToolProfile, so the selected
 * index, color and created tools all come from that profile.
 */
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Model.Profiler;
using EldeVel.Utility;

namespace EldeVel.Controller.CommonGuiCommands.commands.CommonCommands.SelectPensCommands
{
  /// <summary>
  /// Represents the gui command for RedPen tool
  /// </summary>
  public class PenRedGuiCommand: AbstractGuiColoredCommand
  {
    /// <summary>
    /// Default constructor
    /// </summary>
    /// <param name="pPerson"></param>
    public PenRedGuiCommand( IPerson pPerson )
      : base( pPerson, GuiCommandType.PenRed, Locale.RedMarker ){}

    /// <summary>
    /// Returns the RedPen profile
    /// </summary>
    protected override AbstractProfiler ToolProfile
    {
      get
      {
        // Read on each access, so a replaced RedPenProfile is picked up without the command being
        // recreated.
        return Person.Profile.RedPenProfile;
      }
    }
  }
}
