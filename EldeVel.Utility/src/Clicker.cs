/*
 * Passes a click seen by a full-screen form or toolbar on to whoever listens, such as a text box
 * being edited that ends editing when the click falls outside it. The form keeps it in its Tag.
 */
using System.Drawing;

namespace EldeVel.Utility
{
	public delegate void FormClickHandler(object pSender, Point pPoint);

	public class Clicker
	{
		public event FormClickHandler FormClick;

		/// <summary>
		/// pPoint is in screen coordinates.
		/// </summary>
		public void Do(object pSender, Point pPoint)
		{
			FormClickHandler handler = FormClick;
			if (handler != null)
				handler(pSender, pPoint);
		}
	}
}
