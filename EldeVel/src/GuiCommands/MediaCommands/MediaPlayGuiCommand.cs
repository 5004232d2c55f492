/*
 * Starts playback of every media object in the active view's selection, including media inside
 * groups at any depth; other objects are ignored.
 */
using System.Collections.Generic;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Utility;
using EldeVel.Model.Drawn;
using EldeVel.Localization;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Interface;

namespace EldeVel.GuiCommands.MediaCommands
{
	sealed class MediaPlayGuiCommand :
		AbstractGuiCommand
  {
    private readonly Model.Interface.IController m_Controller;

    public MediaPlayGuiCommand(IPerson pPerson, IController pController)
      : base(pPerson, GuiCommandType.MediaPlay, Locale.TpfPlay)
      {
			m_Controller = pController;
		}

    // -------------------------------------------------------------------------
		private static void PlayObjects(IEnumerable<ObjectWithProperties> pList)
		{
			// Groups are walked recursively as object lists, so nested media plays too.
			foreach (ObjectWithProperties ao in pList)
			{
				if( ao is BaseMediaObject )
				{
					(ao as BaseMediaObject).MediaControl.PlayMedia();
				}
				else if( ao is Group )
				{
					PlayObjects(ao as Group);
				}
			}
		}

		#region IGuiCommand Members
    // -------------------------------------------------------------------------
		public override void Execute() 
		{
			// An empty selection plays nothing.
			PlayObjects(m_Controller.ActiveView.GetSelection());
		}
		#endregion
	}
}
