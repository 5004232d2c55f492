/*
 * Opens a modeless object properties dialog for customizing lines, starting at the person's
 * current line profile index. The shared base keeps at most one live dialog, so a second request
 * brings the existing one to the front. Media on the current page is stopped while the dialog is
 * open and resumes when it starts closing, and the dialog's drawing engine is disposed once it has
 * closed.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EldeVel.components;
using EldeVel.Controller;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Graphics;
using EldeVel.GuiCommands;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.EldeVelGuiCommands.CustomizingCommands
{
    abstract class CustomizeGuiCommandBase : AbstractGuiRadioCommand
    {
        /// <summary>The object-type keys the properties dialog accepts.</summary>
        protected enum CustomizeTypes { text }

        private readonly FullScreenForm m_FullScreenForm;
        private readonly MainForm m_MainForm;
        private readonly IController m_Controller;
        private ObjectPropertiesDialog m_propertyDialog;
        private GDIEngine2 m_engine;

        protected CustomizeGuiCommandBase(IPerson pPerson, MainForm pForm, FullScreenForm pFScreenForm, IController pController, GuiCommandType pType, string pCaption)
            : base(pPerson, pType, pCaption)
        {
            m_MainForm = pForm;
            m_FullScreenForm = pFScreenForm;
            m_Controller = pController;
        }

        /// <summary>
        /// A dialog that is still alive is only activated. A disposed one is replaced, together
        /// with a fresh GDIEngine2.
        /// </summary>
        protected void CustomizingExecute(string objectType, int startProfile)
        {
            if (m_propertyDialog != null)
            {
                if (m_propertyDialog.IsDisposed == false)
                {
                    m_propertyDialog.Activate();
                    return;
                }
            }
            m_engine = new GDIEngine2();

            m_propertyDialog = new ObjectPropertiesDialog(objectType, m_engine, startProfile, m_Controller);

            // Stopping is keyed to the dialog handle, and the Closing handler resumes with the
            // same handle, so the two calls must stay paired.
            m_Controller.StopCurPageMedia(m_propertyDialog.Handle);

            if (FullScreenGuiCommand.IsfullScreen == true)
                m_propertyDialog.StartPosition = FormStartPosition.CenterScreen;
            else
            {
                m_propertyDialog.StartPosition = FormStartPosition.Manual;
                // Centres the dialog over the main form. For example, a form at Left 100 and Width
                // 800 with a dialog 300 wide gives X = 100 + 400 - 150 = 350.
                m_propertyDialog.Location = new Point(m_MainForm.Left + (m_MainForm.Width / 2) - (m_propertyDialog.Width / 2), m_MainForm.Top + (m_MainForm.Height / 2) - (m_propertyDialog.Height / 2));
            }

            m_propertyDialog.Closing += delegate(object sender, CancelEventArgs e)
            {
                m_Controller.ResumeCurPageMedia(m_propertyDialog.Handle);
            };

            m_propertyDialog.Closed += delegate
            {
                m_engine.Dispose();
            };

            TopMostFormManager.Instance.RegisterForm(m_propertyDialog);
            // Show keeps the dialog modeless, so Execute returns at once.
            m_propertyDialog.Show();
        }       
    }

    sealed class LineCustomizeGuiCommand : CustomizeGuiCommandBase
    {       
        public LineCustomizeGuiCommand(IPerson pPerson, MainForm pForm, FullScreenForm pFScreenForm, IController pController) :
            base(pPerson, pForm, pFScreenForm, pController, GuiCommandType.LineCustomize, Locale.CustomizeLines)
        {
        }
        public override void Execute()
        {
            CustomizingExecute("line", Person.Profile.LineProfile.CurrentIndex);    
        }
    }
}
