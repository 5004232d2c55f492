/*
 * Sets the shade color of the objects selected in the presenter's active view to the current
 * page's background color, using white when that background is transparent; an empty selection
 * leaves everything unchanged.
 */
using System;
using EldeVel.Model.Interface;
using EldeVel.Utility;
using EldeVel.Controller;
using System.Drawing;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Controller.CommonGuiCommands;
using EldeVel.Localization;

namespace EldeVel.EldeVelGuiCommands {
	sealed class SetShadeColorAsBackgroundGuiCommand : AbstractGuiCommand {
		private readonly Presenter m_presenter;

		#region Constructor
		public SetShadeColorAsBackgroundGuiCommand( IPerson person, Presenter presenter )
			: base( person, GuiCommandType.ShadeColorAsBackground, Locale.ShadeColorAsBackground ) {
			// The presenter is dereferenced on every Execute, so a null one is rejected here.
			if ( presenter == null )
				throw new ArgumentNullException( "presenter" );

			m_presenter = presenter;
		}
		#endregion

		#region AbstractGuiCommand override members

		public override void Execute() {
			Model.Selection selection = m_presenter.ActiveView.GetSelection();

			if ( selection.Count == 0 )
				return;

			Color currentColor = m_presenter.GetCurrentPage().BackgroundColor;
			// A transparent page background becomes white, so the shade gets an opaque color.
			currentColor = ( currentColor == Color.Transparent ) ? Color.White : currentColor;

			m_presenter.SetNewShadeColorForSelectedObjects( currentColor );
		}

		#endregion
	}
}
