using System.Windows.Forms;

namespace EldeVel.Model.Interface
{
	/// <summary>
	/// MouseListener interface provides action interpretation according to mouse state when Ui is concerned.
	/// It holds only mouse actions and Drawing Viewport's width and height;
	/// </summary>
	/// <remarks>They must be implemented if a new tool is needed.</remarks>
	public interface IMouseListener
	{
		/// <summary>
		/// Track mouse position changes. Gives mouse point coordinates,Mouse button, Shift Key, Alt Key, Ctrl Key states over MainForm  and current Drawing Viewport
		/// </summary>
		void OnMouseMove(float x, float y, MouseButtons mb, bool shiftKey, bool altKey, bool ctrlKey, IView view);

		/// <summary>
		/// Interpretes mouse down state
		/// </summary>
		void OnMouseDown(float x, float y, MouseButtons mb, bool shiftKey, bool altKey, bool ctrlKey);

		/// <summary>
		/// Interpretes mouse up state
		/// </summary>
		void OnMouseUP(float x, float y, MouseButtons mb, bool shiftKey, bool altKey, bool ctrlKey);
		
		/// <summary>
		/// Interpretes mouse double click state
		/// </summary>
		void OnDoubleClick ();
	}
}
