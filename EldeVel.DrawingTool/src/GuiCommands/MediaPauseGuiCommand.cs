using System.Collections.Generic;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Model.Interface;
using EldeVel.Utility;
using EldeVel.Localization;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;

namespace EldeVel.DrawingTool.GuiCommands
{

    /// <summary>
    /// Pauses the selected media objects.
    /// </summary>
    internal sealed class MediaPauseGuiCommand : AbstractGuiCommand
    {
        private readonly IController            m_Controller;
     
		#region Constructors
		/// <summary>
		/// Constructs a new instance of the MediaPauseGuiCommand class
		/// </summary>
		/// <param name="pController">Object Controller</param>
        /// <param name="pPerson">The IPerson instance that will execute the GuiCommand.</param>
        public MediaPauseGuiCommand(IPerson pPerson, IController pController) : base( pPerson, GuiCommandType.MediaPause, Locale.TpfPause )
        {
			m_Controller = pController;   
		}
		#endregion
		
		private static void PlayObjects(IEnumerable<ObjectWithProperties> pList)
		{
			foreach(ObjectWithProperties objTmp in pList)
			{
				if(objTmp is BaseMediaObject)
				{
					((BaseMediaObject) objTmp).MediaControl.PauseMedia();
				} 
				else if(objTmp is Group)
					PlayObjects(new List<ObjectWithProperties>(objTmp as Group));
			}
		}


        /// <summary>
        /// Performs the operation.
        /// </summary>
        public override void Execute()
        {
			PlayObjects(m_Controller.ActiveView.GetSelection());
        }
    }
	
}
