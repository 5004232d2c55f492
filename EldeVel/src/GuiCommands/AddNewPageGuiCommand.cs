/*
 * Command that adds a new page by asking the main form's navigator to handle page adding, and
 * sends any exception from that call to the exception service instead of letting it leave Execute.
 */
using System;
using EldeVel.Model.Interface;

namespace EldeVel.GuiCommands
{
	#region Klasse

  internal sealed class AddNewPageGuiCommand : EldeVel.Controller.CommonGuiCommands.Base.AbstractGuiCommand
	{
    #region private Felder

    private readonly MainForm m_MainForm;

    #endregion


    #region Konstruktor

    public AddNewPageGuiCommand(IPerson pPerson, MainForm pForm)
      : base(pPerson, EldeVel.Utility.GuiCommandType.AddNewPage,
      Localization.Locale.AddNewPage)
    {
      // Kept so Execute can reach the form's navigator later.
      m_MainForm = pForm;
    }

    #endregion


    #region Methoden

    public override void Execute()
    {
      try
      {
        m_MainForm.Navigator.OnPageAdding();
      }
      catch (Exception exc)
      {
        // The exception is not rethrown here, so the failure goes to the service rather than to
        // whoever called Execute.
        EldeVel.Utility.ExceptionService.Instance.HandleException("Message", exc);
      }
    }

    #endregion
  }

	#endregion
}
