/*
 * Builds the finger toolbar's command set for one person. Every command is created with the
 * manager's Person and registered, and a few also receive the controller from ServiceManager.
 * After that, the drawing-mode commands are fetched back by GuiCommandType and put under one
 * RadioCommandParent. The launcher then loads its profile, and the command matching the profile's
 * selected tool is checked. ChangeIcons runs last and gives each command four images. The order
 * matters: each GetCommand call can only find what was registered before it.
 */
using EldeVel.Controller.CommonGuiCommands;
using EldeVel.Controller.CommonGuiCommands.commands.FC;
using EldeVel.Controller.ToolPalette.GuiCommands;
using EldeVel.Model;
using EldeVel.Controller.CommonGuiCommands.commands.CommonCommands;
using EldeVel.Model.interfaces;
using EldeVel.Controller.CommonGuiCommands.commands.FC.RunToolsguiCommands;
using EldeVel.Controller.CommonGuiCommands.commands.FingerGuiCommands.commands.RunToolsCommands;
using EldeVel.Controller.CommonGuiCommands.commands.FingerGuiCommands.commands.UndoRedoCommands;
using EldeVel.Controller.CommonGuiCommands.commands.FingerGuiCommands.commands;
using EldeVel.Utility;
using EldeVel.Model.Interface;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Controller.CommonGuiCommands.commands.CommonCommands.SelectPensCommands;
using EldeVel.Controller.Properties;
using System.Windows.Forms;
using EldeVel.Model.SingletonRepository;
using Resources = EldeVel.Controller.Properties.Resources;

namespace EldeVel.Controller.CommonGuiCommands.commands.FingerGuiCommands
{
	/// <summary>
	/// Class initializes all of finger gui commands
	/// </summary>
	public class FingerGuiCommands : IGuiCommandsInitializer
	{
		/// <summary>
		/// Method initializes finger gui commands
		/// </summary>
		public void Initialize(IGuiCommandManager mng)
		{
			// All commands get the same person object, so they all read and change one profile.
			IPerson person = mng.Person;

			// Registration must come first because the lookups further down only see commands
			// already in the manager.
			mng.Register(new SelectedToolGuiCommand(person));
			mng.Register(new LineGuiCommand(person));
			// Only the clear, text recognition, undo, redo and print commands take the controller;
			// the rest are built from the person alone.
			mng.Register(new ClearAllGuiCommand(person, ServiceManager.GetController()));
			mng.Register(new CloseToolPaletteGuiCommand(person));
			mng.Register(new ShapeGuiCommand(person));
			mng.Register(new SettingsGuiCommand(person));
			mng.Register(new ShapeRecognitionGuiCommand(person));
			mng.Register(new TextRecognitionGuiCommand(person, ServiceManager.GetController()));
			mng.Register(new EldeVelToolGuiCommand(person));
			mng.Register(new RecorderToolGuiCommand(person));
			mng.Register(new RecorderToolGuiCommand(person));
			mng.Register(new PenBlackGuiCommand(person));
			mng.Register(new PenGreenGuiCommand(person));
			mng.Register(new PenRedGuiCommand(person));
			mng.Register(new PenBlueGuiCommand(person));
			mng.Register(new SelectionGuiCommand(person));
			mng.Register(new EraserGuiCommand(person));
			mng.Register(new HighlighterGuiCommand(person));
			mng.Register(new FancyPenGuiCommand(person));
			mng.Register(new ScreenKeyboardGuiCommand(person));
			mng.Register(new UndoGuiCommand(person, ServiceManager.GetController()));
			mng.Register(new RedoGuiCommand(person, ServiceManager.GetController()));
			mng.Register(new PrintGuiCommand(person, ServiceManager.GetController()));
			mng.Register(new MagnifierToolGuiCommand(person));
			mng.Register(new ScreenShadeToolGuiCommand(person));
			mng.Register(new SpotlightToolGuiCommand(person));
			mng.Register(new RedrawGuiCommand(person));
			mng.Register(new EldeVelToolGuiCommand(person));
			mng.Register(new DocCameraToolGuiCommand(person));
			mng.Register(new CaptureScreenToolGuiCommand(person));
			mng.Register(new RecorderToolGuiCommand(person));
			mng.Register(new RedrawGuiCommand(person));
			mng.Register(new ChangeSizeToolPaletteGuiCommand(person));
			mng.Register(new VotingSystemToolGuiCommand(person));
			mng.Register(new TeleconferencingSystemToolGuiCommand(person));
			mng.Register(new ApplicationLauncherGuiCommand(person));
			mng.Register(new UserAppToolGuiCommand(person));

			// Each command added here is looked up by its type and cast to
			// AbstractGuiRadioCommand. A registered command of another class would make the cast
			// throw InvalidCastException.
			RadioCommandParent radioCommandparent = new RadioCommandParent();
			radioCommandparent.AddCommand((AbstractGuiRadioCommand)mng.GetCommand(GuiCommandType.PenBlack));
			radioCommandparent.AddCommand((AbstractGuiRadioCommand)mng.GetCommand(GuiCommandType.PenRed));
			radioCommandparent.AddCommand((AbstractGuiRadioCommand)mng.GetCommand(GuiCommandType.PenBlue));
			radioCommandparent.AddCommand((AbstractGuiRadioCommand)mng.GetCommand(GuiCommandType.PenGreen));
			radioCommandparent.AddCommand((AbstractGuiRadioCommand)mng.GetCommand(GuiCommandType.FancyPen));
			radioCommandparent.AddCommand((AbstractGuiRadioCommand)mng.GetCommand(GuiCommandType.Selection));
			radioCommandparent.AddCommand((AbstractGuiRadioCommand)mng.GetCommand(GuiCommandType.Eraser));
			radioCommandparent.AddCommand((AbstractGuiRadioCommand)mng.GetCommand(GuiCommandType.Line));
			radioCommandparent.AddCommand((AbstractGuiRadioCommand)mng.GetCommand(GuiCommandType.TextRecognition));
			radioCommandparent.AddCommand((AbstractGuiRadioCommand)mng.GetCommand(GuiCommandType.Highlighter));
			// ManageUserApp is the type the launcher command is stored under, as the cast after
			// this block shows, so the launcher sits in the same parent as the pens.
			radioCommandparent.AddCommand((AbstractGuiRadioCommand)mng.GetCommand(GuiCommandType.ManageUserApp));
			radioCommandparent.AddCommand((AbstractGuiRadioCommand)mng.GetCommand(GuiCommandType.Settings));
			// Settings and ClearAll are added to the same parent as the drawing tools, so they are
			// grouped with them rather than standing alone.
			radioCommandparent.AddCommand((AbstractGuiRadioCommand)mng.GetCommand(GuiCommandType.ClearAll));

			((ApplicationLauncherGuiCommand)mng.GetCommand(GuiCommandType.ManageUserApp)).InitProfile();

			((AbstractGuiCheckableCommand)(mng.GetCommand(person.Profile.SelectedTool.ToolType))).Checked = true;
			// Icons are assigned after the checked state is set, once every command named in
			// ChangeIcons can be looked up.
			ChangeIcons(mng);			
		}

		/// <summary>
		/// Passes four images to InitIcons for each listed command, always in the order _s, plain,
		/// _s_kid, _kid. ObjectsPanel gets pen_select_s in the first two places and
		/// pen_select_s_kid in the last two, so each matching pair of its states shows the same
		/// picture. ObjectsPanel is not registered in Initialize, so it has to be in the manager
		/// already before this runs.
		/// </summary>
		private static void ChangeIcons(IGuiCommandManager mng)
		{
			mng.GetCommand(GuiCommandType.TP_Undo).InitIcons(Resources.undo_s, Resources.undo, Resources.undo_s_kid, Resources.undo_kid);
			mng.GetCommand(GuiCommandType.TP_Redo).InitIcons(Resources.redo_s, Resources.redo, Resources.redo_s_kid, Resources.redo_kid);
			mng.GetCommand(GuiCommandType.CloseToolPalette).InitIcons(Resources.close_s, Resources.close, Resources.close_s_kid, Resources.close_kid);
			mng.GetCommand(GuiCommandType.SelectedTool).InitIcons(Resources.menu_30_s, Resources.menu_30, Resources.menu_30_s_kid, Resources.menu_30_kid);
			mng.GetCommand(GuiCommandType.ObjectsPanel).InitIcons(Resources.pen_select_s, Resources.pen_select_s, Resources.pen_select_s_kid, Resources.pen_select_s_kid);
			mng.GetCommand(GuiCommandType.FancyPen).InitIcons(Resources.pen_fancy_s, Resources.pen_fancy, Resources.pen_fancy_s_kid, Resources.pen_fancy_kid);
			mng.GetCommand(GuiCommandType.Line).InitIcons(Resources.line_s, Resources.line, Resources.line_s_kid, Resources.line_kid);
			mng.GetCommand(GuiCommandType.ClearAll).InitIcons(Resources.erase_all_s, Resources.erase_all, Resources.erase_all_s_kid, Resources.erase_all_kid);
			mng.GetCommand(GuiCommandType.ShapeRecognition).InitIcons(Resources.figure_s, Resources.figure, Resources.figure_s_kid, Resources.figure_kid);
			mng.GetCommand(GuiCommandType.Settings).InitIcons(Resources.setting_s, Resources.setting, Resources.setting_s_kid, Resources.setting_kid);
			mng.GetCommand(GuiCommandType.Shape).InitIcons(Resources.recog_figure_s, Resources.recog_figure, Resources.recog_figure_s_kid, Resources.recog_figure_kid);
			mng.GetCommand(GuiCommandType.TextRecognition).InitIcons(Resources.recog_character_s, Resources.recog_character, Resources.recog_character_s_kid, Resources.recog_character_kid);
			mng.GetCommand(GuiCommandType.PenBlack).InitIcons(Resources.pen_black_s, Resources.pen_black, Resources.pen_black_s_kid, Resources.pen_black_kid);
			mng.GetCommand(GuiCommandType.PenRed).InitIcons(Resources.pen_red_s, Resources.pen_red, Resources.pen_red_s_kid, Resources.pen_red_kid);
			mng.GetCommand(GuiCommandType.PenBlue).InitIcons(Resources.pen_blue_s, Resources.pen_blue, Resources.pen_blue_s_kid, Resources.pen_blue_kid);
			mng.GetCommand(GuiCommandType.PenGreen).InitIcons(Resources.pen_green_s, Resources.pen_green, Resources.pen_green_s_kid, Resources.pen_green_kid);
			mng.GetCommand(GuiCommandType.Eraser).InitIcons(Resources.erase_s, Resources.erase, Resources.erase_s_kid, Resources.erase_kid);
			mng.GetCommand(GuiCommandType.Selection).InitIcons(Resources.cursor_s, Resources.cursor, Resources.cursor_s_kid, Resources.cursor_kid);
			mng.GetCommand(GuiCommandType.ScreenKeyboard).InitIcons(Resources.keyboard_s, Resources.keyboard, Resources.keyboard_s_kid, Resources.keyboard_kid);
			mng.GetCommand(GuiCommandType.Magnifier).InitIcons(Resources.magnifier_s, Resources.magnifier, Resources.magnifier_s_kid, Resources.magnifier_kid);
			mng.GetCommand(GuiCommandType.ScreenShade).InitIcons(Resources.shade_s, Resources.shade, Resources.shade_s_kid, Resources.shade_kid);
			mng.GetCommand(GuiCommandType.Spotlight).InitIcons(Resources.spotlight_s, Resources.spotlight, Resources.spotlight_s_kid, Resources.spotlight_kid);
			mng.GetCommand(GuiCommandType.ProApplication).InitIcons(Resources.appli_book_s, Resources.appli_book, Resources.appli_book_s_kid, Resources.appli_book_kid);
			mng.GetCommand(GuiCommandType.DocCamera).InitIcons(Resources.overheadcamera_s, Resources.overheadcamera, Resources.overheadcamera_s_kid, Resources.overheadcamera_kid);
			mng.GetCommand(GuiCommandType.Recorder).InitIcons(Resources.recorder_s, Resources.recorder, Resources.recorder_s_kid, Resources.recorder_kid);
			mng.GetCommand(GuiCommandType.Highlighter).InitIcons(Resources.pen_highlighter_s, Resources.pen_highlighter, Resources.pen_highlighter_s_kid, Resources.pen_highlighter_kid);
			mng.GetCommand(GuiCommandType.ManageUserApp).InitIcons(Resources.launcher_s, Resources.launcher, Resources.launcher_s_kid, Resources.launcher_kid);
			mng.GetCommand(GuiCommandType.VotingSystem).InitIcons(Resources.refresh_s, Resources.refresh, Resources.refresh_s_kid, Resources.refresh_kid);
		}
	}
}
