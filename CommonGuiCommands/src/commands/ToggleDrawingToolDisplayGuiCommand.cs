using System;

using CommonGuiCommands.@base;
using EldeVel.Localization;
using Win32Interop;
using CommonGuiCommands.GuiCommandManager;
namespace CommonGuiCommands.commands
{
    /// <summary>
    /// Команда позволяет отобразить или скрыть панель инструментов рисования с экрана.
    /// Так как свойство Checked именно этой команды отвечает за отображение состояния данной панели, установка значения данного свойства не только меняет состояние дочернего элемента,
    /// но и посылает сообщение в дочерний процесс об этом.
    /// </summary>
    public sealed class ToggleDrawingToolDisplayGuiCommand : AbstractGuiRadioCommand
    {
        /// <summary>
        /// The tooltip is empty, and the constructor is internal, so the command is created only
        /// within this assembly, for example by the command manager.
        /// </summary>
        internal ToggleDrawingToolDisplayGuiCommand()
            : base(GuiCommandManager.CommandNames.ToggleDrawingToolDisplay, string.Empty) { }

        /// <see cref="CommonGuiCommands.@base.AbstractGuiCheckableCommand.Checked"></see>
        public override bool Checked
        {
            get { return m_IsChecked; }
            set 
            {
                // The value is stored before the message is posted, so the window receives the new
                // state. If the drawing tool window is not found, only the local state changes.
                m_IsChecked = value;
				// The window is found by its localized title with ampersands stripped. A change of
				// locale text therefore changes which window is matched.
				IntPtr hWndTarget = User32.FindWindow(null, Locale.RemoveAmps(Locale.DrawingTool));
                if (!hWndTarget.Equals(IntPtr.Zero))
                {
                    // lParam carries 1 for shown and 0 for hidden. PostMessage does not wait for
                    // the target to handle the message.
                    User32.PostMessage(hWndTarget, WMToggleDrawingToolDisplay, 0, (uint)(m_IsChecked?1:0));
                }
                OnChange();
            }
        }

        /// <summary>
        /// The message ID is registered lazily by name, so both processes get the same value. Zero
        /// means not yet registered, and a failed registration is retried on the next read.
        /// </summary>
        public static uint WMToggleDrawingToolDisplay
        {
            get {
				if (m_WMToggleDrawingToolDisplay == 0)
				{
					m_WMToggleDrawingToolDisplay = User32.RegisterWindowMessage(CommandNames.ToggleDrawingToolDisplay.ToString());
				}
                return m_WMToggleDrawingToolDisplay; 
            }
        }

        /// <see cref="CommonGuiCommands.@base.AbstractGuiCommand"/>
        public override void Execute() { }

		private static uint m_WMToggleDrawingToolDisplay;
    }
}
