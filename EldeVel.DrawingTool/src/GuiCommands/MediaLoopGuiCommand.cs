/*
 * Toggles looping on the media objects in the active view's selection, then notifies the
 * controller that the model changed. The command starts disabled, and each Execute flips its
 * checked state. The new checked value is applied to every selected BaseMediaObject, and groups
 * are walked recursively.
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
    sealed class MediaLoopGuiCommand : AbstractGuiCheckableCommand
    {
        private readonly IController m_Controller;

        public MediaLoopGuiCommand(IPerson pPerson, IController pController)
            : base(pPerson, GuiCommandType.MEDIA_LOOP, Locale.TpfLoop)
        {
            m_Controller = pController;
            Enabled = false;
        }

        /// <summary>
        /// A failure setting Loop on one object is passed to ExceptionService, so the remaining
        /// objects are still processed.
        /// </summary>
        static void PlayObjects(IEnumerable<ObjectWithProperties> pList, bool pChecked)
        {
            foreach (var obj in pList)
            {
                if (obj is BaseMediaObject)
                {

                    try
                    {
                        ((BaseMediaObject)obj).Loop = pChecked;
                    }
                    catch (System.Exception e)
                    {
                        ExceptionService.Instance.HandleException("Message", e);
                    } 
                }
                else if (obj is Group)
                {
                    // The group is copied into a new list and passed to the same method, so nested
                    // groups at any depth are reached.
                    PlayObjects(new List<ObjectWithProperties>(((Group) obj)), pChecked);
                }
            }
        }

        public override void Execute()
        {
            // The state is flipped first, so every object receives the new value.
            Checked = !Checked;
            PlayObjects(m_Controller.ActiveView.GetSelection(), Checked);
            m_Controller.FireModelChanged(null);
        }

        
    }
}
