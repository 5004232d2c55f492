/*
 * Groups radio commands. Adding a command both lists it and sets its GroupParent back to this
 * group, so each member can reach its siblings.
 */
using System.Collections.Generic;

namespace EldeVel.Controller.CommonGuiCommands.Base
{
    /// <summary>
    /// Command parent for radio command group.
    /// </summary>
    public sealed class RadioCommandParent
    {
        private readonly List<AbstractGuiRadioCommand> m_CommandList;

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
            // A null command is ignored. A duplicate add is not checked, so the same command would
            // be listed twice.
            if (command != null)
            {
                m_CommandList.Add(command);
                command.GroupParent = this;
            }
        }
    }
}
