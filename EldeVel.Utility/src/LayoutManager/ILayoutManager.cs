using System;
using System.Windows.Forms;

namespace EldeVel.Utility.LayoutManager
{
	/// <summary>
	/// Base interface for layout manager. The layout manager handles
	/// calculating the layout of each screen. 
	/// </summary>
    public interface ILayoutManager
    {
        /// <summary>
        /// The message is passed by reference so the handler can alter it; the Boolean result
        /// reports handling.
        /// </summary>
        Boolean HandleMessage(ref Message pMessage);
    }
}
