/*
 * Lets a profiler carry a pen profiler: assigning PenProfile stores it and then calls the virtual
 * OnPenChanged hook, which is empty here and which subclasses may override.
 */
namespace EldeVel.Model.Profiler
{
    public abstract class PenBasedProfiler : AbstractProfiler
    {
        #region Fields (1) 

        private AbstractPenProfiler m_penProfiler = null;

        #endregion Fields 

        #region Properties (1) 

        public AbstractPenProfiler PenProfile 
        {
            get
            {
                return m_penProfiler;
            }

            set
            {
                m_penProfiler = value;
                OnPenChanged();
            }
        }

        #endregion Properties 
        #region Methods (3) 

        // Public Methods (1) 

        public virtual void OnPenChanged() 
        { 
        }

        // Protected Methods (1) 

        protected override void CloneTo(AbstractProfiler pProfiler)
        {
            base.CloneTo(pProfiler);
            // The copy's pen is set through the property, so the copy's OnPenChanged runs; a
            // target that is not pen-based keeps only the base copy.
            if (pProfiler is PenBasedProfiler)
                ((PenBasedProfiler)pProfiler).PenProfile = this.PenProfile;
        }

        #endregion Methods 
    }
}
