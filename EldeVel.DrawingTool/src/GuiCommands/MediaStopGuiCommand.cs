/*
 * Stops playback of every media object in the active view's selection, including media nested in
 * groups at any depth. Execute reads the selection through the controller given to the constructor
 * and hands it to a recursive walk. The walk calls StopMedia on each BaseMediaObject, descends
 * into each Group and skips everything else.
 */
using System.Collections.Generic;
using EldeVel.Model.Interface;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;
using EldeVel.Utility;
using EldeVel.Localization;
using EldeVel.Controller.CommonGuiCommands.Base;

namespace EldeVel.DrawingTool.GuiCommands
{
    /// <summary>
    /// Stop media of selected media object.
    /// </summary>
    internal sealed class MediaStopGuiCommand : AbstractGuiCommand    
    {
        /// <summary>
        /// Logic controller.
        /// </summary>        
        private readonly IController m_Controller = null;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pPerson">Person that will execute this command.</param>
        /// <param name="pController">Logical controller.</param>
        public MediaStopGuiCommand(
            IPerson pPerson,
            IController pController)
            : base(pPerson, GuiCommandType.MediaStopCommand, Locale.TpfStop)
        {
            m_Controller = pController;
        }

        /// <summary>
        /// Stop media of objects.
        /// </summary>
        /// <param name="pList">Selected objects.</param>
        private static void PlayObjects(IEnumerable<ObjectWithProperties> pList)
        {
            // An empty selection leaves the loop without doing anything, and objects that are
            // neither media nor groups are passed over.
            foreach (ObjectWithProperties zOwpObj in pList)
            {
                if (zOwpObj is BaseMediaObject)
                {
                    BaseMediaObject zMedia = zOwpObj as BaseMediaObject;
                    zMedia.MediaControl.StopMedia();                   
                }
                else if (zOwpObj is Group)
                {
                    // The Group itself is walked as the sequence of its children, so each level of
                    // nesting adds one recursive call.
                    PlayObjects(zOwpObj as Group);
                }
            }
        }

        /// <summary>
        /// Execute command.
        /// </summary>
        public override void Execute()
        {
            // The selection is read fresh on each Execute, so the command acts on whatever is
            // selected when it runs.
            IEnumerable<ObjectWithProperties> zSelectList = m_Controller.ActiveView.GetSelection();
            PlayObjects(zSelectList);
        }
    }
}
