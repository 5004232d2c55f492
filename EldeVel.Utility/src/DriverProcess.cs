/*
 * Starts the helper processes that the program runs beside it (such as the tray application) and
 * stops the ones it started. A process already running under the same name is left as it is.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

using EldeVel.Utility.Logger;

namespace EldeVel.Utility
{
	public class DriverProcess
	{
		private class SupportedProcess
		{
			public string Name, Path, Arguments;
			public bool Hidden;
			public Process Started;
		}

		private readonly List<SupportedProcess> m_Processes = new List<SupportedProcess>();

		public void AddSupportedProcess(string pName, string pPath, string pArguments, bool pHidden)
		{
			m_Processes.Add(new SupportedProcess { Name = pName, Path = pPath, Arguments = pArguments, Hidden = pHidden });
		}

		/// <summary>
		/// pRestart first stops what this instance started, so each process starts afresh.
		/// </summary>
		public void Start(bool pRestart = true)
		{
			if (pRestart)
				Stop();
			foreach (SupportedProcess p in m_Processes)
			{
				if (Process.GetProcessesByName(Path.GetFileNameWithoutExtension(p.Name)).Length > 0)
					continue;
				try
				{
					ProcessStartInfo info = new ProcessStartInfo(p.Path, p.Arguments) { UseShellExecute = false };
					if (p.Hidden)
					{
						info.CreateNoWindow = true;
						info.WindowStyle = ProcessWindowStyle.Hidden;
					}
					p.Started = Process.Start(info);
				}
				catch (Exception ex)
				{
					EldeVelLogManager.Logger.LogError("Driver process could not be started: " + p.Path, ex);
				}
			}
		}

		public void Stop()
		{
			foreach (SupportedProcess p in m_Processes)
			{
				if (p.Started == null)
					continue;
				try
				{
					if (!p.Started.HasExited)
					{
						p.Started.CloseMainWindow();
						if (!p.Started.WaitForExit(2000))
							p.Started.Kill();
					}
				}
				catch (InvalidOperationException)
				{
					// The process ended meanwhile.
				}
				p.Started.Dispose();
				p.Started = null;
			}
		}
	}
}
