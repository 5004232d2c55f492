/*
 * Menu command that unlocks everything through the model command system. The controller given to
 * the constructor is stored, and Execute asks the CommandManager singleton to run
 * CommandType.UnlockAll immediately with that controller.
 */
using System.Drawing;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Commands;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.EldeVelGuiCommands
{
    // ReSharper disable once ClassNeverInstantiated.Global
    internal sealed class UnlockAllGuiCommand : AbstractGuiCommand
    {
        #region Fields

        private readonly IController m_controller;

        #endregion

        #region Constructors (1)

		public UnlockAllGuiCommand(IPerson person, IController controller)
            : base(person, GuiCommandType.UnlockAll, Locale.UnlockAll)
        {
            m_controller = controller;
        }

        #endregion Constructors

        #region Methods

        public override void Execute()
        {
            // Null and the two empty points fill the argument and position slots, since unlocking
            // everything needs no object or location.
            CommandManager.Instance.ExecuteImmediately(
                CommandType.UnlockAll,
                null, 
                PointF.Empty,
                PointF.Empty,
                m_controller);
        }

        #endregion
    }
}
