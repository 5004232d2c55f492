/*
 * Writes an exception's message and stack trace to the shared logger as error entries, framed by
 * blank entries, with Trace.IndentLevel set to zero meanwhile and restored afterwards.
 */
using System;
using System.Diagnostics;
using EldeVel.Utility.Logger;

namespace PreLoader
{
  static class PreloaderTrace
  {
    public static void TraceError(Exception e)
    {
      int saveIndent = Trace.IndentLevel;
      Trace.IndentLevel = 0;
      try
      {
        EldeVelLogManager.Logger.LogError(String.Empty);
        EldeVelLogManager.Logger.LogError(e.Message);
        EldeVelLogManager.Logger.LogError(Environment.NewLine + e.StackTrace);
        EldeVelLogManager.Logger.LogError(String.Empty);
      }
      finally
      {
        Trace.IndentLevel = saveIndent;
      }
    }

  }
}
