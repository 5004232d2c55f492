/*
 * A tool command whose profile is always the profile of the person's currently selected tool. Its
 * Type reports MouseSelectTool, except while OnCheckedChanged runs, when it reports the selected
 * tool's own type so that the base handling acts on that tool.
 */
using System;
using EldeVel.Utility;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Model.Interface;
using EldeVel.Model.Profiler;

namespace EldeVel.Controller.CommonGuiCommands.commands.CommonCommands
{
    public class SelectedToolGuiCommand : AbstractGuiMultivariantToolCommand
    {
        private Boolean m_UseFakeName;
        public SelectedToolGuiCommand(IPerson pPerson)
            : base(pPerson, GuiCommandType.MouseSelectTool, "TODO: Change caption")
        {
            m_UseFakeName = false;
        }

        public override GuiCommandType Type
        {
            get
            {
                if (!m_UseFakeName)
                    return base.Type;
                return this.Person.Profile.SelectedTool.ToolType;
            }
        }

        protected override AbstractProfiler ToolProfile
        {
            get { return this.Person.Profile.SelectedTool.Profile; }
        }

        protected override void OnCheckedChanged(EventArgs pEventArgs)
        {
            // The finally block restores the default Type even if the base handling throws.
            m_UseFakeName = true;
            try
            {
                base.OnCheckedChanged(pEventArgs);
            }
            finally
            {
                m_UseFakeName = false;
            }
        }
    }
}
