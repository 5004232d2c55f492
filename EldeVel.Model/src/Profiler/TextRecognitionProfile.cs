namespace EldeVel.Model.Profiler
{
    using System.Collections.Generic;

    using EldeVel.Model.Property;
    using EldeVel.Utility;

    /// <summary>
    /// Profile for text recognition engine
    /// </summary>
    public class TextRecognitionProfile : AbstractProfiler
    {
        #region Properties (2)

        /// <summary>
        /// Gets or sets type of Text Recognition Language
        /// </summary>
        public int LanguageId
        {
            get
            {
                // Both settings live in the first property set, this[0]; the cast requires
                // Language to hold an int.
                return (int)this[0][PropertyTypes.Language].Value;
            }

            set
            {
                this[0][PropertyTypes.Language].Value = value;
            }
        }

        /// <summary>
        /// Gets or sets the font family used for recognized text
        /// </summary>
        public string FontFamily
        {
            get
            {
                return (string)this[0][PropertyTypes.FontFamily].Value;
            }

            set
            {
                this[0][PropertyTypes.FontFamily].Value = value;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Creates a new instance of object of type <see cref="TextRecognitionProfile"/>
        /// with copied data from this one.
        /// </summary>
        /// <returns>The copy of current instance.</returns>
        public override object Clone()
        {
            TextRecognitionProfile trp = new TextRecognitionProfile();
            this.CloneTo(trp);
            return trp;
        }

        /// <summary>
        /// Gets the default set of profile's properties.
        /// </summary>
        /// <returns>
        /// list of default properties.
        /// </returns>
        public override List<AbstractPropertySet> GetDefaultValues()
        {
            List<AbstractPropertySet> result = new List<AbstractPropertySet>();

            AbstractPropertySet defaults = new AbstractPropertySet();
            defaults.Add(PropertyTypes.FontFamily, new FontFamilyPropertyValue("Times New Roman"));
            // 1033 is the Windows locale identifier for English (United States).
            defaults.Add(PropertyTypes.Language, new LanguageIdPropertyValue(1033));

            // Exactly one set is returned, which is the index 0 the properties read from.
            result.Add(defaults);

            return result;
        }

        #endregion Methods
    }
}
