/*
 * Toggles looping on the selected media. Execute flips Checked, writes the new value into Loop on
 * every media object in the active view's selection, and then raises the controller's
 * model-changed notification. The command starts disabled.
 */
using System.Collections.Generic;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;

namespace EldeVel.GuiCommands.MediaCommands
{
    // ReSharper disable once ClassNeverInstantiated.Global
    internal sealed class MediaLoopGuiCommand : AbstractGuiCheckableCommand
    {
        private readonly IController m_Controller;

        public MediaLoopGuiCommand(IPerson pPerson, IController pController)
			: base(pPerson, GuiCommandType.Loop, Locale.TpfLoop)
        {
            m_Controller = pController;
            Enabled = false;
        }

        /// <summary>
        /// Walks the list recursively: a Group is copied into a list of its members and walked with
        /// the same flag, so nested groups at any depth are reached, while other object types are
        /// skipped. A failure on one object is reported and the walk goes on.
        /// </summary>
        private static void PlayObjects(IEnumerable<ObjectWithProperties> pList, bool pChecked)
        {
            foreach (ObjectWithProperties obj in pList)
            {
                if (obj is BaseMediaObject)
                {
                    try
                    {
						((BaseMediaObject)obj).Loop = pChecked;
                    }
                    catch (System.Exception ex)
                    {
                        ExceptionService.Instance.HandleException("Message", ex);
                    }
                }
                else if (obj is Group)
                {
                    var subList = new List<ObjectWithProperties>((Group)obj);
                    PlayObjects(subList, pChecked);
                }
            }
        }

        #region Overrides of AbstractGuiCommand

        public override void Execute()
        {
            Checked = !Checked;
            PlayObjects(m_Controller.ActiveView.GetSelection(), Checked);
            m_Controller.FireModelChanged(null);
        }

        #endregion

    }

}
