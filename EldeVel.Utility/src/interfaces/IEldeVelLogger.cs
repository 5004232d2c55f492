/*
 * Disposable logging contract: initialization with or without a name, a settable numeric log
 * level, and one method per severity, with LogError optionally taking an exception.
 */
using System;

namespace EldeVel.Utility.interfaces
{
    public interface IEldeVelLogger : IDisposable
    {
        bool IsInitialized { get; }
        uint CurLogLevel { get; set; }

        void Initialize();
        void Initialize(String pName);
        void Uninitialize();
		
        void LogInfo(String pMessage);
        void LogDebug(String pMessage);
        void LogWarning(String pMessage);
        void LogError(String pMessage);
        void LogError(String pMessage, Exception pEx);
    }
}
