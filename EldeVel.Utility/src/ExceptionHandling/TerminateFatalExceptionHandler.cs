/*
 * Handles fatal errors: optionally shows a message box, then logs the message with the exception,
 * then ends the process with exit code 1. The message is the localized FatalUnrecoverable text
 * unless a derived class passes its own. Any failure while showing or logging is swallowed, so the
 * exit always runs.
 */
using System;

using EldeVel.Utility.Logger;

using EldeVel.Localization;

namespace EldeVel.Utility.ExceptionHandling
{
	/// <summary>
	/// Handles a fatal exception by terminating the process.
	/// </summary>
	class TerminateFatalExceptionHandler : IFatalExceptionHandler
	{
		#region Fields
		/// <summary>
		/// Same text for the dialog and the log entry; it is set once in the constructor.
		/// </summary>
		private string displayMessage;
		#endregion

		#region Methods
		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="TerminateFatalExceptionHandler"/> class.
		/// </summary>
		public TerminateFatalExceptionHandler()
		{
			this.displayMessage = Locale.FatalUnrecoverable;
		}

		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="TerminateFatalExceptionHandler"/> class.
		/// </summary>
		/// <param name="message">The message.</param>
		public TerminateFatalExceptionHandler(string message)
		{
			this.displayMessage = message;
		}

		/// <summary>
		/// Handles the specified exception by logging and then terminating the process.
		/// </summary>
		/// <param name="ex">The exception.</param>
		public virtual void HandleException(Exception ex)
		{
			// The one-argument form never shows a dialog; it only logs and exits.
			HandleException(ex, false);
		}

		/// <summary>
		/// Handles the specified exception by displaying an error message 
		/// dialog, logging, and then terminating the process.
		/// </summary>
		/// <param name="ex">The exception.</param>
		/// <param name="showError">show error on dialog</param>
		public void HandleException(Exception ex, bool showError)
		{
			// Showing and logging sit in one try, so a failing dialog also skips the log, but the
			// exit still runs.
			try
			{
				if (showError)
				{
					MessageBox.ShowOKError(this.displayMessage);
				}

				// Log the exception.
				EldeVelLogManager.Logger.LogError(this.displayMessage, ex);
			}
			catch (Exception)
			{
				// Do nothing as we're terminating the process anyway.
			}

			// Terminate the process.
			Environment.Exit(1);
		}
		#endregion
	}
}
