/*
 * Command that creates a text object from two drag points, normalises them into a frame, adds the
 * object to the parent and records a committed undo point.
 */
using System.Drawing;

using EldeVel.Model.Abstractions;
using EldeVel.Model.Factory;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.Model.Commands
{
  internal sealed class CreateTextImmediatelyCommand : BaseCreateObjectCommand
  {
    #region Constructors

    internal CreateTextImmediatelyCommand(Page pParent, CreationFactory pFactory)
      : base(CommandName.CreateAutomaticText, pParent, pFactory)
    {
    }

    #endregion Constructors

    #region Override ICommand Methods

    public override void Execute(PointF pPoint1, PointF pPoint2)
    {
      base.Execute(pPoint1, pPoint2);
      float frame_x1 = pPoint1.X, frame_y1 = pPoint1.Y,
        frame_x2 = pPoint2.X, frame_y2 = pPoint2.Y;

      // The points may come in any order; these four checks give the top-left corner in
      // frame_x1/y1 and the bottom-right in frame_x2/y2, e.g. (30,40),(10,80) gives x 10..30 and y
      // 40..80.
      if (pPoint2.X < frame_x1)
      {
        frame_x1 = pPoint2.X;
      }
      if (pPoint2.Y < frame_y1)
      {
        frame_y1 = pPoint2.Y;
      }
      if (pPoint1.X > frame_x2)
      {
        frame_x2 = pPoint1.X;
      }
      if (pPoint1.Y > frame_y2)
      {
        frame_y2 = pPoint1.Y;
      }

      float width = frame_x2 - frame_x1, height = frame_y2 - frame_y1;

      // A click without a drag, or a drag with zero width or height, falls back to a 250 by 250
      // frame.
      if (width == 0 || height == 0)
      {
        width = height = 250;
      }

      CreatedObject.Frame = new AbstractRectangle(new PointF(0, 0), new PointF(width, height));

      // Position is the frame centre, but the half-size uses the truncated width and height, so a
      // width of 21.6 adds 10.5.
      CreatedObject.Position = new PointF(frame_x1 + ((int)width) / 2f, frame_y1 + ((int)height) / 2f);

      Parent.Add(CreatedObject);

      m_CurPage.UndoRedoStack.CreateUndoPoint(this, true);
    }
    #endregion Override ICommand Methods
  }
}
