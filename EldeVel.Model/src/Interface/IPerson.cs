/*
 * One input user with a presenter mode, a creation factory, a profile and a GUI command manager,
 * who owns a set of actions keyed by Guid. ModeChanged goes with changes to Mode.
 */
using System;

using EldeVel.Utility;

using EldeVel.Model.Factory;
using Win32Interop;
using System.Drawing;

namespace EldeVel.Model.Interface
{
    public interface IPerson
    {
        PresenterMode Mode { get; set; }
        CreationFactory Factory { get; set; }
        IPersonProfile Profile { get; }

        int ActionsCount { get; }
        int ActiveActionsCount { get; }

        IGuiCommandManager GuiCommandManager { get; }

        bool IsPenPerson { get; }
        /// <summary>
        /// A uint, the same type as the pen id in the IController auto-group methods and in
        /// IPersonManager.GetPersonByID.
        /// </summary>
        uint PersonID { get; }
        PenType CurrentPenType { get; }
        bool IsNewActionsAllowed { get; set; }

        /// <summary>
        /// This event is raised when the mode of the presenter is changed.
        /// </summary>
        event EventHandler ModeChanged;

        /// <summary>
        /// Actions are added, found, checked and removed by Guid. ActionsCount and
        /// ActiveActionsCount give separate counts.
        /// </summary>
        IAction AddAction(Guid pActionID);
        IAction GetActionByID(Guid pActionID);
        void HidePalette();
        /// <summary>
        /// The interrupt methods take either a flag for setting the selection tool or one action to
        /// leave out.
        /// </summary>
        void InterruptAllActions(bool isNeedToSetSelectionTool);
        void InterruptAllButOneActions(IAction action);
        void RemoveActionByID(Guid pActionID);
        void ShowPalette(Point pLocation);
        bool HasAction(Guid pActionId);
        void HandleRotarySW(PenType penType);
    }
}
