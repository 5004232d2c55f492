/*
 * Places a new video object from two drag points. Execute and the live outline preview both turn
 * the points into a box, optionally forced square, then centre the object in it and scale its
 * frame to fit. Execute also adds the object to the parent and records an undo point. The preview
 * only rescales and invalidates the affected region.
 */
using System;
using System.Drawing;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;
using EldeVel.Model.Factory;
using EldeVel.Model.Interface;
using EldeVel.Utility;
namespace EldeVel.Model.Commands
{
// ReSharper disable once InconsistentNaming
internal sealed class CreateVideoCommand : BaseCreateObjectCommand
{
public CreateVideoCommand(Page pParent, CreationFactory pFactory, CommandStyle pStyle)
            : base(CommandName.CreateVideo, pParent, pFactory, pStyle)
{
}
/// <summary>
/// CreatedObject is cast to Video, and its control is released before the object itself is
/// disposed.
/// </summary>
public override void Dispose()
{
((Video)CreatedObject)?.DisposeControl();
CreatedObject?.Dispose();
}
public override void Execute(PointF pPoint1, PointF pPoint2)
{
base.Execute(pPoint1, pPoint2);
float x = pPoint2.X;
float y = pPoint2.Y;
if (CreatedObject == null)
{
return;
}
if (Style == CommandStyle.Stretching)
{
// Stretching forces a square by applying the larger delta to both axes while keeping the other
// axis's direction. Example: from (0,0) to (30,-10), 30 > 10, so y becomes 0 + 30*(-1) = -30. If
// the smaller delta is exactly zero, Math.Sign gives 0 and that side collapses.
if (Math.Abs(x-pPoint1.X)>Math.Abs(y-pPoint1.Y))
{
y = pPoint1.Y + Math.Abs(x - pPoint1.X)*Math.Sign(y-pPoint1.Y);
}
else
{
x = pPoint1.X + Math.Abs(y - pPoint1.Y)*Math.Sign(x-pPoint1.X);
}
}
// X, Y, x2 and y2 reduce the box to its min and max corners, whatever direction the drag went.
float X = pPoint1.X;
if (x < X)
X = x;
float Y = pPoint1.Y;
if (y < Y)
Y = y;
float x2 = pPoint1.X;
if (x > x2)
x2 = x;
float y2 = pPoint1.Y;
if (y > y2)
y2 = y;
float dx = x2 - X;
float dy = y2 - Y;
CreatedObject.Position = new PointF(X + (dx/2), Y + (dy/2));
// The position is always set. At 1 or less on either side, scale and frame stay unchanged. With a
// frame, Scale maps its size onto the box: a 200-wide frame dragged to 100 gets Scale.X = 0.5.
// Without a frame, one of the box's size is created.
if (dx > 1 && dy > 1)
{
if (CreatedObject.Frame != null)
{
var curFactor =
                    new PointF(CreatedObject.Frame.Point2.X - CreatedObject.Frame.Point1.X,
                        CreatedObject.Frame.Point2.Y - CreatedObject.Frame.Point1.Y);
CreatedObject.Scale = new PointF(dx/curFactor.X, dy/curFactor.Y);
}
else
{
CreatedObject.Frame = new AbstractRectangle(new PointF(0, 0), new PointF(dx, dy));
}
}
Parent?.Add(CreatedObject);
m_CurPage.UndoRedoStack.CreateUndoPoint(this, true);
}
/// <summary>
/// Repeats the box arithmetic of Execute for the preview. It changes Scale only when a frame
/// exists, and it never adds the object or records an undo point.
/// </summary>
protected override void ProcessNewObjectOutline(IView pView, IEngine pEngine, PointF pPoint1, PointF pPoint2)
{
float x = pPoint2.X;
float y = pPoint2.Y;
if (Style == CommandStyle.Stretching)
{
if (Math.Abs(x - pPoint1.X) > Math.Abs(y - pPoint1.Y))
{
y = pPoint1.Y + Math.Abs(x - pPoint1.X)*Math.Sign(y - pPoint1.Y);
}
else
{
x = pPoint1.X + Math.Abs(y - pPoint1.Y)*Math.Sign(x - pPoint1.X);
}
}
float X = pPoint1.X;
if (x < X)
X = x;
float Y = pPoint1.Y;
if (y < Y)
Y = y;
float x2 = pPoint1.X;
if (x > x2)
x2 = x;
float y2 = pPoint1.Y;
if (y > y2)
y2 = y;
float dx = x2 - X;
float dy = y2 - Y;
CreatedObject.Position = new PointF(X + (dx/2), Y + (dy/2));
if (dx > 1 && dy > 1)
{
if (CreatedObject.Frame != null)
{
var curFactor =
                    new PointF(CreatedObject.Frame.Point2.X - CreatedObject.Frame.Point1.X,
                        CreatedObject.Frame.Point2.Y - CreatedObject.Frame.Point1.Y);
CreatedObject.Scale = new PointF(dx/curFactor.X, dy/curFactor.Y);
pEngine.InvalidateRegion(pView, Parent, CreatedObject.GetSelectionBounds());
}
}
}
}
}
