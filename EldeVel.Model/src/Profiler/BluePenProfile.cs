using System.Collections.Generic;
using System.Drawing;
using EldeVel.Model.Property;

namespace EldeVel.Model.Profiler
{
    /// <summary>
    /// Pen presets in blue.
    /// </summary>
    public sealed class BluePenProfile : AbstractPenProfiler
    {
        public BluePenProfile()
        {
            DefaultColor = Color.FromArgb(0, 0, 255);
        }

        public override object Clone()
        {
            var res = new BluePenProfile();
            CloneTo(res);
            return res;
        }

        public override List<AbstractPropertySet> GetDefaultValues()
        {
            return GetDefaultValues(DefaultColor);
        }
    }
}
