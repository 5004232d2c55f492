/*
 * A single shared WinForms timer that writes a recovery copy of the controller's document on each
 * tick, as long as the document has unsaved changes and recovery is enabled in the configuration.
 * The instance is created on first use by the static methods. SetController must be called before
 * the timer ticks, because OnTick reads the controller directly. During a save the timer is
 * stopped and a flag blocks re-entry, and it is restarted afterwards.
 */
using System;
using System.Windows.Forms;
using EldeVel.Configuration;
using EldeVel.Model.Interface;
using CommonConfiguration;

namespace EldeVel
{
	internal sealed class RecoveryTimer :  System.Windows.Forms.Timer
	{
		private static RecoveryTimer m_Instance;
		private IController m_Controller;
		/// <summary>
		/// Set while a recovery save runs, so any tick raised during it returns at once.
		/// </summary>
		private static bool m_SavingRecovery;

		// ------------------------------------------------------------------------- 
		private RecoveryTimer(): base()
		{}

		// ------------------------------------------------------------------------- 
		private static RecoveryTimer Instance
		{
			get
			{
				// Created on first access from any of the static methods.
				if ( m_Instance == null )
					m_Instance = new RecoveryTimer();

				return m_Instance;
			}
		}

		// -------------------------------------------------------------------------
		public static void SetController(IController pController)
		{
			if ( Instance != null )
				Instance.m_Controller = pController;
		}

		// -------------------------------------------------------------------------  
		public static void SetTimerInterval(int interval)
		{
			// The timer is restarted only when recovery is enabled, so changing the interval can
			// leave it stopped.
			if ( Instance != null )
			{
				StopTimer();
				Instance.Interval = interval;
				StartTimer();
			}
		}

		// ------------------------------------------------------------------------- 
		public static void StartTimer()
		{
			// Start is skipped while recovery is turned off in the configuration.
			if (Instance != null && EBConfigManager.Instance().GetProperties().CreateRecovery)
				Instance.Start();
		}

		// ------------------------------------------------------------------------- 
		public static void StopTimer()
		{
			if ( Instance != null )
				Instance.Stop();
		}

		// ------------------------------------------------------------------------- 
		protected override void OnTick(EventArgs e)
		{
			base.OnTick (e);

			if (m_SavingRecovery)
				return;

			// A save happens only when the document has unsaved changes and recovery is still
			// enabled.
			if (!Instance.m_Controller.GetDocument().FileSaved && EBConfigManager.Instance().GetProperties().CreateRecovery)
			{
				StopTimer();
				m_SavingRecovery = true;
				try
				{
					// The save works on a clone, which is disposed afterwards even if saving
					// throws.
					Model.Document doc = Instance.m_Controller.GetDocument().Clone();
					if (doc != null)
					{
						try
						{
							FileOperation.SaveRecovery(doc);
						}
						finally
						{
							doc.Dispose();
						}
					}
				}
				finally
				{
					// The flag is cleared and the timer restarted even if cloning or saving
					// throws.
					m_SavingRecovery = false;
					StartTimer();
				}
			}
		}		
	}
}
