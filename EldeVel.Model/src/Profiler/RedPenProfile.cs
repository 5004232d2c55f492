using System.Collections.Generic;
using System.Drawing;
using EldeVel.Model.Property;

namespace EldeVel.Model.Profiler
{
    /// <summary>
    /// простой класс-фабрика для описания красного профиля перьев
    /// </summary>
    public sealed class RedPenProfile : AbstractPenProfiler
    {
        /// <summary>
        /// конструктор по умолчанию
        /// </summary>
        public RedPenProfile()
        {
            // Only the default color differs from the base profile; GetDefaultValues builds the
            // pen set from it.
            DefaultColor = Color.FromArgb(255, 0, 0);
        }

        /// <summary>
        /// Клонирование
        /// </summary>
        public override object Clone()
        {
            var res = new RedPenProfile();
            // CloneTo copies the base state, which may have been changed after construction, on
            // top of the fresh red defaults.
            CloneTo(res);
            return res;
        }

        /// <summary>
        /// получение перьев по умолчанию
        /// </summary>
        /// <returns>лист свойств перьев по умолчанию</returns>
        public override List<AbstractPropertySet> GetDefaultValues()
        {
            return GetDefaultValues(DefaultColor);
        }
    }
}
