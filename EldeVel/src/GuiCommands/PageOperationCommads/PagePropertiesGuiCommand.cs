/*
 * Shows the page settings dialog and applies its result as ModifyPageCommand runs, either to the
 * current page or to every page in the document. After an accepted dialog, the visible MainControl
 * is re-laid out and redrawn. The zoom is then re-sent to listeners and the zoom command
 * selection, with the scroll position kept. Media is stopped around the dialog, and the navigator
 * is refreshed whether the dialog was accepted or not.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Commands;
using ModifyPageArgument = EldeVel.Model.Commands.ModifyPageCommand.ModifyPageArgument;
using EldeVel.Model.Commands.Dialogs;
using EldeVel.Model.Interface;
using EldeVel.Utility;
using Win32Interop;

namespace EldeVel.GuiCommands.PageOperationCommads
{
    internal sealed class PagePropertiesGuiCommand : AbstractGuiCommand
    {
        private readonly IController m_controller;
        private readonly FullScreenForm m_fullScreenForm;
        private readonly MainForm m_mainForm;

        public PagePropertiesGuiCommand(IPerson person, IController controller, MainForm mainForm, FullScreenForm fullScreenForm)
            : base(person, GuiCommandType.PAGE_PROPERTIES, Locale.PageProperties)
        {
            // All three dependencies are required; Execute and its helpers use them without null
            // checks.
            if (controller == null)
                throw new ArgumentNullException("controller");

            if (mainForm == null)
                throw new ArgumentNullException("mainForm");

            if (fullScreenForm == null)
                throw new ArgumentNullException("fullScreenForm");

            m_controller = controller;
            m_mainForm = mainForm;
            m_fullScreenForm = fullScreenForm;
        }

        /// <summary>
        /// Executing command
        /// </summary>
        public override void Execute()
        {
            m_controller.StopCurPageMedia();
            var pageSetting = new PageSetting(m_controller.GetCurrentPage(), m_controller.ActiveView);

            // Changes, relayout and zoom refresh happen only after OK; a cancelled dialog still
            // resumes media and refreshes the navigator below.
            if (pageSetting.ShowDialog() == DialogResult.OK)
            {
                ApplyChanges(pageSetting);
                MainControl mainControl = GetMainControl();

                if (mainControl != null)
                {
                    mainControl.LayoutViews();
                    mainControl.UpdateViews();
                }

                UpdatePageZoom();
            }

            m_controller.ResumeCurPageMedia();

            // Applying to all pages needs a full navigator rebuild; otherwise only the current
            // page's thumbnail is refreshed.
            if (pageSetting.ApplyChangesToAllPages)
                m_mainForm.Navigator.FullUpdateNavigator(true);
            else
                m_mainForm.Navigator.UpdateNavigator(m_controller.GetCurrentPageIndex(), true, false);

            pageSetting.Dispose();
        }

        private void ApplyChanges(PageSetting pageSettings)
        {
            if (pageSettings.ApplyChangesToAllPages)
            {
                foreach (Page page in m_controller.GetDocument().Pages)
                {
                    ApplyChangesToPage(page, pageSettings);
                }
            }
            else
            {
                ApplyChangesToPage(m_controller.GetCurrentPage(), pageSettings);
            }
        }

        private void ApplyChangesToPage(Page page, PageSetting pageSettings)
        {
            // The dialog's name is applied only to the current page, and every other page keeps
            // its own caption. Size, color and image source go to each page being changed.
            var commandArgument = new ModifyPageArgument(pageSettings.PageSize,
                ReferenceEquals(page, m_controller.GetCurrentPage()) ? pageSettings.PageName : page.Caption,
                pageSettings.PageColor, pageSettings.PageImageSource);

            var command = new ModifyPageCommand(page);

            // The success result is not checked, so a failed page does not stop the loop in
            // ApplyChanges.
            CommandManager.Instance.ExecuteCommand(command, commandArgument, m_controller);
        }

        private MainControl GetMainControl()
        {
            // Returns null when neither form is visible, and Execute then skips relayout.
            if (m_mainForm.Visible)
                return m_mainForm.GetMainControl();
            if (m_fullScreenForm.Visible)
                return m_fullScreenForm.GetMainControl();
            return null;
        }

        private void UpdatePageZoom()
        {
            // Assumes the view control's parent is a Panel, whose scrolling is saved and restored.
            var panel = (System.Windows.Forms.Panel)m_controller.ActiveView.GetControl().Parent;

            var autoScrollPosition = panel.AutoScrollPosition;
            // Window updates are locked while the zoom is re-fired, so the panel does not flicker;
            // the lock is released at the end of this block.
            User32.LockWindowUpdate(panel.Handle);

            int zoomValue;

            if (m_controller.ActiveView.IsFitWidth())
            {
                // Encoding for FireZoomChanged: int.MaxValue means fit width, int.MinValue means
                // entire page, and otherwise a percentage, so Zoom 1.5 gives 150.
                zoomValue = int.MaxValue;
            }
            else if (m_controller.ActiveView.IsEntirePage())
            {
                zoomValue = int.MinValue;
            }
            else
            {
                zoomValue = (int)(m_controller.ActiveView.Zoom * 100);
            }

            m_controller.FireZoomChanged(zoomValue);
            // AutoScrollPosition reads back negative offsets but must be set with positive ones,
            // so Math.Abs restores the position saved before the zoom.
            panel.AutoScrollPosition = new Point(Math.Abs(autoScrollPosition.X), Math.Abs(autoScrollPosition.Y));
            User32.LockWindowUpdate(IntPtr.Zero);
            uint zoomValue1;

            // SelectZoomCommand uses a separate encoding: uint.MaxValue for fit width, 0 for
            // entire page, and otherwise the controller's GetZoom value.
            if (m_controller.ActiveView.IsFitWidth())
            {
                zoomValue1 = uint.MaxValue;
            }
            else if (m_controller.ActiveView.IsEntirePage())
            {
                zoomValue1 = 0;
            }
            else
            {
                zoomValue1 = m_controller.GetZoom();
            }

            Person.GuiCommandManager.SelectZoomCommand(zoomValue1, false);
        }
    }
}
