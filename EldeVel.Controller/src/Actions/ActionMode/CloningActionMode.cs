/*
 * Lets a user drag a copy of an object. Pressing on an object that passes the lock-mode check
 * builds an outlining clone command, either for that object or for the whole selection that
 * contains it. Every pointer move redraws that outline at the current offset, and releasing
 * executes the same command at that offset. m_WantClone carries the decision from InnerBeginAction
 * to ProcessAction and InnerEndAction, so a press that opened a palette, failed the lock check or
 * hit empty space never outlines or clones. GetPointsDifference supplies the offset for both steps
 * and keeps it on one axis while Shift is held.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media;
using EldeVel.Graphics;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Commands;
using EldeVel.Model.Interface;
using EldeVel.Model.Property;
using EldeVel.Utility.Logger;
using EldeVel.Utility;
using Win32Interop;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Windows.Size;
using Vector = System.Windows.Vector;
using SingletonRepository = EldeVel.Model.SingletonRepository;

namespace EldeVel.Controller.Actions.ActionMode
{
    internal sealed class CloningActionMode : BaseActionMode
    {
        /// <summary>
        /// True only between a press that built m_CurCommand and the release or reset that ends it;
        /// it gates every use of m_CurCommand in this class.
        /// </summary>
        private bool m_WantClone;
        public CloningActionMode(IPerson pPerson, IAction action, IPointerActionState pPointerActionState) : base(pPerson, action, pPointerActionState)
        {
          
        }
        /// <summary>
        /// A selected object needs its own lock mode to equal the selection's common lock mode, and
        /// that mode must be Static, Locked or Unlocked; an unselected object only needs one of
        /// those three modes. For example, a Locked object inside a selection whose common mode is
        /// Unlocked is refused, while the same object outside the selection is allowed. Any other
        /// LockMode value is refused in both cases.
        /// </summary>
        private static bool IsClonningAllowed(ObjectWithProperties owp, EldeVel.Model.Selection selection)
        {
            bool isObjectSelected = selection.Contains(owp);
            bool isSelectionCommonLockModeStaticAndObjectLockIsStatic;
            bool isSelectionCommonLockModeLockedAndObjectLockModeIsLocked;
            bool isSelectionCommonLockModeUnlockedAndObjectLockModeIsUnlocked;
            if (isObjectSelected)
            {
                isSelectionCommonLockModeStaticAndObjectLockIsStatic =
                        selection.CommonLockMode == LockMode.Static && owp.LockMode == LockMode.Static;

                isSelectionCommonLockModeLockedAndObjectLockModeIsLocked =
                        selection.CommonLockMode == LockMode.Locked && owp.LockMode == LockMode.Locked;

                isSelectionCommonLockModeUnlockedAndObjectLockModeIsUnlocked =
                    selection.CommonLockMode == LockMode.Unlocked && owp.LockMode == LockMode.Unlocked;
            }
            else
            {
                isSelectionCommonLockModeStaticAndObjectLockIsStatic = owp.LockMode == LockMode.Static;
                isSelectionCommonLockModeLockedAndObjectLockModeIsLocked = owp.LockMode == LockMode.Locked;
                isSelectionCommonLockModeUnlockedAndObjectLockModeIsUnlocked = owp.LockMode == LockMode.Unlocked;
            }

            bool isCloningAllowed =
                isSelectionCommonLockModeUnlockedAndObjectLockModeIsUnlocked ||
                isSelectionCommonLockModeLockedAndObjectLockModeIsLocked ||
                isSelectionCommonLockModeStaticAndObjectLockIsStatic;
            return isCloningAllowed;
        }
        public override void InnerBeginAction()
        {
            base.InnerBeginAction();
            IController boss = SingletonRepository.ServiceManager.GetController();
            IView activeView = boss.ActiveView;
            var selection = activeView.GetSelection();

            m_IsCloning = true;
            // When a palette can be shown, the press opens it instead and no clone command is
            // built.
            if (PointedObj != null)
            {
                if (m_PointerActionState.CanShowPalette())
                {
                    m_PointerActionState.ShowPalette(m_Person);
                }
                else if (IsClonningAllowed(PointedObj, selection))
                {
                    System.Guid guid;
                    // Pressing on a selected object clones the whole selection by its ID. Pressing
                    // on any other object drops the selection and clones only that object, so the
                    // command below receives an emptied selection together with the object's ID.
                    if (selection.Contains(PointedObj))
                    {
                        guid = selection.ID;
                    }
                    else
                    {
                        selection.Clear();
                        guid = PointedObj.ID;
                    }

                    //on ProcessAction, we need a command to display the outline of objects to be cloned. Even if we have
                    //a command being used to do just that, we can't use it directly to execute the clone, since the command
                    //to clone an object is directly bound to the object's GUID. 
                    GetCommandParams gcp = new GetCommandParams(CommandType.Clone,
                                               CommandStyle.OUTLINING,
                                               selection,
                                               guid,
                                               boss);
                    m_CurCommand = CommandManager.Instance.GetCommand(gcp);
                        
                    m_CurCommand.OwnerAction = m_action;
                    m_WantClone = true;
                }
            }
            else
            {
                // Pressing on empty space only clears the selection; m_WantClone stays false, so
                // moving and releasing do nothing here.
                selection.Clear();
            }
        }

        public override void  ProcessAction()
        {
            base.ProcessAction();
            EldeVelLogManager.Logger.LogInfo("(m_Person.Mode != PresenterMode.Creating && m_Person.Mode != PresenterMode.CreateOne)");
            IController boss = SingletonRepository.ServiceManager.GetController();
            IView activeView = boss.ActiveView;
            if (m_WantClone)
            {
                // The offset is recomputed from the press point on every move rather than
                // accumulated, so the outline follows the cursor directly.
                Point differenceVector = GetPointsDifference(m_PointerActionState.BeginPoint, m_PointerActionState.CurrentPoint);
                CommandManager.Instance.OutlineCommand(m_CurCommand, activeView, new PointF(0, 1), differenceVector);
            }
        }

        public override void InnerEndAction()
        {
            base.InnerEndAction();
            if (m_WantClone)
            {
                IController boss = SingletonRepository.ServiceManager.GetController();

                Point differenceVector = GetPointsDifference(m_PointerActionState.BeginPoint, m_PointerActionState.CurrentPoint); 
                // The command built at press time now performs the clone, using the press point
                // and the final offset. Clearing m_WantClone afterwards keeps a repeated end call
                // from cloning again.
                CommandManager.Instance.ExecuteCommand(m_CurCommand, boss, m_PointerActionState.BeginPoint, differenceVector);
                m_WantClone = false;
            }
        }
        protected override void ResetFlags()
        {
            // Cleared before the base reset so that no later move or release acts on a stale
            // command.
            m_WantClone = false;
            base.ResetFlags();
        }

        #region helper methods

        /// <summary>
        /// Each axis is the absolute difference of the truncated coordinates. Shift zeroes the
        /// smaller axis, and a tie keeps X. The signs are restored last from the drag direction.
        /// For example, begin (10.2, 10) and current (4.7, 25) give 6 and 15; with Shift this
        /// becomes (0, 15), without it (-6, 15). Coordinates that differ only in their fractional
        /// part give 0 on that axis.
        /// </summary>
        private Point GetPointsDifference( PointF BeginPoint, PointF CurrentPoint )
        {
            Point differenceVector = Point.Empty;
            // 0x10 is the virtual key code of the Shift key
            int shiftPressed = Win32Functions.GetKeyState( 0x10 ) & 0x8000;
            //if the begin and current points are different, one of the two dimensions will be
            //incremented of the value they take 
            if( BeginPoint.X != CurrentPoint.X )
            {
                int xCoord = System.Math.Abs( (int) CurrentPoint.X - (int) BeginPoint.X );
                differenceVector.X = xCoord;
            }
            if( BeginPoint.Y != CurrentPoint.Y )
            {
                int yCoord = System.Math.Abs( (int) CurrentPoint.Y - (int) BeginPoint.Y );
                differenceVector.Y = yCoord;
            }
            if( shiftPressed != 0 )
            {
                if( differenceVector.X < differenceVector.Y )
                {
                    differenceVector = new Point( 0, differenceVector.Y );
                }
                else
                {
                    differenceVector = new Point( differenceVector.X, 0 );
                }
            }

            //check if the cursor was dragged from right to left or from bottom to top
            if( CurrentPoint.X < BeginPoint.X )
            {
                differenceVector.X = differenceVector.X * -1;
            }
            if( CurrentPoint.Y < BeginPoint.Y )
            {
                differenceVector.Y = differenceVector.Y * -1;
            }
            return differenceVector;

        }
        #endregion



        /// <summary>
        /// Always true, which reports this mode to BaseActionMode as a cloning mode.
        /// </summary>
        protected override bool IsCloning()
        {
            return true;
        }

    }
}
