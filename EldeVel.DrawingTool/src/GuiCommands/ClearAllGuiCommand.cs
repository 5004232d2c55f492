/*
 * Clears every item from the active view's page after a yes/no confirmation, then clears the
 * page's Stack, raises a model-changed notification and redraws the view.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using CommonGuiCommands.@base;
using EldeVel.Model.Interface;
using EldeVel.Localization;
using EldeVel.Model.Commands;
using EldeVel.Utility;

namespace EldeVel.DrawingTool.GuiCommands
{
    sealed class ClearAllGuiCommand : AbstractGuiCommand
    {
        private readonly IController m_Controller;
        public ClearAllGuiCommand(IController pController)
            : base(CommonGuiCommands.GuiCommandManager.CommandNames.CLEAR_ALL, Locale.AllClear)
        {
            m_Controller = pController;
        }

        public override void Execute()
        {
            EldeVel.Model.Page page = m_Controller.ActiveView.Page;
            // An empty page returns at once, without asking.
            if (page.Count > 0)
            {
                bool isChecked = DrawingToolGuiCommandManager.DTGuiCommandManager.Instance.isCommandChecked(CommonGuiCommands.GuiCommandManager.CommandNames.LASER_POINTER);
                // The laser pointer command's checked state picks which confirmation text is
                // shown.
                string msg = isChecked == true ? Locale.PPTEraseAllMsg : Locale.EraseAllMsg ;
                DialogResult rs = EldeVel.Utility.MessageBox.ShowYesNoQuestion(msg); 
                if (DialogResult.Yes == rs)
                {
                    while (page.Count > 0)
                    {
                        // Each item is disposed before it leaves the page; removing at index 0
                        // until Count reaches zero empties the page.
                        page[0].Dispose();
                        page.RemoveAt(0);
                    }
                    // Stack is emptied only after every item has been removed.
                    page.Stack.Clear();

                    // The model-changed notification is raised first, and then the view is
                    // redrawn.
                    m_Controller.FireModelChanged(null);
                    m_Controller.ActiveView.UpdateView();
                }
            }
        }
    }
}
