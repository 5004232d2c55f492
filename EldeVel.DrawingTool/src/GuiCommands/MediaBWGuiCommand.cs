/*
 * Steps every Flash object in the active view's selection back by one frame, including Flash
 * objects nested in groups. Execute reads the selection from the controller and walks it
 * recursively. Other media and plain objects are skipped.
 */
using System.Collections.Generic;
using EldeVel.Model.Interface;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;
using EldeVel.Model.Media;
using EldeVel.Utility;
using EldeVel.Localization;
using EldeVel.Controller.CommonGuiCommands.Base;

namespace EldeVel.DrawingTool.GuiCommands
{
    /// <summary>
    /// Goto previous frame of selected flash object.
    /// </summary>
    internal sealed class MediaBWGuiCommand : AbstractGuiCommand    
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
        public MediaBWGuiCommand(
            IPerson pPerson,
            IController pController)
            : base(pPerson, GuiCommandType.MediaBWCommand, Locale.TpfBackward)
        {
            m_Controller = pController;
        }

        /// <summary>
        /// Go to previous frame of flash objects.
        /// </summary>
        /// <param name="pList">Selected objects.</param>
        private static void PlayObjects(IEnumerable<ObjectWithProperties> pList)
        {
            foreach (ObjectWithProperties zOwpObj in pList)
            {
                if (zOwpObj is Flash)
                {
                    // A Flash object's MediaControl is cast directly to FlashControl, so it must
                    // be one for this command to act on it.
                    FlashControl zFlashControl = (FlashControl)((Flash)zOwpObj).MediaControl;
                    // The target is derived from the current frame. For example, a clip showing
                    // frame 12 is sent to frame 11, and the value goes to GotoFrame without a
                    // lower bound.
                    zFlashControl.GotoFrame(zFlashControl.CurrentFrame() - 1);                    
                }
                else if (zOwpObj is Group)
                {
                    // The group's children are copied into a new list before the recursive walk,
                    // which reaches nesting at any depth.
                    PlayObjects(new List<ObjectWithProperties>((Group)zOwpObj));
                }
            }
        }

        /// <summary>
        /// Execute command.
        /// </summary>
        public override void Execute()
        {
            IEnumerable<ObjectWithProperties> zSelectList = m_Controller.ActiveView.GetSelection();
            PlayObjects(zSelectList);
        }
    }
}
