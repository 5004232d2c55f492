/*
 * Presents a menu profile as two typed flags stored in the profiler's first property set.
 * IsGeneral and IsSmall read and write that set through the untyped Value. IsDefaultGeneral and
 * IsDefaultSmall supply the values that GetDefaultValues starts from, and Clone carries them over.
 */
using System.Collections.Generic;
using EldeVel.Model.Profiler;
using EldeVel.Utility;

namespace EldeVel.Model.Property
{
    /// <summary>
    /// Implements strict profiler that wrap settings of the Menu.
    /// </summary>
    public class SettingsOfMenuProfile : AbstractProfiler
    {
        #region Implementation of IProfiler
        // Variables that determine default values of the profiler.
        public bool IsDefaultGeneral { get; set; }
        public bool IsDefaultSmall { get; set; }

        // Properties of strict profiler.
        public bool IsGeneral
        {
            get
            {
                var set = this[0];
                // The cast throws InvalidCastException unless the stored value is a boxed bool.
                return (bool)set[PropertyTypes.IsGeneral].Value;
            }
            set
            {
                var set = this[0];
                set[PropertyTypes.IsGeneral].Value = value;
            }
        }
        public bool IsSmall 
        { 
            get
            {
                var set = this[0];
                return (bool)set[PropertyTypes.IsSmall].Value;
            }
            set
            {
                var set = this[0];
                set[PropertyTypes.IsSmall].Value = value;
            }
        }

        /// <summary>
        /// Creates a copy of the profiler.
        /// </summary>
        /// <returns>New profiler.</returns>
        public override object Clone()
        {
            // The default flags are copied first, and SetProfiles then takes the profile data from
            // this instance.
            var clone = new SettingsOfMenuProfile { IsDefaultGeneral = IsDefaultGeneral, IsDefaultSmall = IsDefaultSmall };
            clone.SetProfiles(this);
            return clone;
        }
        public override List<AbstractPropertySet> GetDefaultValues()
        {
            var retVal = new List<AbstractPropertySet>();

            // New value objects are built on every call, from the default flags as they stand at
            // that moment.
            var set = new AbstractPropertySet
            {
                { PropertyTypes.IsSmall, new SimplePropertyValue<bool>(IsDefaultSmall) },
                { PropertyTypes.IsGeneral, new SimplePropertyValue<bool>(IsDefaultGeneral) }      
            };

            retVal.Add(set);

            return retVal;
        }
		#endregion
    }
}
