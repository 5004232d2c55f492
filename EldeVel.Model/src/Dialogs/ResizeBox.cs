/*
 * A panel framed by a hatched border of BorderWidth, which the user drags to move the panel and
 * resizes through round markers on the east, south and south-east edges. MouseDown picks a drag
 * type from the last pointer position that MouseMove saw. MouseMove applies the delta while
 * dragging and otherwise sets the cursor, and MouseUp ends the drag. The marker rectangles are
 * rebuilt on every paint. A click on the owning form outside the box hides it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EldeVel.Localization;
using EldeVel.Utility;
namespace EldeVel.Model.Dialogs
{
// ReSharper disable once InconsistentNaming
public class ResizeBox : Panel
{
private Container components;
private Rectangle markerEast; //кружочек
private Rectangle markerSouth; //кружочек
private Rectangle markerPropotional; //кружочек
private bool _Drag;
private int _X;
private int _Y;
private Point oldPos;
private DragTypes DragType;
private System.Drawing.Drawing2D.HatchBrush hbrDiagonal;
/// <summary>
/// Unsubscribes from the form's click event before releasing the hatch brush and components. The
/// form's Tag is cast to Clicker.
/// </summary>
protected override void Dispose(bool disposing)
{
if (FindForm() != null)
{
((Clicker)FindForm().Tag).FormClick -= Click;
}
hbrDiagonal.Dispose();
if (disposing && components != null)
{
components.Dispose();
}
base.Dispose(disposing);
}
public int BorderWidth
{
get => _Border.Width;
// Sets the marker size and the dock padding together, so a docked child is inset by the border
// width and the hatch stays visible around it.
set
{
_Border = new Size(value, value);
DockPadding.All = _Border.Width;
}
}
 
private Size _Border = new Size(15, 15);
private Brush _Brush = Brushes.White;
private Pen _Pen = Pens.Black;
public ResizeBox(Control parent)
{
InitializeComponent();
RTLUtility.SetRightToLeft(this);
BackColor = Color.White;
hbrDiagonal =
   new System.Drawing.Drawing2D.HatchBrush
   (System.Drawing.Drawing2D.HatchStyle.ForwardDiagonal,
   Color.Black, Color.Transparent);
DockPadding.All = _Border.Width;
SetStyle(ControlStyles.AllPaintingInWmPaint, true);
SetStyle(ControlStyles.UserPaint, true);
SetStyle(ControlStyles.DoubleBuffer, true);
// Parent is assigned before FindForm because FindForm walks up the parent chain. If no form is
// found at this point, no click subscription is made.
Parent = parent;
if (FindForm() != null)
{
((Clicker)FindForm().Tag).FormClick += Click;
}
}
/// <summary>
/// PointToClient(p) plus Location gives p in the parent's coordinates, where it is compared with
/// the box's bounds. A click outside the bounds hides the box.
/// </summary>
private void Click(object s, Point p)
{
if (!IsInRectangle(new Rectangle(Location, Size), PointToClient(p).X + Location.X,
PointToClient(p).Y + Location.Y))
{
Visible = false;
}
}
private void ResizeBox_MouseUp(object sender, MouseEventArgs e)
{
_Drag = false;
Capture = false;
}
private void ResizeBox_MouseMove(object sender, MouseEventArgs e)
{
_Y = e.Y;
_X = e.X;
if (_Drag)
{
// These are the bounds before the change, in parent coordinates, so the area the box leaves gets
// repainted.
var rec = new Rectangle(Location, Size);
var dx = _X - oldPos.X;
var dy = _Y - oldPos.Y;
// Moving does not update oldPos. The panel moves with the pointer, so client coordinates stay
// relative to the same grab point.
if (DragType == DragTypes.Drag)
{
Location = new Point(Location.X + dx, Location.Y + dy);
}
else
{
int width = Width;
int height = Height;
switch (DragType)
{
case DragTypes.East:
width += dx;
break;
case DragTypes.South:
height += dy;
break;
case DragTypes.Proportional:
width += dx;
height += dy;
break;
default:
throw new InvalidOperationException($"Unhandleled enum value: {Enum.GetName(typeof(DragTypes), DragType)}");
}
Size = new Size(width, height);
// Resizing keeps the origin fixed, so oldPos advances on each step. Example: with oldPos (100,50)
// and the pointer at (110,50), East widens the box by 10 and oldPos becomes (110,50).
oldPos = new Point(_X, _Y);
}
if (Parent != null)
{
Parent.Invalidate(rec);
Parent.Update();
}
}
else //если не идет перетаскивание, то просто формируем форму курсора в зависимости от нахождения его в маркерном поле
{
//проверка мышки над восточным маркером
if (IsInRectangle(markerEast, _X, _Y))
{
Cursor = Cursors.SizeWE;
}
else
{
//проверка мышки над южным маркером
if (IsInRectangle(markerSouth, _X, _Y))
{
Cursor = Cursors.SizeNS;
}
else
{
//проверка мышки над юго-восточным маркером
if (IsInRectangle(markerPropotional, _X, _Y))
{
Cursor = Cursors.SizeNWSE;
}
else
{
//проверка мышки над рамкой
if (IsInBorder(new Rectangle(new Point(0, 0), Size), _Border.Width, _X, _Y))
{
Cursor = Cursors.SizeAll;
}
else
{
//над неопределенной областью возвращается обычная форма курсора
Cursor = Cursors.Default;
}
}
}
}
}
}
/// <summary>Размер</summary>
public new Size Size
{
get
{
return base.Size;
}
set
{
// Clamps to a minimum width of 2*BorderWidth + 25, which is 55 at the default 15. The minimum
// height is 2*BorderWidth plus the first child's text height plus 5 when a child exists, with that
// child cast to Editor. base.Size is written only if the clamped value differs.
if (base.Size != value)
{
int min = 2*BorderWidth + 25;
int minH;
if (Controls.Count > 0)
{
minH = 2*BorderWidth + ((Editor)Controls[0]).ActualTextSize.Height + 5;
}
else
{
minH = 2*BorderWidth + 25;
}
int w = value.Width;
int h = value.Height;
if (w < min)
{
w = min;
}
if (h < minH)
{
h = minH;
}
Size size = new Size(w, h);
if (base.Size != size)
{
base.Size = size;
}
}
}
}
/// <summary>Проверяет попадение указателя в область зоны изменения размера объекта</summary>
/// <param name="rec">Прямоугольник объекта</param>
/// <param name="width">Ширина зоны изменения</param>
/// <param name="x">Координата мышки Х</param>
/// <param name="y">Координата мышки Y</param>
private bool IsInBorder(Rectangle rec, int width, int x, int y)
{
// True when the point is inside rec but outside the inner rectangle inset by width on every side.
// rec is in client coordinates starting at (0,0).
bool result = false;
if (IsInRectangle(rec, x, y))
{
if (!IsInRectangle(new Rectangle(width, width, rec.Width - 2*width, rec.Height - 2*width), x, y))
{
result = true;
}
}
return result;
}
private void ResizeBox_MouseDown(object sender, MouseEventArgs e)
{
// Hit tests use _X and _Y from the last MouseMove, not e; only oldPos comes from e. The mouse is
// captured so that moves outside the panel still arrive.
oldPos = new Point(e.X, e.Y);
Capture = true;
//проверка на попадание в восточный маркер
if (IsInRectangle(markerEast, _X, _Y))
{
_Drag = true;
DragType = DragTypes.East;
}
else
{
//проверка на попадание в южный маркер
if (IsInRectangle(markerSouth, _X, _Y))
{
_Drag = true;
DragType = DragTypes.South;
}
else
{
//проверка на попадание в маркер
if (IsInRectangle(markerPropotional, _X, _Y))
{
_Drag = true;
DragType = DragTypes.Proportional;
}
else
{
//проверка на попадание в рамку
if (IsInBorder(new Rectangle(new Point(0, 0), Size), _Border.Width, _X, _Y))
{
_Drag = true;
DragType = DragTypes.Drag;
}
}
}
}
}
/// <summary>
/// Refresh repaints at once, which recomputes the marker rectangles for the new size.
/// </summary>
protected override void OnSizeChanged(EventArgs e)
{
base.OnSizeChanged(e);
Refresh();
}
protected override void OnPaint(PaintEventArgs e)
{
// With the default 15-pixel border on a 200 by 100 box, the markers land at south (93,85), east
// (185,43) and south-east (185,85), each 15 by 15.
e.Graphics.FillRectangle(hbrDiagonal, e.ClipRectangle);
//Рисуем маркеры
int markerX;
int markerY;
markerX = Size.Width/2 - _Border.Height/2;
markerY = Size.Height - _Border.Height;
Point markerxy = new Point(markerX, markerY);
markerSouth = new Rectangle(markerxy, _Border);
e.Graphics.FillEllipse(_Brush, markerSouth);
e.Graphics.DrawEllipse(_Pen, markerSouth);
markerX = Size.Width - _Border.Height;
markerY = Size.Height/2 - _Border.Height/2;
Point markerxy1 = new Point(markerX, markerY);
//восточный маркер
markerEast = new Rectangle(markerxy1, _Border);
e.Graphics.FillEllipse(_Brush, markerEast);
e.Graphics.DrawEllipse(_Pen, markerEast);
//юго-восточный маркер
markerX = Size.Width - _Border.Height;
markerY = Size.Height - _Border.Height;
Point markerxy2 = new Point(markerX, markerY);
markerPropotional = new Rectangle(markerxy2, _Border);
e.Graphics.FillEllipse(_Brush, markerPropotional);
e.Graphics.DrawEllipse(_Pen, markerPropotional);
}
/// <summary>
/// Passes focus on to the first child when there is one.
/// </summary>
protected override void OnEnter(EventArgs e)
{
if (Controls.Count > 0)
{
Controls[0].Focus();
}
}
/// <summary>Проверяет попадение указателя в границы маркеров</summary>
/// <param name="rec">Прямоугольник маркера</param>
private bool IsInRectangle(Rectangle rec, int x, int y)
{
// Edges are inclusive, so a point at Location.X + Width still counts. This is one pixel wider than
// Rectangle.Contains.
bool result = false;
if (x >= rec.Location.X)
{
if (x <= rec.Location.X + rec.Width)
{
if (y >= rec.Location.Y)
{
if (y <= rec.Location.Y + rec.Height)
{
result = true;
}
}
}
}
return result;
}
private void InitializeComponent()
{
this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ResizeBox_MouseUp);
this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ResizeBox_MouseMove);
this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ResizeBox_MouseDown);
}
}
}
