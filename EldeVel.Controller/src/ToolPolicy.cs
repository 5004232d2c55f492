/*
 * Decides which tool a person's profile falls back to. It remembers the tool chosen before the
 * current one, returns to it when asked or once a one-shot tool has been used, and lets a pen's
 * rotary switch pick the pen, highlighter or eraser tool of the matching colour.
 */
using System;
using EldeVel.Model.Interface;
using EldeVel.Utility;
using Win32Interop;

namespace EldeVel.Controller
{
    internal sealed class ToolPolicy
    {
        private readonly IPersonProfile m_Profile;
        private readonly bool m_IsPenPerson;
        private ITool m_CurrentTool;
        private ITool m_PreviousTool;

        public ToolPolicy(IPersonProfile pProfile, bool pIsPenPerson)
        {
            m_Profile = pProfile;
            m_IsPenPerson = pIsPenPerson;
            m_CurrentTool = pProfile.SelectedTool;
            pProfile.SelectedToolChanged += OnSelectedToolChanged;
        }

        /// <summary>
        /// A one-shot tool (clear all, settings, a create-once tool) hands back to the tool before it.
        /// </summary>
        public void HandleToolWasUsed()
        {
            SetPreviousTool();
        }

        public void SetPreviousTool()
        {
            if (m_PreviousTool != null)
                m_Profile.SelectedTool = m_PreviousTool;
        }

        /// <summary>
        /// Only pen persons have a rotary switch. Colour positions keep a line or shape tool (its
        /// colour already follows the pen) and select the pen of that colour otherwise.
        /// </summary>
        public void HandleRotarySW(PenType pPenType)
        {
            if (!m_IsPenPerson)
                return;

            GuiCommandType current = m_Profile.SelectedTool == null ? GuiCommandType.None : m_Profile.SelectedTool.ToolType;
            ITool tool;
            switch (pPenType)
            {
                case PenType.Black:
                case PenType.Red:
                case PenType.Blue:
                case PenType.Green:
                    if (current == GuiCommandType.Line || current == GuiCommandType.Shape)
                        return;
                    tool = pPenType == PenType.Black ? new Tool(GuiCommandType.BlackPen, m_Profile.BlackPenProfile)
                         : pPenType == PenType.Red ? new Tool(GuiCommandType.RedPen, m_Profile.RedPenProfile)
                         : pPenType == PenType.Blue ? new Tool(GuiCommandType.BluePen, m_Profile.BluePenProfile)
                         : new Tool(GuiCommandType.GreenPen, m_Profile.GreenPenProfile);
                    break;
                case PenType.YellowHighlighter:
                    tool = new Tool(GuiCommandType.YellowHighliter, m_Profile.YellowHighlighterProfile);
                    break;
                case PenType.GreenHighlighter:
                    tool = new Tool(GuiCommandType.GreenHighliter, m_Profile.GreenHighlighterProfile);
                    break;
                case PenType.PinkHighlighter:
                    tool = new Tool(GuiCommandType.PinkHighliter, m_Profile.PinkHighlighterProfile);
                    break;
                case PenType.Eraser:
                case PenType.Eraser2:
                    tool = new Tool(GuiCommandType.Eraser, m_Profile.EraserProfile);
                    break;
                default:
                    return;
            }
            m_Profile.SelectedTool = tool;
        }

        private void OnSelectedToolChanged(object pSender, EventArgs pEventArgs)
        {
            if (ReferenceEquals(m_CurrentTool, m_Profile.SelectedTool))
                return;
            m_PreviousTool = m_CurrentTool;
            m_CurrentTool = m_Profile.SelectedTool;
        }
    }
}
