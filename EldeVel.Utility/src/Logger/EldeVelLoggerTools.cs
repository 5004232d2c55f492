namespace EldeVel.Utility.Logger
{
    public static class EldeVelLoggerTools
    {
        /// <summary>
        /// Level 4 (every message) when logs are wanted, otherwise 0 (none).
        /// </summary>
        public static uint GetDefaultLogLevel()
        {
            return EldeVelLogManager.NeedLogs ? 4u : 0u;
        }
    }
}
