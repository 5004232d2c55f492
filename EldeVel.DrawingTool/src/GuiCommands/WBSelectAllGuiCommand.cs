using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.DrawingTool.GuiCommands
{
    /// <summary>
    /// White Board Select all objects gui command.
    /// </summary>
    public sealed class WBSelectAllGuiCommand : AbstractGuiCommand
    {
		private readonly IController			m_Controller;
		private readonly IPerson				m_Person;
		/// <summary>
		/// Initializes a new instance of the WBSelectAllGuiCommand class
		/// </summary>
		/// <param name="pPerson"></param>
		public WBSelectAllGuiCommand( IPerson pPerson, IController pController ) : base( pPerson, GuiCommandType.SelectAll, Locale.SelectAll )
		{
			m_Controller = pController;
			m_Person = pPerson;
		}
    

        /// <summary>
        /// Select all objects.
        /// </summary>
        public override void Execute()
        {
			if( m_Controller != null )
			{
				if( m_Controller.ActiveView.HasRTFControl() )
					return;
				m_Controller.DoAutoGroup();
				m_Person.GuiCommandManager.GetCommand(GuiCommandType.ClearSelection).Execute();
				m_Controller.ActiveView.SelectAll();
				m_Controller.ActiveView.UpdateView();				
			}
        }
		
    }
}
