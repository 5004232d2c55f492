/*
 * Stops playback of every media object in the active view's current selection, descending into
 * groups. The command holds only the controller and reads the selection from it each time it
 * executes.
 */
using System.Collections.Generic;
using EldeVel.Model;
using EldeVel.Model.Interface;
using EldeVel.Model.Drawn;
using EldeVel.Localization;
using EldeVel.Model.Abstractions;
using EldeVel.Controller;
using EldeVel.Controller.CommonGuiCommands.Base;

namespace EldeVel.GuiCommands.MediaCommands
{
    internal sealed class MediaStopGuiCommand : AbstractGuiCommand
    {
        //Const/membervariables
        private readonly IController      m_Controller;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pPerson"></param>
        public MediaStopGuiCommand(IPerson pPerson, IController pController)
            : base(pPerson, Utility.GuiCommandType.SelectedMediaStop, Locale.TpfStop)
        {
            m_Controller = pController;
        }

        /// <summary>
        /// Stops all media objects
        /// </summary>
        /// <param name="pList"></param>
        private static void PlayObjects(IEnumerable<ObjectWithProperties> pList)
        {
            // Group is enumerated as a collection of objects, so nested groups are stopped at any
            // depth; objects that are neither media nor groups are ignored.
            foreach (ObjectWithProperties curObj in pList)                
            {
                // The media check comes before the group check.
                if (curObj is BaseMediaObject)
                {
                    ((BaseMediaObject)curObj).MediaControl.StopMedia();
                }
                else if (curObj is Group)
                {
                    PlayObjects((Group)curObj);
                }
            }
        }

        /// <summary>
        /// Stops media in all selected objects
        /// </summary>
        public override void Execute()
        {
            // Only the current selection is affected, and an empty selection does nothing.
            PlayObjects(m_Controller.ActiveView.GetSelection());
        }
    }
}
