/*
 * Ends a zoom-out pointer gesture once the shared pointer state allows zooming: a click asks the
 * controller to zoom out one step, while a drag turns the dragged rectangle into a zoom percentage
 * and scrolls to the rectangle's centre. Zoom is handled in percent throughout. Either way, the
 * page's temporary objects are then cleared and the view is redrawn and handed back to the
 * controller.
 */
using System;
using System.Drawing;

using EldeVel.Model;
using EldeVel.Model.Interface;
using SingletonRepository = EldeVel.Model.SingletonRepository;

namespace EldeVel.Controller.Actions.ActionMode
{
    /// <summary>
    /// 视角缩小的页面行为模式, 单击或者进行框选区域来进行缩小
    /// </summary>
    internal sealed class ZoomOutActionMode : BaseZoomActionMode
    {
        /// <summary>
        /// 进行页面行为模式构造的时候, 传入人员实体, 以及行为实体参数
        /// </summary>
        /// <param name="pPerson">人员实体</param>
        /// <param name="action">行为实体</param>
        /// <param name="pPointerActionState">当前触发行为的状态对象, 由行为管理器定义, 传递及线程同步的时候需要进行状态判定以及更改</param>
        public ZoomOutActionMode(IPerson pPerson, IAction action, IPointerActionState pPointerActionState)
            : base(pPerson, action, pPointerActionState)
        {
        }

        /// <summary>
        /// 重载行为结束方法, 当大的计算过程完成时, 通过该处进行后续处理.
        /// 主要获取针对图像的缩小动作
        /// </summary>
        public override void InnerEndAction()
        {
            // The base end-of-action processing runs before any zoom change.
            base.InnerEndAction();
            //首先判断当前的视角目前是否允许缩小, 如果不允许的话,
            //直接不进行任何反馈的处理
            if (m_PointerActionState.CanZoom)
            {
                IController controller = SingletonRepository.ServiceManager.GetController();

                IView view = controller.ActiveView;
                // View.Zoom is a factor, so 1.5 becomes 150, the same percent scale used by
                // SetZoom, GetMaxZoom and the floor of 50.
                float zoom = view.Zoom * 100f;

                //如果当前被认定为单击行为
                if (m_PointerActionState.IsMoveTreatedAsClick())
                {
                    controller.ZoomOut();
                }
                //如果被认定为拖出矩形框
                else
                {
                    int viewWidth = view.Width;
                    int viewHeight = view.Height;
                    
                    //屏幕坐标
                    PointF viewFirstPoint = view.WorldPointToViewPoint(m_PointerActionState.BeginPoint);
                    PointF viewSecondPoint = view.WorldPointToViewPoint(m_PointerActionState.CurrentPoint);
                    
                    //拿到绘制的矩形左上角的坐标 视口坐标
                    float top;
                    float left = Math.Min(viewFirstPoint.X, viewSecondPoint.X);
                    float right = Math.Max(viewFirstPoint.X, viewSecondPoint.X);
                    float downY = Math.Min(viewFirstPoint.Y, viewSecondPoint.Y);
                    float upY = Math.Max(viewFirstPoint.Y, viewSecondPoint.Y);
                    float rectWidth = right - left;
                    float rectHeight = upY - downY;
                    // The rectangle is made square on its longer side, so a 200 by 300 drag counts
                    // as 300 by 300.
                    if (rectWidth > rectHeight)
                    {
                        rectHeight = rectWidth;
                    }
                    if (rectWidth < rectHeight)
                    {
                        rectWidth = rectHeight;
                    }
                    // The half size is taken from the truncated side length, so a side of 300.7
                    // gives an offset of 150.
                    top = top = downY + (int)(upY - downY) / 2f;//矩形的中点，绘制坐标
                    PointF middlePoint = new PointF(left + (int)(right - left) / 2f, top);
                    
                    //换算为相对视口宽高的比例
                    middlePoint.X = middlePoint.X / viewWidth;                
                    // The centre becomes a fraction of the view's width and height, which is the
                    // form ScrollViewToPoint receives.
                    middlePoint.Y = middlePoint.Y / viewHeight; 
                   
                    float scale = rectWidth / viewWidth;
                    // Example: at zoom 200 with an 800 wide view, a 300 wide square gives scale
                    // 0.375 and actZoom 75.
                    int actZoom = (int)(zoom * scale);
                    // A square wider than the view would raise the zoom, so the result is capped
                    // at the current zoom.
                    if (actZoom > zoom)//不超过当前缩放比例
                    {
                        actZoom = (int)zoom;
                    }
                    if (actZoom < 50)//不小于最小缩放比例
                    {
                        actZoom = 50;
                    }                                     
                 
                    //不超过当前页面的最大缩放比例
                    int currentPageIndex = controller.GetCurrentPageIndex();
                    int maxZoom = controller.GetMaxZoom(currentPageIndex);
                    if (actZoom <= maxZoom)
                    {
                        // SetZoom is skipped only when the view is already at 50 and the result is
                        // also 50.
                        if (actZoom != 50 || zoom != 50f)
                        {
                            controller.SetZoom(actZoom);
                        }
                    }
                    else
                    {
                        controller.SetZoom(maxZoom);
                    }
                    // The scroll comes after the zoom change, but the centre fraction was computed
                    // in the view's coordinates from before it.
                    view.ScrollViewToPoint(middlePoint);
                }
                view.Page.ClearTemporaryObjects();
                view.Invalidate();
                controller.UpdateView(view);
            }
        }
    }
}
