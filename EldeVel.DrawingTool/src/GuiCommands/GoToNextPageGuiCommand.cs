/*
 * Moves the running presentation on one slide, the counterpart of GoToPreviousPageGuiCommand. It
 * is enabled on the pages of the slides (index 10 and on).
 */
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Model.Interface.Parameters;
using EldeVel.Utility;

namespace EldeVel.DrawingTool.GuiCommands
{
    internal sealed class GoToNextPageGuiCommand : AbstractGuiCommand
    {
        public GoToNextPageGuiCommand(IPerson pPerson)
            : base(pPerson, GuiCommandType.PageShowNext, Locale.NextPage)
        {
            IController zController = EldeVel.Model.SingletonRepository.ServiceManager.GetController();
            zController.PageIndexChanged += Controller_PageIndexChanged;
            ActualizeEnabled(zController.GetCurrentPageIndex());
        }

        public override void Execute()
        {
            PowerPoint.PowerPointInterop.Instance.GoToNextPage();
            System.Windows.Forms.Form zForm = EldeVel.Model.SingletonRepository.ServiceManager.GetController().ActiveView.GetControl().FindForm();
            if (zForm != null)
            {
                zForm.Activate();
            }
        }

        private void ActualizeEnabled(int pCurrentPageIndex)
        {
            this.Enabled = (10 <= pCurrentPageIndex);
        }

        private void Controller_PageIndexChanged(object sender, PageIndexChangedEventArgs e)
        {
            ActualizeEnabled(e.CurrentIndex);
        }
    }
}
