/*
 * Steps every selected Flash object back by one frame, including Flash objects nested in groups at
 * any depth. Any other kind of object is ignored.
 */
using System.Collections.Generic;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;
using EldeVel.Model.Interface;
using EldeVel.Utility;
using EldeVel.Model.Media;

namespace EldeVel.GuiCommands.MediaCommands
{
    internal sealed class MediaBWGuiCommand : AbstractGuiCommand
    {
        private readonly IController m_Controller;

        public MediaBWGuiCommand(IPerson pPerson, IController pController)
            : base(pPerson, GuiCommandType.TpfBackward, Locale.TpfBackward)
        {
            m_Controller = pController;
        }

        /// <summary>
        /// Recursive: a Group is copied into a list and walked the same way, so nested groups are
        /// covered. A Flash on frame 5 is sent to frame 4; no lower bound is checked here.
        /// </summary>
        private static void PlayObjects(IEnumerable<ObjectWithProperties> pList)
        {
            foreach (ObjectWithProperties obj in pList)
            {
                var flash = obj as Flash;
                if (flash != null)
                {
                    var flashControl = (FlashControl)flash.MediaControl;
                    flashControl.GotoFrame(flashControl.CurrentFrame() - 1);
                }
                else if (obj is Group)
                    PlayObjects(new List<ObjectWithProperties>((Group)obj));
            }
        }

        public override void Execute()
        {
            // Works only on the current selection of the active view.
            PlayObjects(m_Controller.ActiveView.GetSelection());
        }

    }
}
