/*
 * A radio command that marks itself checked and switches the main form's navigator to show
 * attachments.
 */
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.GuiCommands.NavigatorCommands
{
	sealed class AttachmentsActivatedGuiCommand :
		AbstractGuiRadioCommand
  {
    private readonly MainForm m_MainForm;

    public AttachmentsActivatedGuiCommand(IPerson pPerson, MainForm pForm)
      : base(pPerson, GuiCommandType.AttachmentsActivated, Locale.Attachments)
      {
			m_MainForm = pForm;
		}

    // -------------------------------------------------------------------------
		public override void Execute() 
		{
			// Checked is set on every run rather than toggled, as a radio command requires.
			Checked = true;

			m_MainForm.Navigator.ShowAttachments();
		}
	}
}
