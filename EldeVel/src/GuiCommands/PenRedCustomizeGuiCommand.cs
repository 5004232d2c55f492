/*
 * Opens a modal properties dialog for the red pen while media on the current page is paused. The
 * dialog uses a new GDIEngine2 and the selected index of the Color command. It is owned by the
 * full-screen form or centred over the main form. A finally block detaches and disposes the dialog
 * and disposes the engine, even if building or showing the dialog throws.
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
    sealed class PenRedCustomizeGuiCommand : AbstractGuiColoredCommand
    {
        private readonly FullScreenForm m_fullScreenForm;
        private readonly MainForm m_mainForm;
        private readonly IController m_Controller;
        public PenRedCustomizeGuiCommand(MainForm form, FullScreenForm fScreenForm,IController pController):
            base(GuiCommandManager.CommandNames.Red, Locale.CustomizeRed, false)
        {
            m_mainForm = form;
            m_fullScreenForm = fScreenForm;

            m_Controller = pController;
        }

        public override void Execute()
        {
            if (m_Controller != null)
            {
                m_Controller.StopCurPageMedia();
            }

            GDIEngine2 gDIEngine = new GDIEngine2 ();
            // Declared outside the try so the finally block can tell whether construction got far
            // enough to need cleanup.
            ObjectPropertiesDialog propDialog = null;
            try
            {

                // The index is read from the Color command, not from the Pen command.
                propDialog = new ObjectPropertiesDialog ("redpen", gDIEngine, EBGuiCommandManager.EBGuiCommandManager.Instance.GetCommand(GuiCommandManager.CommandNames.Color).SelectedIndex);

            
                if (FullScreenGuiCommand.isfullScreen )
                {
                    propDialog.StartPosition = FormStartPosition.CenterScreen;
                    m_fullScreenForm.AddOwnedForm(propDialog);
                }
                else
                {
                    propDialog.StartPosition = FormStartPosition.Manual;
                    m_mainForm.AddOwnedForm(propDialog);
                    // Centres the dialog, e.g. Top 50, Height 600 and a dialog Height 300 give y =
                    // 50 + 300 - 150 = 200.
                    propDialog.Location = new Point(m_mainForm.Left + m_mainForm.Width / 2 - propDialog.Width / 2, m_mainForm.Top + m_mainForm.Height / 2 - propDialog.Height / 2);
                
                }

                propDialog.ShowDialog();
            }
            finally
            {
                // Still null when the dialog constructor threw, so there is nothing to detach or
                // dispose.
                if (propDialog != null)
                {
                    propDialog.Owner = null;
                    propDialog.Dispose();
                }

                // The engine is disposed on every path out of the try block.
                gDIEngine.Dispose ();
            }

            // Reached only when no exception escaped the try block; otherwise the exception
            // propagates and media stays stopped.
            if (m_Controller != null)
            {
                m_Controller.ResumeCurPageMedia();
            }
        
        }
    }
}
