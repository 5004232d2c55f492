/*
 * Unsigned codes that match the U4 fields of PBObjStroke.
 */
namespace EldeVel.DocumentLoadSave.DocumentBuilder.Bin.IPS
{
	public enum ToolType: uint
	{
		PB_OBJ_DRAW_PCMARKER			= 1,
		PB_OBJ_DRAW_PCERASER			= 2,
		/// <summary>
		/// 4096 + 1 gives 4097, which is the marker value 1 with bit 4096 added.
		/// </summary>
		PB_OBJ_DRAW_PCMARKER_HIGHLIGHT	= 4096 + 1
	}

	public enum	Tool: uint
	{
		PB_OBJ_MARKER_BLACK		= 1,
		PB_OBJ_MARKER_RED		= 2,
		PB_OBJ_MARKER_BLUE		= 3,
		PB_OBJ_MARKER_GREEN		= 4,
		PB_OBJ_MARKER_ERASER	= 5,
	}
}
