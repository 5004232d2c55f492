using System;
using System.Drawing;

using EldeVel.Model;

namespace EldeVel.DocumentLoadSave.Exceptions
{
    #region class MediaObjectBuildFailedException

    /// <summary>
    /// Exception thrown when we are unable to create media object
    /// </summary>
    public sealed class MediaObjectBuildFailedException : Exception
    {
        #region MediaObjectBuildFailedException

        /// <summary>
        /// Initializes a new instance of the MediaObjectBuildFailedException class.
        /// </summary>
        /// <param name="pMessage"> Message. </param>
        /// <param name="pInnerException"> Inner exception. </param>
        public MediaObjectBuildFailedException(
            string pMessage,
            Exception pInnerException,
            BGPageSource pPageSource,
            PointF pLocation
        )
            : base(pMessage, pInnerException)
        {
            // store args
            m_PageSource = pPageSource;
            // The page source and location are kept so handlers can tell which media object could
            // not be built and where.
            m_Location = pLocation;
        }

        #endregion MediaObjectBuildFailedException

        #region Properties

        public BGPageSource PageSource
        {
            get { return m_PageSource; }
        }

        public PointF Location
        {
            get { return m_Location; }
        }

        #endregion Properties

        #region Member vars

        private readonly BGPageSource m_PageSource;
        private readonly PointF m_Location;

        #endregion Member vars
    }

    #endregion class MediaObjectBuildFailedException
}
