/*
 * Deletes every object on the current page with one command run through CommandManager, then
 * clears the selection and refreshes the view. Enabled tracks whether the active page holds at
 * least one unlocked object. It is recomputed at construction and on every model or page-index
 * change. After running, the command hides the palette when the palette's settings ask for that,
 * and records that a tool was used.
 */
using System;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Commands;
using EldeVel.Model.Interface;
using EldeVel.Model.Interface.Parameters;
using EldeVel.Model.ToolPalette;
using EldeVel.Utility;
using SingletonRepository = EldeVel.Model.SingletonRepository;

namespace EldeVel.Controller.CommonGuiCommands.commands.CommonCommands
{
    public sealed class ClearAllGuiCommand : AbstractGuiToolCommand
    {
        private readonly IController m_Controller;
        private IToolPalette m_toolPalette;
        private IPerson m_person;
        public ClearAllGuiCommand(IPerson pPerson, IController pController)
            : base(pPerson, GuiCommandType.ClearAll, Locale.AllClear)
        {
            this.m_Controller = pController;
            m_person = pPerson;

            m_Controller.ModelChanged += this.Controller_ModelChanged;
            m_Controller.PageIndexChanged += this.Controller_PageIndexChanged;

            this.UpdateEnableStatus();
        }

        public override void Execute()
        {
            base.Execute();

            m_toolPalette = SingletonRepository.ServiceManager.GetToolPalettesForm().GetPersonToolPalette(this.Person.PersonID);

            if (m_toolPalette == null)
                throw new Exception("Tool palette for given person (personId = " + this.Person.PersonID + ") not found");

            // Deletion goes through CommandManager instead of changing the page directly. The two
            // empty points are passed only because the call takes them.
            ICommand cmdDeleteAll = new DeleteAllChildrenCommand(this.m_Controller, this.m_Controller.GetCurrentPage());
            // On success, FireModelChanged also re-runs UpdateEnableStatus through this command's
            // own subscription, so the button turns off when nothing unlocked remains.
            if (CommandManager.Instance.ExecuteCommand(cmdDeleteAll, this.m_Controller, new System.Drawing.PointF(), new System.Drawing.PointF()))
            {
                this.m_Controller.ActiveView.ClearSelection();
                this.m_Controller.FireModelChanged(null);
                this.m_Controller.ActiveView.UpdateView();
            }
            else
                this.m_Controller.ActiveView.UpdateView();


            PaletteHideInfo phi = this.m_toolPalette.GetPaletteHideInfoForCommand(GuiCommandType.ClearAll);

            // The palette is hidden only when it defines a setting for ClearAll and that setting
            // asks to hide after execution.
            if (phi.IsDefined && phi.IsHideAfterExecution)
                this.m_toolPalette.HidePalette();

            m_person.Profile.HandleToolWasUsed();
        }

        private void Controller_PageIndexChanged(object sender, PageIndexChangedEventArgs e)
        {
            this.UpdateEnableStatus();
        }

        private void Controller_ModelChanged(object sender, ModelChangedEventArgs e)
        {
            this.UpdateEnableStatus();   
        }

        private void UpdateEnableStatus()
        {
            // An empty page disables the command. Otherwise one unlocked object is enough: three
            // locked shapes plus one unlocked stroke enable it, but three locked shapes alone do
            // not.
            if (this.m_Controller.ActiveView.Page.Count == 0)
            {
                this.Enabled = false;
                return;
            }

            foreach (ObjectWithProperties o in this.m_Controller.ActiveView.Page)
            {
                if (o.LockMode == LockMode.Unlocked)
                {
                    this.Enabled = true;
                    return;
                }
            }

            this.Enabled = false;
        }
    }
}
