using System;
using System.Collections.Generic;
using System.Drawing;
using EldeVel.Model.Interface;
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

        /// <summary>
        /// One 146 x 54 menu image a preset, in preset order: the eraser's outline at its size, at
        /// most 50.
        /// </summary>
        public override void InitToolVariantImages(IEngine engine)
        {
            base.InitToolVariantImages(engine, 54, 146);
            for (int i = 0; i < Count; i++)
            {
                var image = new Bitmap(146, 54);
                int size = (int)Math.Min(((LineWeightPropertyValue)this[i][PropertyTypes.LineWeight]).Weight, 50);
                var frame = new Rectangle(73 - size / 2, 27 - size / 2, size, size);
                using (Graphics graphics = Graphics.FromImage(image))
                {
                    graphics.Clear(Color.White);
                    if (((EraserTypePropertyValue)this[i][PropertyTypes.EraserType]).EraserType == EraserTypePropertyValues.Round)
                        graphics.DrawEllipse(Pens.Black, frame);
                    else
                        graphics.DrawRectangle(Pens.Black, frame);
                }
                m_toolVariantImages.Add(image);
            }
        }
    }
}
