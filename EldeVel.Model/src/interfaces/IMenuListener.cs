namespace EldeVel.Model.interfaces
{
	/// <summary>
	/// Provides interface to menu status bar panel layout, where 'x,y' coordinates are given as parameters
	/// It also contains zoom command
	/// </summary>
	/// <remarks>They must be implemented if a new tool is needed.</remarks>
	public interface IMenuListener
	{
		///<summary>
		///Sets the mouse x,y coordinates on the status bar indicator
		///</summary>
		///<param name="x"> x point </param>
		///<param name="y"> y point </param>
		void UpdateStatusBarPanel(int x, int y);

		///<summary>
		///Change zoom with the given value.
		///<param name="newZoom"> new zoom value </param>
		///</summary>
		void ZoomChanged(int newZoom);
	}
}
