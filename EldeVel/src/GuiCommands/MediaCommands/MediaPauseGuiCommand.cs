/*
 * Pauses every media object in the active view's selection, descending into groups so that media
 * nested at any depth is paused too.
 */
using System.Collections.Generic;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.GuiCommands.MediaCommands
{
    sealed class MediaPauseGuiCommand : AbstractGuiCommand
    {
        private readonly IController m_Controller;

        public MediaPauseGuiCommand(IPerson pPerson, IController pController)
            : base(pPerson, GuiCommandType.MediaPause, Locale.TpfPause)
        {
            m_Controller = pController;
        }

        /// <summary>
        /// Each Group is copied into a list of its members and walked again. Objects that are
        /// neither media nor groups are skipped, and an empty selection does nothing.
        /// </summary>
        private static void PlayObjects(IEnumerable<ObjectWithProperties> pList)
        {
            foreach (ObjectWithProperties objAbs in pList)
            {
                if (objAbs is BaseMediaObject)
                    (objAbs as BaseMediaObject).MediaControl.PauseMedia();
                else if (objAbs is Group)
                    PlayObjects(new List<ObjectWithProperties>(objAbs as Group));
            }
        }

        #region Overrides of AbstractGuiCommand

        public override void Execute()
        {
            PlayObjects(m_Controller.ActiveView.GetSelection());
        }

        #endregion
    }
}
