/*
 * Entry point: it sets up file logging, runs one full preload synchronously on the main thread,
 * then flushes Trace, and any exception escaping that sequence is logged as an unexpected error.
 */
using System;
using System.Diagnostics;
using EldeVel.Utility.Logger;

namespace PreLoader
{
  static class Program
  {
    /// <summary>
    /// Der Haupteinstiegspunkt für die Anwendung.
    /// </summary>
    [STAThread]
    static void Main()
    {
      try
      {
        #region setup logging
        InitializeLogging();
        #endregion

        PreLoader testPreLoader = new PreLoader();
        testPreLoader.LoadAssemblies();

        Trace.Flush();

      }
      catch (Exception e)
      {                
        EldeVelLogManager.Logger.LogError("Unexpected exception:");
        PreloaderTrace.TraceError(e);
        EldeVelLogManager.Logger.LogError("Program interrupted");
      }
    }

    #region logging initialisation
    /// <summary>
    /// Initializes the logging.
    /// </summary>
    private static void InitializeLogging()
    {
      // Assigned first because the preload and the catch in Main both log through this shared
      // instance.
      EldeVelLogManager.Logger = new EldeVelFileLogger();
      EldeVelLogManager.Logger.Initialize("PreLoader.log");
      EldeVelLogManager.Logger.CurLogLevel = EldeVelLoggerTools.GetDefaultLogLevel();
    }
    #endregion
  }
}
