/*
 * Builds the command set of the pen tool palette. Each tool command is registered with the
 * manager, the drawing tools are collected into one RadioCommandParent, the command matching the
 * profile's selected tool is checked, and then icons are assigned. The order matters: every lookup
 * by type needs an earlier Register call, because GetCommand returns null for unknown types. Each
 * command receives four images, always in the same argument order.
 */
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Controller.CommonGuiCommands.commands.CommonCommands;
using EldeVel.Controller.CommonGuiCommands.commands.CommonCommands.SelectPensCommands;
using EldeVel.Model.SingletonRepository;
using EldeVel.Model.interfaces;
using EldeVel.Model.Interface;
using EldeVel.Controller.ToolPalette.GuiCommands;
using EldeVel.Utility;

namespace EldeVel.Controller.CommonGuiCommands.commands.PenGuiCommands
{
	/// <summary>
	/// Contains the implementation of gui commands possible in tools of <c>Pen</c> type.
	/// </summary>
	/// <remarks>
	/// This class is responsible for registration of <b>GuiCommands</b> possible in tools of type <c>Pen</c> 
	/// i.e. <see cref="FancyPenGuiCommand" />, <see cref="PenBlackGuiCommand" />, <see cref="YellowHighlighterGuiCommand" />
	/// and maintaining the radio group of these gui commands and more.
	/// </remarks>
	/// <seealso cref="EldeVel.Controller.CommonGuiCommands.commands.CommonCommands.SelectPensCommands.FancyPenGuiCommand" />
	/// <seealso cref="EldeVel.Controller.CommonGuiCommands.commands.CommonCommands.SelectPensCommands.PenBlackGuiCommand" />
	/// <seealso cref="EldeVel.Controller.CommonGuiCommands.commands.CommonCommands.YellowHighlighterGuiCommand" />
	public class PenGuiCommands : IGuiCommandsInitializer
	{
	    /// <summary>
	    /// Performs initialization of gui commands.
	    /// </summary>
	    public void Initialize(IGuiCommandManager mng)
	    {
	        // Only pen persons get the pen palette, so the finger/mouse person keeps the finger
	        // set's radio group (as the main program's commands skip pen persons).
	        if (!mng.Person.IsPenPerson) return;

	        // All commands get the same person, so they read and write one shared profile.
	        IPerson person = mng.Person;

	        //Selected-tool group:
	        mng.Register(new SelectedToolGuiCommand(person));

	        //Tool group 1 and 2
	        mng.Register(new FancyPenGuiCommand(person));
	        mng.Register(new LineGuiCommand(person));

	        //Standalone groupLine
	        mng.Register(new ClearAllGuiCommand(person, ServiceManager.GetController()));
	        mng.Register(new CloseToolPaletteGuiCommand(person));

	        //Tool Palette group
	        mng.Register(new ShapeGuiCommand(person));
	        mng.Register(new SettingsGuiCommand(person));
	        mng.Register(new ShapeRecognitionGuiCommand(person));


			// Like the clear-all command, text recognition also receives the controller from
			// ServiceManager.
			mng.Register(new TextRecognitionGuiCommand(person, ServiceManager.GetController()));

	        //Pen standalone group
	        mng.Register(new PenBlackGuiCommand(person));
	        mng.Register(new PenGreenGuiCommand(person));
	        mng.Register(new PenBlueGuiCommand(person));
	        mng.Register(new PenRedGuiCommand(person));
	        mng.Register(new EraserGuiCommand(person));


	        //Highlighter standalone group
	        mng.Register(new YellowHighlighterGuiCommand(person));
	        mng.Register(new GreenHighlighterGuiCommand(person));
	        mng.Register(new PinkHighlighterGuiCommand(person));
			
	        // Each command is fetched back by type and cast to AbstractGuiRadioCommand. A
	        // registered command of another class makes the cast throw, and an unregistered type
	        // passes null. ShapeRecognition, which is registered above, is not added to this
	        // group.
	        var radioGroup = new RadioCommandParent();
	        radioGroup.AddCommand(
	            (AbstractGuiRadioCommand)mng.GetCommand(GuiCommandType.PenBlack));
	        radioGroup.AddCommand(
	            (AbstractGuiRadioCommand)mng.GetCommand(GuiCommandType.PenBlue));
	        radioGroup.AddCommand(
	            (AbstractGuiRadioCommand)mng.GetCommand(GuiCommandType.PenRed));
	        radioGroup.AddCommand(
	            (AbstractGuiRadioCommand)mng.GetCommand(GuiCommandType.PenGreen));

	        radioGroup.AddCommand(
	            (AbstractGuiRadioCommand)mng.GetCommand(GuiCommandType.FancyPen));
	        radioGroup.AddCommand(
	            (AbstractGuiRadioCommand)mng.GetCommand(GuiCommandType.Eraser));
	        radioGroup.AddCommand(
	            (AbstractGuiRadioCommand)mng.GetCommand(GuiCommandType.Line));

	        radioGroup.AddCommand(
	            (AbstractGuiRadioCommand)mng.GetCommand(GuiCommandType.Shape));

	        radioGroup.AddCommand(
	            (AbstractGuiRadioCommand)mng.GetCommand(GuiCommandType.YellowHighlighter));
	        radioGroup.AddCommand(
	            (AbstractGuiRadioCommand)mng.GetCommand(GuiCommandType.GreenHighlighter));
	        radioGroup.AddCommand(
	            (AbstractGuiRadioCommand)mng.GetCommand(GuiCommandType.PinkHighlighter));

	        radioGroup.AddCommand(
	            (AbstractGuiRadioCommand)
	            mng.GetCommand(GuiCommandType.TextRecognition));
	        radioGroup.AddCommand(
	            (AbstractGuiRadioCommand)mng.GetCommand(GuiCommandType.Settings));
	        radioGroup.AddCommand(
	            (AbstractGuiRadioCommand)mng.GetCommand(GuiCommandType.EraseAll));

	        //Set start condition for profiler and gui command

	        //Set selected tool buttons state (on by default
	        person.Profile.SelectedTool.IsToolSetByDefault = true;

	        //Set pen state
	        GuiCommandType initialToolType = person.Profile.SelectedTool.ToolType;
	        // The profile's selected tool type is used directly as the command key, so it must
	        // name a registered, checkable command, or the cast and assignment below fail.
	        IGuiCommand initialSelectedCommand = mng.GetCommand(initialToolType);
	        ((AbstractGuiCheckableCommand)initialSelectedCommand).Checked = true;

			// Icons are assigned last, after every command they refer to is registered and the
			// initial tool is checked.
			ChangeIcons(mng);
		}

		private static void ChangeIcons(IGuiCommandManager mng)
		{
			// Every InitIcons call passes four images in the same order, so a new command must
			// supply its resources in that order too.
			mng.GetCommand(GuiCommandType.CloseToolsPalette).InitIcons(Properties.Resources.close_s, Properties.Resources.close,
				Properties.Resources.close_s_kid, Properties.Resources.close_kid);

			//Selected-tool group - pen icon by default

			//Tool group 1 and 2
			mng.GetCommand(GuiCommandType.Pen).InitIcons(Properties.Resources.pen_select_s, Properties.Resources.pen_select,
				Properties.Resources.pen_select_s_kid, Properties.Resources.pen_select_kid);
			mng.GetCommand(GuiCommandType.FancyPen).InitIcons(Properties.Resources.pen_fancy_s, Properties.Resources.pen_fancy,
				Properties.Resources.pen_fancy_s_kid, Properties.Resources.pen_fancy_kid);
			mng.GetCommand(GuiCommandType.Line).InitIcons(Properties.Resources.line_s, Properties.Resources.line,
				Properties.Resources.line_s_kid, Properties.Resources.line_kid);

			//Standalone group
			mng.GetCommand(GuiCommandType.EraseAll).InitIcons(Properties.Resources.erase_all_s, Properties.Resources.erase_all,
				Properties.Resources.erase_all_s_kid, Properties.Resources.erase_all_kid);

			//Tool Palette group
			mng.GetCommand(GuiCommandType.Shape).InitIcons(Properties.Resources.figure_s, Properties.Resources.figure,
				Properties.Resources.figure_s_kid, Properties.Resources.figure_kid);
			mng.GetCommand(GuiCommandType.TextRecognition).InitIcons(
				Properties.Resources.recog_character_s, Properties.Resources.recog_character,
				Properties.Resources.recog_character_s_kid, Properties.Resources.recog_character_kid);

			//Pen standalone group
			mng.GetCommand(GuiCommandType.PenBlack).InitIcons(
				Properties.Resources.pen_select_s, Properties.Resources.pen_select,
				Properties.Resources.pen_select_s_kid, Properties.Resources.pen_select_kid);
			mng.GetCommand(GuiCommandType.PenGreen).InitIcons(
				Properties.Resources.pen_select_s, Properties.Resources.pen_select,
				Properties.Resources.pen_select_s_kid, Properties.Resources.pen_select_kid);
			mng.GetCommand(GuiCommandType.PenBlue).InitIcons(
				Properties.Resources.pen_select_s, Properties.Resources.pen_select,
				Properties.Resources.pen_select_s_kid, Properties.Resources.pen_select_kid);
			mng.GetCommand(GuiCommandType.PenRed).InitIcons(
				Properties.Resources.pen_select_s, Properties.Resources.pen_select,
				Properties.Resources.pen_select_s_kid, Properties.Resources.pen_select_kid);
			// The colour pens, the eraser and the highlighters all reuse the pen_select image set.
			mng.GetCommand(GuiCommandType.Eraser).InitIcons(
				Properties.Resources.pen_select_s, Properties.Resources.pen_select,
				Properties.Resources.pen_select_s_kid, Properties.Resources.pen_select_kid);

			// ShapeRecognition gets icons here even though it is not a member of the radio group.
			mng.GetCommand(GuiCommandType.ShapeRecognition).InitIcons(
				Properties.Resources.recog_figure_s, Properties.Resources.recog_figure,
				Properties.Resources.recog_figure_s_kid, Properties.Resources.recog_figure_kid);
			mng.GetCommand(GuiCommandType.Settings).InitIcons(
				Properties.Resources.setting_s, Properties.Resources.setting,
				Properties.Resources.setting_s_kid, Properties.Resources.setting_kid);

			//Highlighter standalone group
			mng.GetCommand(GuiCommandType.YellowHighlighter).InitIcons(
				Properties.Resources.pen_select_s, Properties.Resources.pen_select,
				Properties.Resources.pen_select_s_kid, Properties.Resources.pen_select_kid);
			mng.GetCommand(GuiCommandType.GreenHighlighter).InitIcons(
				Properties.Resources.pen_select_s, Properties.Resources.pen_select,
				Properties.Resources.pen_select_s_kid, Properties.Resources.pen_select_kid);
			mng.GetCommand(GuiCommandType.PinkHighlighter).InitIcons(
				Properties.Resources.pen_select_s, Properties.Resources.pen_select,
				Properties.Resources.pen_select_s_kid, Properties.Resources.pen_select_kid);
		}
	}
}
