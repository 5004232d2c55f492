/*
 * Terminating handler that carries the localized out-of-memory text, logging it and exiting
 * without a dialog.
 */
using System;

using EldeVel.Localization;

namespace EldeVel.Utility.ExceptionHandling
{
	/// <summary>
	/// Handles an <see cref="OutOfMemoryException"/>.
	/// </summary>
	class OutOfMemoryFatalExceptionHandler : TerminateFatalExceptionHandler
	{
		#region Methods

		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="OutOfMemoryFatalExceptionHandler"/> class.
		/// </summary>
		public OutOfMemoryFatalExceptionHandler() :
			base (Locale.FatalOutOfMemory)
		{
		}

		/// <summary>
		/// Passes false, so no message box is shown; the base logs and exits.
		/// </summary>
		public override void HandleException(Exception ex)
		{
			HandleException(ex, false);
		}
		#endregion
	}
}
