using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.EldeVelGuiCommands.CustomizingCommands.PensCustomizingCommands {
	/// <summary>
	/// Handler for customizing blue pen properties.
	/// </summary>
	/// <seealso cref="EldeVelGuiCommands.CustomizingCommands.PensCustomizingCommands.PenGreenCustomizeGuiCommand"/>
	/// <seealso cref="EldeVelGuiCommands.CustomizingCommands.PensCustomizingCommands.PenRedCustomizeGuiCommand"/>
	sealed class PenBlueCustomizeGuiCommand : CustomizeGuiCommandBase {
		/// <summary>
		/// Constructor of <see cref="PenBlueCustomizeGuiCommand"/> type instance.
		/// </summary>
		/// <param name="person">The owner current of GUI command.</param>
		/// <param name="form">The owner application form instance.</param>
		/// <param name="fullScreenForm">The full screen form instance.</param>
		/// <param name="controller">The controller instance.</param>
		public PenBlueCustomizeGuiCommand( IPerson person, MainForm form, FullScreenForm fullScreenForm, EldeVel.Model.Interface.IController controller )
			: base( person, form, fullScreenForm, controller, GuiCommandType.PenBlueCustomize, Locale.CustomizeBlue ) {
		}

		/// <summary>
		/// Executes this GUI command.
		/// </summary>
		public override void Execute() {
			// Passes the "bluepen" key together with the index of the blue pen profile currently
			// in use, so the settings that open apply to that profile. Each pen command differs in
			// this key and the profile it reads.
			CustomizingExecute( "bluepen", Person.Profile.BluePenProfile.CurrentIndex );
		}
	}
}
