/*
 * State of one pointer action. It reports the begin and current points, whether the action has
 * started, whether there is contact, and whether zooming, cloning or auto-grouping is allowed. Its
 * Can methods decide whether to begin, process or finish the action for given
 * PointerActionParameters, and Reset clears it.
 */
using System.Drawing;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Commands;
using EldeVel.Model.Interface.Parameters;
using Win32Interop;
using static Win32Interop.Win32Constants;

namespace EldeVel.Model.Interface
{
    public interface IPointerActionState
    {
        #region Generic state properties

        bool CanAddToAutoGroup { get; }
        bool CanZoom { get; }
        bool CanProcessCommandAsUsual { get; }
        bool CanProcessCommandAlternatively { get; }
        PointF BeginPoint { get; }
        PointF CurrentPoint { get; }
        bool IsActionStarted { get; }
        bool ShouldCloneObject { get; }
        bool HasContact { get; }

        #endregion

        void BeginAction(PointerActionParameters pParameters);
        /// <summary>
        /// CanBeginAction and CanBeginSelection take the IPerson, while CanProcessAction and
        /// CanFinishAction take only the parameters.
        /// </summary>
        bool CanBeginAction(PointerActionParameters pParameters, IPerson pPerson);
        bool CanBeginSelection(IPerson Person);
        bool CanCloneObject(ObjectWithProperties pObject);
        bool CanFinishAction(PointerActionParameters pParameters);
        bool CanProcessAction(PointerActionParameters pParameters);
        bool CanShowPalette();
        void FinishAction(PointerActionParameters pParameters);
        /// <summary>
        /// Computes touch flags from a Win32Interop MultipointHIDMessageTouch.
        /// </summary>
        TouchEventFlags GetTouchEventFlags(MultipointHIDMessageTouch pTouch);
        void InterruptAction(IAction pAction);
        bool IsClick();
        bool IsCommandIncorrect(ICommand pCommand);
        bool IsMoveTreatedAsClick();
        bool IsPointOnLinkOrShade();
        void MakeFeedbackForNotContactedState(PointF pPointerLocation);
        void ProcessAction(PointerActionParameters pParameters);
        void Reset();
        void ShowPalette(IPerson pPerson);
        /// <summary>
        /// Returns whether it handled the alternative click for the given person.
        /// </summary>
        bool TryHandleAlternativeClick(IPerson pPerson);
    }
}
