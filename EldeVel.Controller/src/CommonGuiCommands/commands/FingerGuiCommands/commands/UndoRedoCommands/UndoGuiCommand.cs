/*
 * Undo command, bound to Ctrl+Z, whose enabled state follows the controller's CanUndo. It
 * recomputes that state after every model change and page switch. Running it interrupts every
 * person's current action before undoing.
 */
using System;
using System.Windows.Forms;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;
using EldeVel.Model.Interface.Parameters;
using EldeVel.Model;
using EldeVel.Model.Profiler;
using EldeVel.Model.SingletonRepository;

namespace EldeVel.Controller.CommonGuiCommands.commands.FingerGuiCommands.commands.UndoRedoCommands
{
    internal sealed class UndoGuiCommand : AbstractGuiCommand
    {
        private readonly IController m_Controller;

        public UndoGuiCommand(IPerson pPerson, IController pController)
            : base(pPerson, GuiCommandType.TP_Undo, Locale.Undo)
        {
            Shortcut = Shortcut.CtrlZ;
            m_Controller = pController;
            // Without these handlers Enabled would keep the value set at construction and would
            // not track later edits or page changes.
            m_Controller.ModelChanged += Controller_ModelChanged;
            m_Controller.PageIndexChanged += Controller_PageIndexChanged;
        }

        public override void Execute()
        {
            // In-progress actions of all persons are interrupted before undoing, so no
            // half-finished action runs on the restored model.
            ServiceManager.GetPersonManager().InterruptAllActionsOfAllPersons(false);
            if (m_Controller != null)
            {
                if (m_Controller.CanUndo())
                {
                    // DoAutoGroup runs just before Undo, and only when CanUndo is true.
                    m_Controller.DoAutoGroup();
                    m_Controller.Undo();
                }
            }
        }

        private void Controller_PageIndexChanged(object sender, PageIndexChangedEventArgs e)
        {
            Enabled = m_Controller.CanUndo();
        }

        private void Controller_ModelChanged(Object sender, ModelChangedEventArgs e)
        {
            Enabled = m_Controller.CanUndo();
        }
    }
}
