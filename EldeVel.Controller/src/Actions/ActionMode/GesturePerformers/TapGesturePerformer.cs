/*
 * Turns a finished tap gesture into a selection change on the active view, and only EndGesture
 * does any work. The tapped figure is found either by hit-testing at the gesture's begin point or
 * by looking up the gesture's candidate id on the current page. The figure is added to the view's
 * selection, and an unshaded figure then gets a light blue shade through the command manager,
 * followed by a view refresh and a model-changed event.
 */
using System;
using System.Drawing;
using EldeVel.Controller.Actions.ActionState;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Interface;
using EldeVel.Model.Commands;
using EldeVel.Model.SingletonRepository;
using EldeVel.Configuration;

namespace EldeVel.Controller.Actions.ActionMode.GesturePerformers
{
    class TapGesturePerformer : IGesturePerformer
    {
        public void BeginGesture(GestureActionState actionState)
        {
        }

        public void EndGesture(GestureActionState actionState)
        {
            IController controller = ServiceManager.GetController();
            IView view = controller.ActiveView;
            Selection selection = view.GetSelection();

            ObjectWithProperties desiredFigure;
            // When the selection's ID equals the candidate id, the figure under the gesture's
            // begin point is used. Otherwise the candidate is looked up by id and the old
            // selection is cleared, so the tap replaces it rather than extending it.
            if (selection.ID == actionState.GestureInfo.GestureCandidateId)
                desiredFigure = view.Engine.GetFigureAtPoint(view,
                    actionState.BeginPoint, controller.GetCurrentPage());
            else
            {
                desiredFigure = ((BaseContainerObject)controller.GetCurrentPage()).
                    GetObjectById(actionState.GestureInfo.GestureCandidateId);
                selection.Clear();
            }

            // The tap changes nothing when neither lookup finds a figure, and that includes
            // leaving a cleared selection cleared.
            if (null == desiredFigure)
                return;
            
            if (!selection.Contains(desiredFigure))
            {
                selection.Add(desiredFigure);

                if (GlobalSettings.AppType == GlobalSettings.ApplicationType.INTERACTIVE_ANNOUNCEMENT_APP)
                    controller.UpdateView(view);
            }

            if (desiredFigure.Shade.ShadeType == Utility.ShadeType.None)
            {
                // The shade command gets its own one-item selection, filled through AddSilent, so
                // only the tapped figure is shaded and not the rest of the view's selection.
                Selection selection1 = new Selection();
                selection1.AddSilent(desiredFigure);

                GetCommandParams paramz = new GetCommandParams(
                                        Utility.CommandType.ModifyShade,
                                        Utility.CommandStyle.ImmediateHierarchical,
                                        selection1,
                                        Utility.ShadeType.SwitchedlightBlue,
                                        controller);

                CommandManager.Instance.ModifySelection(
                                 paramz, PointF.Empty, PointF.Empty, false, controller);
         

                controller.UpdateView(view); 
                controller.FireModelChanged(null);
            }
        }

        public void ProcessGesture(GestureActionState actionState)
        {
        }
    }
}
