/*
 * Execute passes the active view's selection to PlayObjects, which asks each Flash object's
 * FlashControl for its current frame and requests the next one. Groups are walked recursively, so
 * Flash objects nested at any depth also advance.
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
    /// <summary>
    /// Steps selected Flash objects forward one frame, recursing into groups, and ignores other
    /// types.
    /// </summary>
    internal sealed class MediaFWDGuiCommand : AbstractGuiCommand
    {
        private readonly IController m_Controller;

        public MediaFWDGuiCommand(IPerson pPerson, IController pController)
            : base(pPerson, GuiCommandType.TpfForward, Locale.TpfForward)
        {
            m_Controller = pController;
        }

        /// <summary>
        /// Takes any enumerable of objects, so a Group is enumerated directly in the recursive call
        /// rather than through a new list.
        /// </summary>
        private static void PlayObjects(IEnumerable<ObjectWithProperties> pList)
        {
            foreach (ObjectWithProperties obj in pList)
            {
                var flash = obj as Flash;
                if (flash != null)
                {
                    // Example: current frame 4 gives a request for frame 5.
                    var flashControl = (FlashControl)flash.MediaControl;
                    // No upper bound is checked against the frame count.
                    flashControl.GotoFrame(flashControl.CurrentFrame() + 1);
                }
                else if (obj is Group)
                    PlayObjects((Group)obj);
            }
        }

        public override void Execute()
        {
            PlayObjects(m_Controller.ActiveView.GetSelection());
        }

    }
}
