/*
 * Steps every selected Flash item forward by one frame. Execute passes the active view's selection
 * to PlayObjects, which walks it recursively. Flash items are advanced, Groups are searched for
 * nested items, and anything else is ignored.
 */
#region using

using EldeVel.Controller.CommonGuiCommands.Base;
using PWB_GuiCommands = EldeVel.Localization.Locale;
using EldeVel.Model.Interface;
using System.Collections.Generic;
using EldeVel.Utility;
using EldeVel.Model.Drawn;
using EldeVel.Model.Abstractions;
using AxShockwaveFlashObjects;
using EldeVel.Model.Media;

#endregion

namespace EldeVel.DrawingTool.GuiCommands
{
    sealed class MediaFWDGuiCommand : AbstractGuiCommand
    {
        #region Private Fields

        private readonly IController m_Controller;

        #endregion

        #region Constructor

        public MediaFWDGuiCommand(IPerson pPerson, IController pController)
            : base(pPerson, GuiCommandType.TPF_FWD, PWB_GuiCommands.TpfForward)
        {
            m_Controller = pController;
        }

        #endregion

        #region IGuiCommand Members
        private static void PlayObjects(IEnumerable<ObjectWithProperties> pList)
        {
            foreach (ObjectWithProperties item in pList)
            {
                if (item is Flash)
                {
                    // The cast expects a Flash item's MediaControl to be a FlashControl. Example:
                    // a clip on frame 5 is sent to frame 6.
                    FlashControl flashControl = (FlashControl)((Flash)item).MediaControl;
                    flashControl.GotoFrame(flashControl.CurrentFrame() + 1);
                }
                else if (item is Group)
                {
                    // A Group is enumerated as a list of its own, so Flash items at any nesting
                    // depth are reached.
                    PlayObjects((Group)item);
                }
            }
        }

        public override void Execute()
        {
            PlayObjects(m_Controller.ActiveView.GetSelection());
        }

        #endregion
    }
}
