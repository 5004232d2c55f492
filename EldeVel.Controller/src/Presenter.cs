/*
 * Links the active view to a navigation pane and to undo and redo. Every view update or
 * invalidation also moves the navigator to the index of the view's page. Undo and redo stop
 * repainting of the view's parent window and run the base operation. They then recentre the view
 * on the point that was in the middle of the visible area and republish the zoom, so the same spot
 * stays on screen. A delegate set in the constructor shows or hides watermarks on all views, and a
 * shade colour change for the selection is sent as an invertible command.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using EldeVel.Configuration;
using EldeVel.Localization;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Commands;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.Controller
{
	public sealed partial class Presenter : BaseController
	{
		private readonly INavigationPane m_NavigationPane;

		/// <summary>Constructor.</summary>
		/// <param name="pNavigationPane">Navigation pane instance.</param>
		/// <param name="pViews">Initial available views.</param>
		public Presenter(INavigationPane pNavigationPane, params IView[] pViews)
			: base(pViews)
		{
			m_NavigationPane = pNavigationPane;
			// The base class sends watermark show and hide requests through this delegate, so
			// every view in m_AvailableViews is handled by ShowHideAllWaterMarks.
			m_HideWMDelegate = ShowHideAllWaterMarks;
		}

		#region Overrides

		public override bool IsManipulationsAllowed
		{
			get
			{
				return true;
			}
		}

		public override bool CanExecuteLinkByDoubleClick
		{
			get
			{
				Form activeViewForm = ActiveView.GetControl().FindForm();
				// True only when the active view's form is the registered full-screen form; both
				// handles must be nonzero, so two unset handles (both IntPtr.Zero) never count as
				// a match.
				return activeViewForm != null && activeViewForm.IsHandleCreated &&
				       activeViewForm.Handle != IntPtr.Zero &&
					   GlobalSettings.FullScreenFormHandle != IntPtr.Zero &&
				       activeViewForm.Handle == GlobalSettings.FullScreenFormHandle;
			}
		}

		public override void UpdateView(IView pView)
		{
			base.UpdateView(pView);

			// After the base update, the navigator is moved to the page this view shows, the same
			// step InvalidateView takes below.
			m_NavigationPane.UpdateNavigator(GetDocument().GetPageIndex(pView.Page), true, false);
		}

		protected override void InvalidateView(IView pView)
		{
			base.InvalidateView(pView);

			m_NavigationPane.UpdateNavigator(GetDocument().GetPageIndex(pView.Page), true, false);
		}

		public override void Undo()
		{
			if (CurrentUndoRedoStack.CanUndo())
			{
				// Repainting of the parent window stays locked while the base undo and the
				// repositioning run, so intermediate scroll positions are not drawn; passing
				// IntPtr.Zero afterwards releases the lock.
				Win32Interop.User32.LockWindowUpdate(ActiveView.GetControl().Parent.Handle);
				base.Undo();
				RepositionViewAfterUndoRedo();
				Win32Interop.User32.LockWindowUpdate(IntPtr.Zero);
			}
		}

		public override void Redo()
		{
			if (CurrentUndoRedoStack.CanRedo())
			{
				Win32Interop.User32.LockWindowUpdate(ActiveView.GetControl().Parent.Handle);
				base.Redo();
				RepositionViewAfterUndoRedo();
				Win32Interop.User32.LockWindowUpdate(IntPtr.Zero);
			}
		}

		#endregion

		#region Private

		private void ShowHideAllWaterMarks(bool pHide)
		{
			if (pHide)
			{
				foreach (IView view in m_AvailableViews)
					view.HideWaterMark();
			}
			else
			{
				foreach (IView view in m_AvailableViews)
				{
					view.NeedToMakewaterMarkTopMost = true;
					view.ShowWaterMark();
				}
			}
		}

		private void RepositionViewAfterUndoRedo()
		{
			// Zoom is encoded for FireZoomChanged: a custom zoom becomes a percentage (Zoom 1.5f
			// gives 150), fit-width becomes int.MaxValue and entire-page becomes int.MinValue; if
			// both fit checks are true, MinValue wins because it is assigned last.
			int newZoom = 0;
			if (!ActiveView.IsEntirePage() && !ActiveView.IsFitWidth())
				newZoom = (int)(ActiveView.Zoom * 100.0f);
			else
			{
				if (ActiveView.IsFitWidth())
					newZoom = int.MaxValue;
				if (ActiveView.IsEntirePage())
					newZoom = int.MinValue;
			}

			// The centre of the visible rectangle is saved first: location (100, 200) with size
			// 400×300 gives (300, 350). The view is centred in its parent with scrolling disabled
			// and then scrolled back to that point.
			RectangleF visiblePart = ActiveView.GetViewRectangle();
			PointF rotationCenter = new PointF(visiblePart.Location.X + visiblePart.Width / 2,
				visiblePart.Location.Y + visiblePart.Height / 2);

			ActiveView.DisableScroll();
			ActiveView.ViewToCentralParent();
			ActiveView.EnableScroll();
			ActiveView.ScrollViewToPoint(rotationCenter);

			if (Locale.IsRightToLeft)
				ActiveView.NeedToPreScrollPosition = true;

			ActiveView.LocationIsChanged();
			FireZoomChanged(newZoom);

			UpdateZoomMenu();
		}

		#endregion


		public void SetNewShadeColorForSelectedObjects(Color color)
		{
			Selection lActiveSelection = ActiveView.GetSelection();

			// An empty selection returns without creating a command.
			if (lActiveSelection.Count == 0) return;

			// The deep copies get the new colour while the live selection is left unchanged; the
			// command receives both the selection and the recoloured copies, with Invert style.
			List<ObjectWithProperties> oldState = lActiveSelection.CreateCopyDeeply();
			foreach (ObjectWithProperties objectWithProperties in oldState)
				objectWithProperties.Shade.ShadeColor = color;

			GetCommandParams commandParams = new GetCommandParams(CommandType.ShadeChanged,
				CommandStyle.Invert, lActiveSelection, oldState, this);
			CommandManager.Instance.ModifySelection(commandParams, PointF.Empty, PointF.Empty, false, this);
		}
	}
}
