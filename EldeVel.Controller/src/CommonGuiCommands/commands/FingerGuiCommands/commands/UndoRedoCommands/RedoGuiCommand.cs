/*
 * Redo command, bound to Ctrl+Y, the counterpart of UndoGuiCommand: its enabled state follows the
 * controller's CanRedo, and running it interrupts every person's current action before redoing.
 */
using System;
using System.Windows.Forms;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Model.Interface.Parameters;
using EldeVel.Model.SingletonRepository;
using EldeVel.Utility;

namespace EldeVel.Controller.CommonGuiCommands.commands.FingerGuiCommands.commands.UndoRedoCommands
{
    internal sealed class RedoGuiCommand : AbstractGuiCommand
    {
        private readonly IController m_Controller;

        public RedoGuiCommand(IPerson pPerson, IController pController)
            : base(pPerson, GuiCommandType.TP_Redo, Locale.Redo)
        {
            Shortcut = Shortcut.CtrlY;
            m_Controller = pController;
            m_Controller.ModelChanged += Controller_ModelChanged;
            m_Controller.PageIndexChanged += Controller_PageIndexChanged;
        }

        public override void Execute()
        {
            ServiceManager.GetPersonManager().InterruptAllActionsOfAllPersons(false);
            if (m_Controller != null && m_Controller.CanRedo())
                m_Controller.Redo();
        }

        private void Controller_PageIndexChanged(object sender, PageIndexChangedEventArgs e)
        {
            Enabled = m_Controller.CanRedo();
        }

        private void Controller_ModelChanged(Object sender, ModelChangedEventArgs e)
        {
            Enabled = m_Controller.CanRedo();
        }
    }
}
