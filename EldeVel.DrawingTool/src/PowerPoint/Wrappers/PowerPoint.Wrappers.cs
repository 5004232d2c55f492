using System;
using System.Reflection;
namespace EldeVel.DrawingTool.PowerPoint.Wrappers
{
	/// <summary>
	/// Wrapper for the POWERPNT.SlideShowWindows class.
	/// </summary>
	internal sealed class SlideShowWindows : Collection
	{
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the SlideShowWindows class.
		/// </summary>
		/// <param name="pCOMObj">The SlideShowWindows object to wrap.</param>
		public SlideShowWindows(Object pCOMObj) : base(pCOMObj) { }
		#endregion //Constructors

		#region Indexers
		/// <summary>
		/// Gets a SlideShowWindow instance from the collection.
		/// </summary>
		public SlideShowWindow this[int pIndex]
		{
			get
			{
				Object COMObj = m_COMObjType.InvokeMember("Item",  BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.Public, null, m_COMObj, new object[1] {pIndex});
				return COMObj == null ? null : new SlideShowWindow(COMObj);
			}
		}
		#endregion // Indexers
	}
}
