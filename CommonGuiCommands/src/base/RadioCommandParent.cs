/*
 * Groups radio commands: AddCommand appends a command and points its GroupParent at this group,
 * skipping null. Adding a command twice lists it twice, and CommandList returns the live list
 * itself.
 */
using System.Collections.Generic;

namespace CommonGuiCommands.@base
{
    public class RadioCommandParent
    {
        #region Variables

        readonly List<AbstractGuiRadioCommand> m_CommandList;

        #endregion


        public RadioCommandParent()
        {
            m_CommandList = new List<AbstractGuiRadioCommand>();
        }

        public List<AbstractGuiRadioCommand> CommandList
        {
            get { return m_CommandList; }
        }

        public void AddCommand(AbstractGuiRadioCommand command)
        {
            if (command != null)
            {
                m_CommandList.Add(command);
                command.GroupParent = this;
            }
        }
    }
}
