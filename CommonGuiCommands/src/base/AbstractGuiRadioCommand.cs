/*
 * Mutually exclusive commands: checking one unchecks the other commands of its RadioCommandParent,
 * told apart by Name. Execute only checks; it never unchecks.
 */
using System;

namespace CommonGuiCommands.@base
{
    public abstract class AbstractGuiRadioCommand : AbstractGuiCheckableCommand
    {
        private RadioCommandParent m_GroupParent;

        public RadioCommandParent GroupParent
        {
            get { return m_GroupParent; }
            set { m_GroupParent = value; }
        }

        protected override void OnCheckedChanged(EventArgs pEventArgs)
        {
            if (Checked && m_GroupParent != null)
            {
                foreach (AbstractGuiRadioCommand command in m_GroupParent.CommandList)
                {
                    if (command.Name != Name)
                        command.Checked = false;
                }
            }
            base.OnCheckedChanged(pEventArgs);
        }

        public override void Execute()
        {
            Checked = true;
        }

        protected AbstractGuiRadioCommand(GuiCommandManager.CommandNames pName, string pCaption)
            : base(pName, pCaption) { }
    }
}
