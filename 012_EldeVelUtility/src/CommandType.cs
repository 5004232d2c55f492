namespace EldeVel.Utility
{
	/// <summary>
	/// Members take implicit values from zero in declaration order, so inserting or reordering
	/// changes the numbers of every later member.
	/// </summary>
	public enum CommandType
	{
		CreateChild,
		CreateChildImmediately,
		CloneSelection,
		DeleteSelection,
		DeleteAllChildren,
		DisplayAllShade,
		GroupSelection,
		ScaleAllWidthHeight,
		ScaleAllHeight,
		ScaleAllWidth,
		RotateAll,
		MoveLineStart,
		MoveLineEnd,
		MoveSelection,
		ScaleWidthHeight,
		ScaleHeight,
		ScaleWidth,
		Rotate,
		RecognizeSelection,
		DTRecognizeSelection,
		CheckSpelling,
		ModChangeProperties,
		ModifyLink,
		SelectionBringToFront,
		SelectionSendToBack,
		SelectionBringForward,
		SelectionSendBackward,
		SelectionFlipHorizontal,
		SelectionFlipVertical,
		SelectionChangeLockMode,
		SelectionChangeShadeType,
		EditText,
		ModifyPage,
		UngroupSelection,
		UnlockAll,
		AutoShapeText,
		EditAutoShapeText,
		ManipulateSelection
	}
}
