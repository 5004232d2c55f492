using System;
using System.Reflection;
namespace EldeVel.DrawingTool.PowerPoint.Wrappers
{
#region Other Members
	/// <summary>
	/// Wrapper for the POWERPNT.SlideShowSettings class.
	/// </summary>
	internal sealed class SlideShowSettings : ComClassWrapper
	{
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the SlideShowSettings class.
		/// </summary>
		/// <param name="pCOMObj">The SlideShowSettings object to wrap.</param>
		public SlideShowSettings(Object pCOMObj) : base(pCOMObj) { }
		#endregion //Constructors

		#region Methods
		/// <summary>
		/// Starts a slide show.
		/// </summary>
		/// <returns>A SlideShowWindow instance.</returns>
		public SlideShowWindow Run()
		{
			Object COMObj = m_COMObjType.InvokeMember("Run",  BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.Public, null, m_COMObj, null);
			return COMObj == null ? null : new SlideShowWindow(COMObj);
		}
		#endregion // Methods
	}
	/// <summary>
	/// Wrapper for the POWERPNT.View class.
	/// </summary>
	internal sealed class View : ComClassWrapper
	{
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the View class.
		/// </summary>
		/// <param name="pCOMObj">The View object to wrap.</param>
		public View(Object pCOMObj) : base(pCOMObj) { }
		#endregion // Constructors

		#region Properties

		/// <summary>
		/// Gets the slide.
		/// </summary>
		public Slide Slide
		{
			get
			{
				Object COMObj = m_COMObjType.InvokeMember("Slide",  BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.Public, null, m_COMObj, null);
				return COMObj == null ? null : new Slide(COMObj);
			}
		}

		/// <summary>
		/// Gets the type of PpViewType.
		/// </summary>
		public PpViewType Type
		{
			get
			{
				Object COMObj = m_COMObjType.InvokeMember("Type",  BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.Public, null, m_COMObj, null);
				return Enum.IsDefined(typeof(PpViewType), COMObj) ? (PpViewType)COMObj : default(PpViewType);
			}
		}
		#endregion // Properties
	}
#endregion // Other Members
}
