/*
 * Defines one person's line drawing tool command. It passes the Line command type and the
 * localized Line name to the multivariant base, and it supplies that person's line profile as the
 * tool's settings.
 */
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Utility;
using EldeVel.Model.Interface;
using EldeVel.Model.Profiler;
using EldeVel.Controller.Properties;
using EldeVel.Localization;
using System.Windows;
using EldeVel.Model.SingletonRepository; 

namespace EldeVel.Controller.CommonGuiCommands.commands.CommonCommands
{
    /// <summary>
    /// LineGuiCommand
    /// </summary>
    public sealed class LineGuiCommand : AbstractGuiMultivariantToolCommand
    {
        public LineGuiCommand(IPerson pPerson)
            : base(pPerson, GuiCommandType.Line, Locale.Line)
        {

        }

        #region overrides for VarianCommand
        protected override AbstractProfiler ToolProfile
        {
            // Read through the person on every access, so a replaced profile is picked up.
            get { return this.Person.Profile.LineProfile; }
        }
        #endregion

    }
}
