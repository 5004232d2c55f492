namespace EldeVel.Model.Profiler
{
    using System.Collections.Generic;
    using System.Drawing;
    using EldeVel.Model.Visitors;

    /// <summary>
    /// Pen profile.
    /// </summary>
    public sealed class BlackPenProfile : AbstractPenProfiler
    {
        #region Constructors

        /// <summary>
        ///  Initializes a new instance of the <see cref="BlackPenProfile"/> class.
        /// </summary>
        public BlackPenProfile()
        {
            this.DefaultColor = Color.FromArgb(0, 0, 0);
        }

        #endregion

        #region Methods (2)

        /// <summary>
        /// Creates a new instance of object of type <see cref="BlackPenProfile"/>
        /// with copied data from this one.
        /// </summary>
        /// <returns>The copy of current instance.</returns>
        public override object Clone()
        {
            // A new BlackPenProfile sets DefaultColor to black in its constructor, then CloneTo
            // copies this profile's data over it.
            BlackPenProfile ppp = new BlackPenProfile();
            this.CloneTo(ppp);
            return ppp;
        }

        /// <summary>
        /// Gets the default set of profile's properties.
        /// </summary>
        /// <returns>list of default properties.</returns>
        public override List<Property.AbstractPropertySet> GetDefaultValues()
        {
            // The defaults come from the shared pen-profile helper, with black as the colour.
            return this.GetDefaultValues(this.DefaultColor);
        }

        #endregion Methods
    }
}
