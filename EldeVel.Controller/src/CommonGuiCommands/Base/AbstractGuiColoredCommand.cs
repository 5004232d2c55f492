/*
 * Gives multivariant tool commands a Color read from the current variant of their profile, so a
 * command's color always matches ToolProfile.CurrentColor at the moment it is read.
 */
using EldeVel.Model.Interface;
using EldeVel.Model.Profiler;
using System.Drawing;
using EldeVel.Utility;

namespace EldeVel.Controller.CommonGuiCommands.Base
{
  /// <summary>
  /// Base abstract class for tools that have color profile and represent some repeating geometric symbols such as dots, star, etc.
  /// </summary>
  public abstract class AbstractGuiColoredCommand : AbstractGuiMultivariantToolCommand
  {
    protected int m_halfToolPartWidth;

    /// <summary>
    /// Returns the selected color of current multivariant tool
    /// </summary>
    public Color Color { get { return ToolProfile.CurrentColor; } }       
    
    /// <summary>
    /// Default constructor
    /// </summary>
    /// <param name="pPerson"></param>
    /// <param name="pType"></param>
    /// <param name="pCaption"></param>
    protected AbstractGuiColoredCommand(IPerson pPerson, GuiCommandType pType, string pCaption)
      :base(pPerson, pType, pCaption){}
  }  
}
