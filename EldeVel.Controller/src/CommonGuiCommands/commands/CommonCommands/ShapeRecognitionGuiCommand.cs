/*
 * Toggles shape recognition for the person's selected tool and keeps the toggle's enabled and
 * checked state in step with that tool. A tool change moves a subscription to the new tool
 * profile's index changes, and both events refresh the state. Checking or unchecking replaces the
 * selected tool with a new Tool that carries the flag.
 */
using System;
using System.Drawing.Drawing2D;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model;
using EldeVel.Model.Commands;
using EldeVel.Model.Interface;
using EldeVel.Model.Profiler;
using EldeVel.Model.Recognition;
using EldeVel.Utility;
namespace EldeVel.Controller.CommonGuiCommands.commands.CommonCommands
{
    /// <summary>
    /// Command switching shape recognition feature on and off for active tool.
    /// </summary>
    public sealed class ShapeRecognitionGuiCommand : AbstractGuiCheckableCommand
    {
        private readonly bool m_canCreateRecognizer;
        private ITool m_currentTool;

        /// <summary>
        /// Initializes ans returns a new instance of the ShapeRecognitionGuiCommand class.
        /// that can be used in the specified menu and toolbar collection.
        /// </summary>
        /// <param name="pPerson"></param>
        public ShapeRecognitionGuiCommand ( IPerson pPerson )
            : base ( pPerson, GuiCommandType.ShapeRecognition, Locale.ShapeRecognition )
        {
            pPerson.Profile.SelectedToolChanged += Profile_SelectedToolChanged;
            m_currentTool = pPerson.Profile.SelectedTool;
            if (m_currentTool.Profile != null)
            {
                m_currentTool.Profile.CurrentIndexChanged += Profile_CurrentIndexChanged;
            }
            // Recognizer availability is read once here and caps Enabled for the life of the
            // command.
            m_canCreateRecognizer = new LateBindInkAnalizer().Enabled;
            UpdateState();
        }

        #region Overrides of AbstractGuiCheckableCommand
        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                // Without a recognizer the command stays disabled whatever value is assigned.
                base.Enabled = m_canCreateRecognizer && value;
            }
        }

        protected override void OnCheckedChanged(EventArgs pEventArgs)
        {
            IPersonProfile lPersonProfile = Person.Profile;
            var lCurrentTool = lPersonProfile.SelectedTool;

            GuiCommandType lToolType = lCurrentTool.ToolType;
            AbstractProfiler lProfile = lCurrentTool.Profile;

            if (Checked)
            {
                // Turning recognition on for a tool that doesn't allow it switches to the black
                // pen with the black pen profile instead.
                if (!lCurrentTool.IsShapeRecognitionAllowed)
                {
                    lToolType = GuiCommandType.PenBlack;
                    lProfile = lPersonProfile.BlackPenProfile;
                }
            }
            lPersonProfile.SelectedTool = new Tool(lToolType, lProfile, Checked);
            base.OnCheckedChanged(pEventArgs);
        }

        public void UpdateState()
        {
            var lCurTool = Person.Profile.SelectedTool;
            // Offered whatever the tool: turning it on under a tool that doesn't allow it picks
            // the black pen (OnCheckedChanged).
            Enabled = m_canCreateRecognizer;
            if (Enabled)
            {
                Checked = lCurTool.IsShapeRecognitionEnabled;
            }
            else
            {
                // A disabled command is always shown unchecked.
                Checked = false;
            }
        }

        private void Profile_SelectedToolChanged(object sender, EventArgs e)
        {
            // The handler is unhooked from the previous tool's profile first, so only the current
            // tool's profile refreshes the state. The initially selected tool's profile is
            // watched from construction.
            if (m_currentTool != null && m_currentTool.Profile != null)
            {
                m_currentTool.Profile.CurrentIndexChanged -= Profile_CurrentIndexChanged;
            }
            m_currentTool = Person.Profile.SelectedTool;
            if (m_currentTool.Profile != null)
            {
                m_currentTool.Profile.CurrentIndexChanged += Profile_CurrentIndexChanged;
            }
            UpdateState();
        }

        private void Profile_CurrentIndexChanged(object sender, EventArgs e)
        {
            UpdateState();
        }

        #endregion
    }
}
