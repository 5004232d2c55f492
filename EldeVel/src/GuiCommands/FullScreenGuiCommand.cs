/*
 * Switches the document view between the main form and a separate full-screen form by moving the
 * same MainControl from one to the other. Which way Execute goes depends only on whether the main
 * form is visible. Entering full screen saves the normal-mode zoom, swaps the toolbars and
 * switches TopMostFormManager to full-screen mode. Leaving full screen reverses this and remembers
 * where the full-screen form was. On the next entry, that location is used to shift the floating
 * toolbars when the form has moved. The static IsfullScreen flag lets other code read the current
 * mode.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EldeVel.Configuration;
using EldeVel.Controller;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.DocumentLoadSave;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.GuiCommands
{
    /// <summary>
    /// Executing full screen mode
    /// </summary>
    internal sealed class FullScreenGuiCommand : AbstractGuiCommand
    {
        /// <summary>
        /// Static, so every instance and any other code share a single full-screen flag; Execute
        /// sets it on each switch.
        /// </summary>
        public static bool IsfullScreen;
        private readonly FullScreenForm m_FScreenForm;
        private readonly MainForm m_Form;
        /// <summary>
        /// Holds int.MaxValue in both coordinates until full screen has been left once; after that
        /// it holds the full-screen form's location at the last exit.
        /// </summary>
        private Point m_PrevFullscreenLocation;
        /// <summary>
        /// True only while Execute is running.
        /// </summary>
        public bool IsExecuting;

        private readonly IController m_Controller;
        private readonly IPerson m_Person;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pPerson">Object of current application profile</param>
        /// <param name="pForm">MainForm</param>
        /// <param name="pFScreenForm">FullScreenForm</param>
        /// <param name="pController">Application controller object</param>
        public FullScreenGuiCommand(IPerson pPerson, MainForm pForm, FullScreenForm pFScreenForm, IController pController)
            : base(pPerson, GuiCommandType.FullScreen, Locale.FullScreen)
        {
            IsExecuting = false;
            m_Form = pForm;
            m_FScreenForm = pFScreenForm;
            m_PrevFullscreenLocation = new Point(int.MaxValue, int.MaxValue);
            m_Controller = pController;
            m_Person = pPerson;
        }

        /// <summary>
        /// Adding main control to main form
        /// </summary>
        /// <param name="pCtrl"></param>
        private void AddMainControlToMainForm(MainControl pCtrl)
        {
            // The form handle is published in GlobalSettings and file mappings are corrected for
            // the document's original path before the control is attached.
            GlobalSettings.MainFormHandle = m_Form.Handle;
            DocumentLoadSave.Utility.CorrectFileMappings(m_Controller.GetDocument().Info.m_OriginalPath);
            m_Form.AddMainControl(pCtrl);
            m_Form.Show();
        }

        /// <summary>
        /// Adding control to fullscreenform
        /// </summary>
        /// <param name="pCtrl"></param>
        private void AddMainCtrlToFullScreenForm(MainControl pCtrl)
        {
            if (pCtrl != null)
            {
                GlobalSettings.FullScreenFormHandle = m_FScreenForm.Handle;
                DocumentLoadSave.Utility.CorrectFileMappings(m_Controller.GetDocument().Info.m_OriginalPath);
                m_FScreenForm.Controls.Add(pCtrl);
                m_FScreenForm.ActiveControl = pCtrl;
                // Assumes the MainControl has at least one child control, which gets keyboard
                // focus.
                pCtrl.ActiveControl = pCtrl.Controls[0];
                m_FScreenForm.Show();
            }
        }

        /// <summary>
        /// Executing command
        /// </summary>
        public override void Execute()
        {
            IsExecuting = true;

            // A visible main form means the view is in normal mode, so this branch enters full
            // screen; the else branch leaves it.
            if (m_Form.Visible)
            {
                // Location is set while the window is in Normal state and the earlier state is
                // then restored, so the full-screen form opens on the main form's monitor even
                // when it is maximized.
                FormWindowState st = m_FScreenForm.WindowState;
                m_FScreenForm.WindowState = FormWindowState.Normal;
                m_FScreenForm.Location = m_Form.Location;
                m_FScreenForm.WindowState = st;

                var zoomInCommand = (AbstractGuiCheckableCommand)m_Person.GuiCommandManager.GetCommand(GuiCommandType.ZoomIn);
                var zoomOutCommand = (AbstractGuiCheckableCommand)m_Person.GuiCommandManager.GetCommand(GuiCommandType.ZoomOut);

                // An active zoom tool is swapped for the Selection tool before switching.
                if (zoomInCommand.Checked || zoomOutCommand.Checked)
                {
                    m_Person.GuiCommandManager.GetCommand(GuiCommandType.Selection).Execute();
                }

                m_Form.ClickerCall(new Point(-32000, -32000));
                IsfullScreen = true;

                // The zoom is saved and the control is removed from the main form before it is
                // added to the full-screen form, because a control can have only one parent.
                MainControl mainCtrl = m_Form.GetMainControl();
                mainCtrl.SaveZoomInNormalMode();
                m_Form.RemoveMainControl();
                AddMainCtrlToFullScreenForm(mainCtrl);
                m_Form.Hide();

                ToolBarManager.Instance.ShowToolbars(false, false);
                IsfullScreen = true;

                // Check if fullscreen form moved to another place and need to fix tool panels position
                bool changeToolPanels = false;
                // The X check skips the first entry, when no previous location exists; after that,
                // floating toolbars are shifted only if the full-screen form has moved since the
                // last exit.
                if (m_PrevFullscreenLocation.X != int.MaxValue && m_PrevFullscreenLocation != m_FScreenForm.Location)
                {
                    FixToolbarLocation(m_FScreenForm.ToolsForm);
                    FixToolbarLocation(m_FScreenForm.FileForm);
                    FixToolbarLocation(m_FScreenForm.ViewForm);
                    FixToolbarLocation(m_FScreenForm.PageForm);
                    changeToolPanels = true;
                }

                m_FScreenForm.ToolsForm.Toolbar = ToolBarManager.FullscreenToolToolbar;
                m_FScreenForm.FileForm.Toolbar = ToolBarManager.FullscreenFileToolbar;
                m_FScreenForm.ViewForm.Toolbar = ToolBarManager.FullscreenViewToolbar;
                m_FScreenForm.PageForm.Toolbar = ToolBarManager.FullscreenPageToolbar;
                ToolBarManager.Instance.UpdateDisabledImages();
                m_FScreenForm.ShowToolbars(true);


                // The layout is saved only after a shift, so the corrected toolbar positions
                // persist.
                if (changeToolPanels)
                    m_FScreenForm.SaveLayout();
                m_FScreenForm.Activate();


                TopMostFormManager.Instance.ChangeViewMode(TopMostFormManager.ApplicationViewMode.FullScrean);
            }

            else
            {
                m_FScreenForm.ClickerCall(new Point(-32000, -32000));
                IsfullScreen = false;

                // The main form is still hidden here, so this returns the full-screen form's
                // control.
                MainControl curCtrl = GetMainControl();

                m_FScreenForm.ShowToolbars(false);

                // Remembered before hiding, for the move check on the next entry.
                m_PrevFullscreenLocation = m_FScreenForm.Location;
                m_FScreenForm.Controls.Remove(curCtrl);
                AddMainControlToMainForm(curCtrl);

                m_FScreenForm.Hide();
                // The navigator is refreshed for the current page once the control is back in the
                // main form.
                m_Form.Navigator.UpdateNavigator(m_Controller.GetCurrentPageIndex(), false, true);

                ToolBarManager.Instance.ShowToolbars(true, false);
                m_Form.Activate();

                TopMostFormManager.Instance.ChangeViewMode(TopMostFormManager.ApplicationViewMode.Normal);
            }

            IsExecuting = false;

            // Reposition tool palettes. Needed for correct display and positioning on multiple monitors
            m_Form.UpdateToolPalettesFormPosition();
        }

        /// <summary>
        /// Correct toolbar location when full screen form was moved to another monnitor
        /// </summary>
        /// <param name="pToolbarForm"></param>
        private void FixToolbarLocation(Form pToolbarForm)
        {
            // Each axis is handled on its own. Example: the form was at X=1920 and now sits at 0
            // with Right=1920; a toolbar at X=2000 is past Right, so x=2000-1920=80. Going the
            // other way, from 0 to 1920, a toolbar at 100 with Right=300 lies left of Left=1920,
            // so x=100+1920=2020. A toolbar that overlaps the form on an axis keeps that
            // coordinate.
            int x, y;
            if (pToolbarForm.Location.X > m_FScreenForm.Right)
                x = pToolbarForm.Location.X - m_PrevFullscreenLocation.X;
            else if (pToolbarForm.Right < m_FScreenForm.Left)
                x = pToolbarForm.Location.X + m_FScreenForm.Left;
            else
                x = pToolbarForm.Location.X;
            if (pToolbarForm.Location.Y > m_FScreenForm.Bottom)
                y = pToolbarForm.Location.Y - m_PrevFullscreenLocation.Y;
            else if (pToolbarForm.Bottom < m_FScreenForm.Top)
                y = pToolbarForm.Location.Y + m_FScreenForm.Top;
            else
                y = pToolbarForm.Location.Y;
            pToolbarForm.Location = new Point(x, y);
        }

        /// <summary>
        /// Getting MainControl from main form or full-screen form
        /// </summary>
        /// <returns></returns>
        private MainControl GetMainControl()
        {
            // Whichever form is visible owns the control; the main form wins if both are visible.
            if (m_Form.Visible)
                return m_Form.GetMainControl();
            return m_FScreenForm.GetMainControl();
        }
    }
}
