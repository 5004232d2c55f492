namespace EldeVel.Model.Drawn
{
    using System;

    using EldeVel.Model.Interface;
    using EldeVel.Model.Property;
    using EldeVel.Utility;

    /// <summary>
    /// Simple, disappearing in time Pen.
    /// </summary>
    public sealed class FaderPen : BaseMarker, IAnimated
    {
        #region Constants (2)

        /// <summary>
        /// Disappear animation duration.
        /// </summary>
        private const int DisappearMilliseconds = 3000;

        /// <summary>
        /// Timeout before the symbol disappears.
        /// </summary>
        private const int TimeoutMilliseconds = 10000;

        #endregion Constants

        #region Fields (5)

        /// <summary>
        /// Animation start time
        /// </summary>
        private DateTime m_animationStartTime;

        /// <summary>
        /// Transparency at the start of the animation.
        /// </summary>
        private float m_initialTransparency;

        /// <summary>
        /// Animation in progress flag.
        /// </summary>
        private bool m_isAnimationInProgress;

        /// <summary>
        /// Created flag.
        /// </summary>
        private bool m_isCreated;

        /// <summary>
        /// Last animated time.
        /// </summary>
        private DateTime m_lastAnimatedTime;

        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the <see cref="FaderPen" /> class.
        /// </summary>
        public FaderPen()
        {
            // Fading only starts once MarkCreated has been called; until then Animate returns
            // false without touching transparency.
            this.m_isAnimationInProgress = false;
        }

        #endregion Constructors

        #region Properties (2)

        /// <summary>
        /// Gets a value indicating whether this instance of drawn 
        /// object can be paused.
        /// </summary>
        /// <value><c>true</c> if this instance of drawn object can be paused; otherwise, <c>false</c>.</value>
        public bool CanBePaused
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Gets a value indicating whether this instance of drawn object is animated.
        /// </summary>
        /// <value><c>true</c> if this instance of drawn object is animated; otherwise, <c>false</c>.</value>
        public bool IsAnimated
        {
            get
            {
                return true;
            }
        }

        #endregion Properties

        #region Methods (3)

        /// <summary>
        /// Animates this instance of drawn object.
        /// </summary>
        /// <param name="animationTimer">Animation timer
        /// that is servicing all animated drawn objects.</param>
        /// <returns><c>true</c> if the pen is fading or has been queued for removal;
        /// otherwise, <c>false</c>.</returns>
        public bool Animate(IAnimationTimer animationTimer)
        {
            // A pen that is still being drawn is never timed, so the timeout counts from the first
            // Animate call after MarkCreated, not from construction.
            if (!this.m_isCreated)
            {
                return false;
            }

            DateTime currentTime = DateTime.Now;
            // This cast assumes the Transparency property is always present and holds a
            // TransparencyPropertyValue; otherwise it throws.
            var t = (TransparencyPropertyValue)this.Properties[PropertyTypes.Transparency];

            if (this.m_isAnimationInProgress)
            {
                // Calls closer than 100 ms to the previous step are skipped and report no change,
                // which limits repaints to roughly ten per second.
                if ((currentTime - this.m_lastAnimatedTime).TotalMilliseconds < 100)
                {
                    return false;
                }
            }
            else
            {
                this.m_animationStartTime = currentTime;
                this.m_isAnimationInProgress = true;
                // The starting transparency is captured once, so the fade always runs from that
                // level up to 255.
                this.m_initialTransparency = t.Transparency;
            }

            this.m_lastAnimatedTime = currentTime;

            TimeSpan timeout = TimeSpan.FromMilliseconds(FaderPen.TimeoutMilliseconds);
            TimeSpan disappear = TimeSpan.FromMilliseconds(FaderPen.DisappearMilliseconds);
            TimeSpan span = currentTime - this.m_animationStartTime;

            // For the first 10 s nothing changes. From 10 s to 13 s transparency rises linearly,
            // and after 13 s the pen is queued for removal.
            if (span > timeout)
            {
                TimeSpan tsDisappear = span - timeout;
                if (tsDisappear > disappear)
                {
                    animationTimer.AddToRemoveList(this);
                }
                else
                {
                    // For example, starting at 55, the step is (255 - 55) / 3000 ≈ 0.0667 per ms.
                    // At 1500 ms into the fade the value is 55 + 100 = 155.
                    float valuePerMilliSecond = ((float)(255.0f - this.m_initialTransparency) / (float)FaderPen.DisappearMilliseconds);
                    int newTransparency = (int)(this.m_initialTransparency + (valuePerMilliSecond * tsDisappear.TotalMilliseconds));
                    t.Transparency = newTransparency;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Clones this instance of object.
        /// </summary>
        /// <returns>Returns copy of this instance of object.</returns>
        public FaderPen Clone()
        {
            return (FaderPen)this.CloneInternal();
        }
        
        /// <summary>
        /// Marks that pen is created.
        /// </summary>
        public void MarkCreated()
        {
            this.m_isCreated = true;
        }

        /// <summary>
        /// Clones this instance of object.
        /// </summary>
        /// <returns>Returns copy of this instance of object.</returns>
        protected override object CloneInternal()
        {
            // The clone is a new, unmarked pen with a copy of the points and properties, so it
            // will not fade until MarkCreated is called on it.
            FaderPen rp = new FaderPen();
            CopyTo(rp);
            return rp;
        }

        #endregion Methods
    }
}
