using System.Windows.Forms;
using EldeVel.Localization;

namespace EldeVel.Utility
{
	/// <summary>
	/// Member names are the identifiers, and values follow declaration order with no explicit
	/// numbers, so inserting or reordering members shifts every later value wherever those numbers
	/// are stored or compared.
	/// </summary>
	public enum CommandName
	{
		ChangePropertiesCommand,
		ChangeSelectionLockModeCommand,
		ChangeSelectionOrderCommand,
		ChangeShadeCommand,
		CheckSpellingCommand,
		CloneCommand,
		CreateAutoShapeTextCommand,
		CreateChildCommand,
		CreateChildsCommand,
		CreateEraserCommand,
		CreateHighliterCommand,
		CreateLineCommand,
		CreatePenCommand,
		CreateTextCommand,
		CreateTextImmediatelyCommand,
		DeleteAllChildrenCommand,
		DeleteSelectionCommand,
		DisplayAllShade,
		EditAutoShapeText,
		EditTextCommand,
		FlipHorizontalCommand,
		FlipVerticalCommand,
		GroupSelectionCommand,
		ModifyLinkCommand,
		ModifyPageCommand,
		MoveLineEndCommand,
		MoveLineStartCommand,
		MoveSelectionCommand,
		RecognizeSelectionCommand,
		DTRecognizeSelectionCommand,
		RotateAllCommand,
		RotateCommand,
		SizeAllHeightCommand,
		SizeAllWidthCommand,
		SizeAllWidthHeightCommand,
		SizeHeightCommand,
		SizeWidthCommand,
		SizeWidthHeightCommand,
		UngroupSelectionCommand,
		UnlockAll,
		CreateVideoCommand,
		CreateFlashCommand,
		ManipulateSelectionCommand,
	}

	/// <summary>
	/// Only two styles exist; code that branches on CommandStyle can treat anything not FreeRate as
	/// FixedRate.
	/// </summary>
	public enum CommandStyle
	{
		FreeRate,
		FixedRate,
	};
}
