/*
 * Opens a modal properties dialog for the black pen while media on the current page is paused. The
 * dialog gets a new GDIEngine2 and the Pen command's selected index. In full-screen mode the
 * full-screen form owns it; otherwise the main form owns it and it is centred over that form.
 * After the dialog closes, the dialog and engine are disposed and page media resumes.
 */
using System.Windows.Forms;
using System.Drawing;

using EldeVel.models.Journal;
using EldeVel.components;
using EldeVel.Utility;
using EldeVel.Localization;

using EldeVel.GuiCommands.Base;
using EldeVel.GuiCommands.Execption;
using CommonGuiCommands.@base;
using CommonGuiCommands;
using EldeVel.Model.Drawn;
using EldeVel.Model;
using EldeVel.Model.Factory;
using EldeVel.GuiCommands.EldeVelCommandManager;
using EldeVel.models.Factory;
using EldeVel.models.Command;
using EldeVel.Model.Call;
using EldeVel.Graphics;
using EldeVel.Graphics.Page;

using EldeVel.Graphics.Page.CurPage;
using EldeVel.Graphics.Page.NextPage;

using EldeVel.models.Media;
using EldeVel.Configuration;
using EldeVel.DocumentLoadSave;
using EldeVel.Model.Profiler;
using EldeVel.Model.Interface;
using EldeVel.eLibraryData;

namespace EldeVel.GuiCommands
{
    sealed class PenBlackCustomizeGuiCommand : AbstractGuiColoredCommand
    {
        private readonly FullScreenForm m_fullScreenForm;
        private readonly MainForm m_mainForm;
        private readonly IController m_Controller;
        public PenBlackCustomizeGuiCommand(MainForm form, FullScreenForm fScreenForm, IController pController) :
            base(GuiCommandManager.CommandNames.Black, Locale.CustomizeBlack, false)
        {
            m_mainForm = form;
            m_fullScreenForm = fScreenForm;

            m_Controller = pController;
        }

        public override void Execute()
        {
            // The controller may be null; media is then neither stopped nor resumed.
            if (m_Controller != null)
            {
                m_Controller.StopCurPageMedia();
            }

            GDIEngine2 gDIEngine = new GDIEngine2 ();
            // The index comes from the Pen command, so the dialog opens on the pen entry the user
            // picked.
            int selectedIndex = EBGuiCommandManager.EBGuiCommandManager.Instance.GetCommand(GuiCommandManager.CommandNames.Pen).SelectedIndex;
            ObjectPropertiesDialog propDialog = new ObjectPropertiesDialog("blackpen",gDIEngine,selectedIndex);

            // The static flag on FullScreenGuiCommand decides which form owns the dialog.
            if (FullScreenGuiCommand.isfullScreen)
            {
                propDialog.StartPosition = FormStartPosition.CenterScreen;
                m_fullScreenForm.AddOwnedForm(propDialog);
            }
            else
            {
                propDialog.StartPosition = FormStartPosition.Manual;
                m_mainForm.AddOwnedForm(propDialog);
                // Centres the dialog over the main form, e.g. Left 100, Width 800 and a dialog
                // Width 400 give x = 100 + 400 - 200 = 300; the vertical position uses Top and
                // Height the same way.
                propDialog.Location = new Point(m_mainForm.Left + m_mainForm.Width / 2 - propDialog.Width / 2, m_mainForm.Top + m_mainForm.Height / 2 - propDialog.Height / 2);
                
            }
            // Blocks until the user closes the dialog.
            propDialog.ShowDialog();
            // Detaches the dialog from its owner's owned forms before it is disposed.
            propDialog.Owner = null;
            propDialog.Dispose();

            gDIEngine.Dispose ();

            // Pairs with the earlier StopCurPageMedia call.
            if (m_Controller != null)
            {
                m_Controller.ResumeCurPageMedia();
            }
        
        }
    }
}
