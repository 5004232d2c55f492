using System.Collections.Generic;
using EldeVel.Model.Property;
using EldeVel.Utility;

namespace EldeVel.Model.Profiler
{
    /// <summary>
    /// Eraser presets: round then rectangular, each small, middle and large. A finger eraser gets
    /// twice the size of a pen eraser.
    /// </summary>
    public sealed class EraserProfile : AbstractProfiler
    {
        private static readonly uint[] Sizes = { 10, 30, 60 };
        private readonly bool m_IsFingerEraser;

        public EraserProfile(bool pIsFingerEraser)
        {
            m_IsFingerEraser = pIsFingerEraser;
        }

        public override object Clone()
        {
            var res = new EraserProfile(m_IsFingerEraser);
            CloneTo(res);
            return res;
        }

        public override List<AbstractPropertySet> GetDefaultValues()
        {
            var values = new List<AbstractPropertySet>();
            foreach (EraserTypePropertyValues type in new[] { EraserTypePropertyValues.Round, EraserTypePropertyValues.Rectangle })
            {
                foreach (uint size in Sizes)
                {
                    var set = new AbstractPropertySet();
                    set.Add(PropertyTypes.EraserType, new EraserTypePropertyValue(type));
                    set.Add(PropertyTypes.LineWeight, new LineWeightPropertyValue(m_IsFingerEraser ? size * 2 : size));
                    values.Add(set);
                }
            }
            return values;
        }
    }
}
