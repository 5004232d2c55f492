/*
 * Defines the Copy command, bound to Ctrl+C. When executed, it hands the controller and the
 * controller's current document to the shared DTClipboardProccesing instance. The person goes to
 * the base class and is also kept in a field.
 */
using System.Windows.Forms;
using EldeVel.Controller;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;
using EldeVel.Model.Interface;
using EldeVel.Utility;
using EldeVel.DrawingTool.GuiCommands.Utilities;

namespace EldeVel.DrawingTool.GuiCommands
{
    public sealed class CopySelectionGuiCommand : AbstractGuiCommand
    {

        private readonly IController m_Controller;
        private readonly IPerson m_Person;

        public CopySelectionGuiCommand(IPerson pPerson, IController pController)
            : base(pPerson, GuiCommandType.COPY,Locale.Copy)
        {
            Shortcut = Shortcut.CtrlC;
            m_Controller = pController;
            m_Person = pPerson;
        }

        public override void Execute()
        {
            // The document is fetched at execution time, so the copy always works on whatever
            // document the controller currently holds.
            DTClipboardProccesing.Instance.Copy(m_Controller, m_Controller.GetDocument());
        }
    }
}
