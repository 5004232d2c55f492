namespace EldeVel.Utility.LayoutManager
{
	/// <summary>
	/// Defines the type of window. Used by the layout manager
	/// </summary>
	public enum LayoutWindowType
	{
		/// <summary>
		/// Values are explicit, so they stay fixed when members are reordered. HiddenAppWindow is
		/// -1, kept apart from the numbered windows starting at Parent as zero.
		/// </summary>
		Parent=0,
		Magnifier=1,
		SpotLight=2,
		ScreenShade=3,
		ToolPalette=4,
		Settings=5,
		About=6,
		Recorder=7,
		SpotlightSelectMonitor=8,
		RecorderSelectMonitor=9,
		RecognitionForm=10,
		HiddenAppWindow=-1,
		All = 11,
		WhiteBoard = 12,
		Hidden = HiddenAppWindow,
		InkRecognition = RecognitionForm,
		Main = Parent,
		ToolPaletteForm = ToolPalette,
	}
}
