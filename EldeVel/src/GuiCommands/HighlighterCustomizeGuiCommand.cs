/*
 * Menu command that opens the customization dialog for the highlighter pen. It pauses the current
 * page's media, builds the dialog around a temporary GDIEngine2 and the color index selected in
 * the toolbar's highlighter command, and gives ownership to the full-screen form or the main form
 * depending on FullScreenGuiCommand.isfullScreen. After the modal dialog closes it detaches and
 * disposes the dialog and the engine, then resumes the media.
 */
using System.Drawing;
using System.Windows.Forms;
using CommonGuiCommands.@base;
using EldeVel.Graphics;
using EldeVel.GuiCommands.EldeVelCommandManager;
using EldeVel.Model.Interface;
using EldeVel.components;
using EldeVel.Localization;
using CommandNames = CommonGuiCommands.GuiCommandManager.CommandNames;

namespace EldeVel.GuiCommands
{
    /***************************************************************************************
     * Gui Commands for the High lighter Pen's Customization
     ***************************************************************************************/
    internal sealed class HighlighterCustomizeGuiCommand : AbstractGuiColoredCommand
    {
        private readonly FullScreenForm m_fullScreenForm;
        private readonly MainForm m_mainForm;

        private readonly IController m_Controller;

        public HighlighterCustomizeGuiCommand(MainForm form, FullScreenForm fScreenForm, IController pController)
            : base(CommandNames.Highlightercustomization, Locale.CustomizeHigh, false)
        {
            m_mainForm = form;
            m_fullScreenForm = fScreenForm;
            m_Controller = pController;
        }
        public override void Execute()
        {
            // Media is paused and resumed only when a controller is present; the dialog is shown
            // either way.
            if (m_Controller != null) m_Controller.StopCurPageMedia();

            // This engine exists only for the dialog and is disposed once the dialog closes.
            GDIEngine2 tempEngine = new GDIEngine2();
            
            /***************************************************************************************
            * ObjectPropertiesDialog args:
            * name: pen name 
            * eng: engine 
            * GetCommand(CommandNames.HighlighterSelectionFromToolbar).SelectedIndex: color index 
            ***************************************************************************************/

            ObjectPropertiesDialog penCustomizationDialog = new ObjectPropertiesDialog("highlighter", tempEngine,
                EBGuiCommandManager.Instance.
                GetCommand(CommandNames.HighlighterSelectionFromToolbar).SelectedIndex);

            /***************************************************************************************
            * get the full screen status and use different function to do: 
            *          TrueFullscreenMode -> open subform with full screen display
            *          FullScreenMode   -> open main form with center display
            ***************************************************************************************/

            if (FullScreenGuiCommand.isfullScreen)
            {
                penCustomizationDialog.StartPosition = FormStartPosition.CenterScreen;
                // In full-screen mode the full-screen form owns the dialog, keeping it above that
                // window, and the screen centers it.
                m_fullScreenForm.AddOwnedForm(penCustomizationDialog);
            }
            else
            {
                penCustomizationDialog.StartPosition = FormStartPosition.Manual;
                m_mainForm.AddOwnedForm(penCustomizationDialog);                
                // Centers the dialog on the main form by hand: with Left 100, Width 800, Top 50,
                // Height 600 and a 300 by 200 dialog, the location is (350, 250).
                penCustomizationDialog.Location = new Point((m_mainForm.Left + m_mainForm.Width / 2) - (penCustomizationDialog.Width / 2), 
                                                (m_mainForm.Top + m_mainForm.Height / 2) - (penCustomizationDialog.Height / 2)); 
            }
            
            /***************************************************************************************
            * show the dialog, then dispose the engine and resume the page media
            ***************************************************************************************/
            
            penCustomizationDialog.ShowDialog();
            // Clearing Owner removes the dialog from its owner's owned forms before it is
            // disposed.
            penCustomizationDialog.Owner = null;
            penCustomizationDialog.Dispose();
            
            tempEngine.Dispose();               
            
            if (m_Controller != null) m_Controller.ResumeCurPageMedia();            
        }
    }
}
