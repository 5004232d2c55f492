/*
 * Four highlighter commands that differ only in their command type and in which person profile
 * supplies their settings. Everything else comes from the colored-command base. All four use the
 * same Locale.Highlighter label, so their text does not tell them apart.
 */
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Model.Profiler;
using EldeVel.Utility;

namespace EldeVel.Controller.CommonGuiCommands.commands.CommonCommands
{
    public sealed class HighlighterGuiCommand : AbstractGuiColoredCommand
    {
        public HighlighterGuiCommand(IPerson pPerson)
            : base(pPerson, GuiCommandType.Highlighter, Locale.Highlighter)
        {
        }

        /// <summary>
        /// The getter re-reads Person.Profile on each access, so a replaced profile is picked up.
        /// The yellow, green and pink variants below follow the same pattern with their own
        /// profiles.
        /// </summary>
        protected override AbstractProfiler ToolProfile { get { return this.Person.Profile.HighlighterProfile; } }
    }

    public sealed class YellowHighlighterGuiCommand : AbstractGuiColoredCommand
    {
        public YellowHighlighterGuiCommand(IPerson pPerson)
            : base(pPerson, GuiCommandType.YellowHighlighter, Locale.Highlighter)
        {
        }

        protected override AbstractProfiler ToolProfile { get { return this.Person.Profile.YellowHighlighterProfile; } }
    }

    public sealed class GreenHighlighterGuiCommand : AbstractGuiColoredCommand
    {
        public GreenHighlighterGuiCommand(IPerson pPerson)
            : base(pPerson, GuiCommandType.GreenHighlighter, Locale.Highlighter)
        {
        }

        protected override AbstractProfiler ToolProfile { get { return this.Person.Profile.GreenHighlighterProfile; } }
    }

    public sealed class PinkHighlighterGuiCommand : AbstractGuiColoredCommand
    {
        public PinkHighlighterGuiCommand(IPerson pPerson)
            : base(pPerson, GuiCommandType.PinkHighlighter, Locale.Highlighter)
        {
        }

        protected override AbstractProfiler ToolProfile { get { return this.Person.Profile.PinkHighlighterProfile; } }
    }
}
