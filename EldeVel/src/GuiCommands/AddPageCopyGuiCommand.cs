/*
 * Adds a copy of the current page to the document by handing the work to the main form's
 * navigator.
 */
using System;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;

using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.GuiCommands
{
    /// <summary>
    /// GuiCommand used to add a copy of the current page to document
    /// </summary>
    internal sealed class AddPageCopyGuiCommand : AbstractGuiCommand
    {
        #region Private Fields

        private readonly MainForm m_MainForm;

        #endregion Private Fields

        #region Public Constructors

        public AddPageCopyGuiCommand ( IPerson pPerson, MainForm pForm )
            : base ( pPerson, GuiCommandType.ViewPageAdd, Locale.AddCopyPage )
        {
            this.m_MainForm = pForm;
        }

        #endregion Public Constructors

        #region Public Methods

        public override void Execute()
        {
            try
            {
                // A failure while cloning goes to the exception service instead of propagating to
                // whoever ran the command.
                m_MainForm.Navigator.OnPageClone();
            }
            catch ( Exception e )
            {
                ExceptionService.Instance.HandleException ( "Message", e );
                return;
            }
        }

        #endregion Public Methods
    }
}
