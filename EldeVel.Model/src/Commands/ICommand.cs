using System;
using System.Drawing;
using EldeVel.Model.Interface;
using EldeVel.Model.UndoRedo;
using EldeVel.Utility;
using System.Collections.Generic;

namespace EldeVel.Model.Commands
{
    /**
     * This interface describes a command in command pattern.
     *
     * <p> Self description: it is so called "targeting command" (not extended command), because
     * it is executed usually for some object (target) in the protocolls model. Some commands are
     * "multiple-target commands", that is they are applied to group of objects, but for command it is
     * still one target. </p>
     */
    public interface ICommand : IDisposable
    {
        /// <summary>
        /// True once Cancel has run; a canceled command is not meant to be recorded or executed
        /// further.
        /// </summary>
        bool IsCanceled { get; }
        CommandName CommandName { get; }
        bool IsMousePerson { get; set; }
        bool AffectsModel { get; }
        IAction OwnerAction { get; set; }

        /// <summary>
        /// Two-point overloads take the start and end of a pointer drag, in world coordinates of
        /// the page.
        /// </summary>
        bool CanExecute(PointF pPoint1, PointF pPoint2);
        bool CanExecute(object argument);
        bool CanRedo();
        bool CanUndo();
        void Execute(PointF pPoint1, PointF pPoint2);
        void Execute(object argument);
        void FreeMemory();
        /// <summary>
        /// Returns the areas the last execute, undo or redo touched, so the view can repaint only
        /// those regions.
        /// </summary>
        List<RectangleF> GetChangedRegions();
        void OutlineNewObject(IView pView, IEngine pEngine, PointF pPoint1, PointF pPoint2);
        void Redo(IView pView);
        void RestoreMemory();
        void Undo(IView pView);
        void Cancel();
    }
}
