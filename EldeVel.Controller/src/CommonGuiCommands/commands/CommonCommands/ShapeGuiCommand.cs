/*
 * Shape tool command whose variants come from the person's ShapeProfile. All other behaviour is
 * inherited from the multivariant tool base.
 */
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Model.Profiler;
using EldeVel.Model.ToolPalette;
using EldeVel.Utility;

namespace EldeVel.Controller.CommonGuiCommands.commands.CommonCommands
{
    public sealed class ShapeGuiCommand : AbstractGuiMultivariantToolCommand
    {
        public ShapeGuiCommand(IPerson pPerson)
            : base(pPerson, GuiCommandType.DrawVariantShape, Locale.Shapes)
        {
        }

        /// <summary>
        /// The profile is read on every access, so it follows the person's current profile.
        /// </summary>
        protected override AbstractProfiler ToolProfile { get { return this.Person.Profile.ShapeProfile; } }
    }
}
