/*
 * Starts playback of the media objects in the active view's selection, descending into groups so
 * that media nested inside them is played too.
 */
using System.Collections.Generic;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.DrawingTool.GuiCommands
{
    internal sealed class MediaPlayGuiCommand : AbstractGuiCommand
    {
        private readonly IController m_Controller;

        public MediaPlayGuiCommand(IPerson pPerson, IController pController)
            : base(pPerson, GuiCommandType.MediaPlay, Locale.TpfPlay)
        {
            m_Controller = pController;
        }

        /// <summary>
        /// Members that are neither BaseMediaObject nor Group are skipped. A Group is passed back
        /// in as the sequence to walk, so nested groups are followed to any depth.
        /// </summary>
        private static void PlayObjects(IEnumerable<ObjectWithProperties> pList)
        {
            foreach (ObjectWithProperties objectWithProperties in pList)
            {
                if (objectWithProperties is BaseMediaObject)
                {
                    ((BaseMediaObject)objectWithProperties).MediaControl.PlayMedia();
                }
                else if (objectWithProperties is Group)
                {
                    PlayObjects((Group)objectWithProperties);
                }
            }
        }

        public override void Execute()
        {
            PlayObjects(m_Controller.ActiveView.GetSelection());
        }
    }
}
