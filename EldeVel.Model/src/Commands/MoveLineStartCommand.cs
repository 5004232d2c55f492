/*
 * Moves a line's start point while its end point stays fixed, as a specialisation of
 * BaseMoveLinePartCommand. The old and new points both start at the current start point. The
 * overrides tell the base which end to write on the real line and on the temporary line, and which
 * end to keep as the anchor.
 */
using System.Drawing;
using EldeVel.Model.Drawn;
using EldeVel.Utility;

namespace EldeVel.Model.Commands
{
    /// <summary>
    /// represent Move Line start command
    /// </summary>
    internal sealed class MoveLineStartCommand : BaseMoveLinePartCommand
    {
        #region constructor
        
        public MoveLineStartCommand(Page pParent, Line pLine, CommandStyle pStyle)
            : base(CommandName.MoveLineStart, pParent, pLine, pStyle)
        {
            // Starting both at Point1 means the command describes no movement until NewPoint is
            // changed.
            OldPoint = Aline.Point1;
            NewPoint = Aline.Point1;
        }
        #endregion
        #region protected methods
        
        protected override void AssignPointForLine(PointF pNewPoint)
        {
            Aline.Point1 = pNewPoint;
        }

        protected override void AssignPointForTempLine(PointF pNewPoint)
        {
            TempLine.Point1 = pNewPoint;
        }

        protected override PointF GetStaticPoint()
        {
            return Aline.Point2;
        }
        #endregion
    }
}
