/*
 * Adds a checked state to GUI commands. Execute flips that state, and every real change goes
 * through OnCheckedChanged, which raises CheckedChanged and then the base OnChange. A subclass may
 * override Checked and write m_IsChecked itself.
 */
using System;

namespace CommonGuiCommands.@base
{
    public abstract class AbstractGuiCheckableCommand : AbstractGuiCommand
    {
        protected bool m_IsChecked;

        public event EventHandler CheckedChanged;

        public virtual bool Checked
        {
            get { return m_IsChecked; }
            set
            {
                if (Checked != value)
                {
                    m_IsChecked = value;
                    OnCheckedChanged(EventArgs.Empty);
                }
            }
        }

        public override void Execute()
        {
            Checked = !Checked;
        }

        protected virtual void OnCheckedChanged(EventArgs pEventArgs)
        {
            if (CheckedChanged != null)
                CheckedChanged(this, pEventArgs);
            OnChange();
        }

        protected AbstractGuiCheckableCommand(GuiCommandManager.CommandNames pName, string pCaption)
            : base(pName, pCaption) { }
    }
}
