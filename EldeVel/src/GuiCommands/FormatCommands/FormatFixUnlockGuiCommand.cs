using CommonGuiCommands;
using CommonGuiCommands.@base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.GuiCommands.FormatCommands
{
    /// <summary>
    /// Command is part of "Fixed (Drag+Rotate off)" to unlock a object on button unter Format "Unlock (Drag and rotate on)" 
    /// </summary>
    internal sealed class FormatFixUnlockGuiCommand : AbstractGuiRadioCommand
    {
        private readonly IController m_Controller;
        public FormatFixUnlockGuiCommand(IController pController)
            : base(GuiCommandManager.CommandNames.Unlock, Locale.Unlock)
        { 
            m_Controller= pController;
        }
  

        /// <summary>
        /// Sets the selected objects back to LockMode.Normal; the radio item is checked even when
        /// there is no controller or no selection.
        /// </summary>
        public override void Execute()
        {

            if ((m_Controller != null) && (m_Controller.Selection.Count != 0))
            {
                m_Controller.ModifySelection(CommandType.ToggleFixedObject, LockMode.Normal, 0f, 0f, 0f, 0f, false);
            }
            this.Checked=true;
        }

    }
}
