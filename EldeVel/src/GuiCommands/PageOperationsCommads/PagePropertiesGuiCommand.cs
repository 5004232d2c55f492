/*
 * Two page commands. PagePropertiesGuiCommand pauses media and shows the page settings dialog for
 * the current page. On OK it renames the page, applies size and color through an immediate
 * PageChange command, and reselects the zoom so the toolbar matches the view. It then refreshes
 * the view and navigator whether or not OK was pressed. DeletePageBackGroundGuiCommand clears the
 * background image of the active view's page.
 */
using CommonGuiCommands.@base;
using EldeVel.GuiCommands.EldeVelCommandManager;
using EldeVel.Model;
using EldeVel.Model.Interface;
using EldeVel.Utility;
using EldeVel.Localization;

namespace EldeVel.GuiCommands.PageOperationsCommads
{
    class PagePropertiesGuiCommand : AbstractGuiCommand
    {
        private IController presenter;
        private MainForm mainForm;

        public PagePropertiesGuiCommand(IController con, MainForm form)
            : base(CommonGuiCommands.GuiCommandManager.CommandNames.Pageproperties,
                    Locale.PageProperties)
        {
            presenter = con;
            mainForm = form;
        }

        public override void Execute()
        {
            if (presenter != null)
            {
                presenter.StopCurPageMedia();

                Page curpage = presenter.GetCurrentPage();
                Model.Commands.Dialogs.PageSetting setDia = new Model.Commands.Dialogs.PageSetting(curpage, presenter.ActiveView);
                System.Windows.Forms.DialogResult res = setDia.ShowDialog();
                if (res == System.Windows.Forms.DialogResult.OK)
                {
                    curpage.Caption = setDia.PageName;
                    // The color travels as its ARGB integer cast to float, next to the height and
                    // width.
                    presenter.ExecuteImmediately(CommandType.PageChange, presenter, 
                        setDia.PageHeight, setDia.PageWidth, (float)setDia.PageColor.ToArgb(), 1);
                    //change the zoom
                    if (presenter.ActiveView.IsFitWidth())
                    {
                        // The zoom selector gets uint.MaxValue for a fit-width view, 0 for an
                        // entire-page view and the view's numeric zoom otherwise.
                        EBGuiCommandManager.Instance.SelectZoomCommand(uint.MaxValue, false);
                    }
                    else if (presenter.ActiveView.IsEntirePage())
                    {
                        EBGuiCommandManager.Instance.SelectZoomCommand(0, false);
                    }
                    else
                    {
                        EBGuiCommandManager.Instance.SelectZoomCommand(presenter.GetZoom(), false);
                    }
                }
                // Cleanup and refresh run after a cancel as well as after OK, so media resumes in
                // both cases.
                setDia.Dispose();
                presenter.ResumeCurPageMedia();
                presenter.ActiveView.UpdateView();
                mainForm.Navigator.UpdateNavigator(presenter.GetCurrentPageIndex(), true, false);
            }
        }
    }


    //delete current page background image, set backgroundimage to null
    public class DeletePageBackGroundGuiCommand : AbstractGuiCommand
    {
        private IController controller;

        public DeletePageBackGroundGuiCommand(IController cont)
            : base(CommonGuiCommands.GuiCommandManager.CommandNames.DeletePageBackground,
                Locale.DeletePageBackground)
        {
            controller = cont;
        }

        public override void Execute()
        {
            // Passing null as the image removes the background from the page shown in the active
            // view.
            controller.SetCurrentBackGroundImageForPage(null, controller.ActiveView.Page);
        }
    }
}
