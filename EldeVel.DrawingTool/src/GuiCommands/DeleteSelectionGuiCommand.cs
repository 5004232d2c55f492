using System.Windows.Forms;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Commands;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.DrawingTool.GuiCommands
{
	/// <summary>
	/// The DeleteSelectionGuiCommand implements deleting currently selected objects.
	/// </summary>
	internal sealed class DeleteSelectionGuiCommand : AbstractGuiCommand
	{
        private readonly IController        m_Controller;
        /// <summary>
		/// Initializes a new instance of the DeleteSelectionGuiCommand class.
		/// </summary>
		/// <param name="pPerson">The IPerson instance that will execute the GuiCommand.</param>
        /// <param name="pController">The object controller.</param>
		public DeleteSelectionGuiCommand( IPerson pPerson, IController pController ) : base( pPerson, GuiCommandType.Delete, Locale.Delete )  
		{
			this.Shortcut = Shortcut.Del;
            m_Controller = pController;
		}
        /// <summary>
        /// Performs the operation.
        /// </summary>            
        public override void Execute()
		{	
            if(m_Controller != null && m_Controller.ActiveView.GetSelection().Count != 0)
            {
                CommandManager.Instance.DeleteSelection(m_Controller);
            }
            if(m_Controller != null)
                m_Controller.ActiveView.UpdateView();
		}//end Execute                                   
	}
}
