using System.Drawing;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Commands;
using EldeVel.Model.Interface;

namespace EldeVel.GuiCommands
{
    /// <summary>
    /// Gui Command for shading the viewing area by the native window
    /// </summary>
    internal sealed class DisplayAllShadeGuiCommand : AbstractGuiCommand
    {
        //Const/membervariables
        private readonly IController   m_Controller;     //Handels/var for local access(v)

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pPerson">Local access to the data structure</param>
        /// <param name="pController">Local access to the Controller</param>
        public DisplayAllShadeGuiCommand(IPerson pPerson, IController pController)
            : base(pPerson, Utility.GuiCommandType.DisplayAllShade, Locale.DisplayAllShade)
        {
            // The controller is stored without a null check and is passed on when the shade
            // command runs.
            m_Controller = pController;
        }

        /// <summary>
        /// Execute the command
        /// </summary>
        public override void Execute()
        {
            // Runs the shade-mode command at once through the command manager; the null argument
            // and the empty points mean it needs no target object or position.
            CommandManager.Instance.ExecuteImmediately(Utility.CommandType.ShadeMode, null, PointF.Empty, PointF.Empty, m_Controller);
        }
    }
}
