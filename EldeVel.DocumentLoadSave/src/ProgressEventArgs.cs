using System;

namespace EldeVel.DocumentLoadSave
{
    /// <summary>
    /// Progess event argument
    /// </summary>
    public sealed class ProgressEventArgs : EventArgs
    {
        /// <summary>
        /// The value is passed through unchanged; the range is whatever the caller supplies.
        /// </summary>
        private readonly int m_progress;

        /// <summary>
        /// Construct the event argument
        /// </summary>
        /// <param name="pProgress">Progress complete</param>
        public ProgressEventArgs(int pProgress)
        {
            m_progress = pProgress;
        }

        /// <summary>
        /// Get the progress
        /// </summary>
        public int Progress
        {
            get { return m_progress; }
        }
    }
}
