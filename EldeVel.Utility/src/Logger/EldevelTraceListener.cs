using System.Diagnostics;

namespace EldeVel.Utility.Logger
{
    /// <summary>
    /// Trace listener that writes the log text into the file that EldeVelFileLogger names.
    /// </summary>
    internal class EldevelTraceListener : TextWriterTraceListener
    {
        public EldevelTraceListener(string pFileName)
            : base(pFileName)
        {
        }
    }
}
