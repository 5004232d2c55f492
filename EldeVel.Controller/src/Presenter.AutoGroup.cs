using System;
using System.Collections.Generic;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Commands;
using EldeVel.Model.Interface;
using EldeVel.Utility;
using DrawPoint = System.Drawing.PointF;
using DrawSize = System.Drawing.SizeF;
using DrawRectangle = System.Drawing.RectangleF;
using System.Drawing;

namespace EldeVel.Controller
{
    public sealed partial class Presenter : BaseController
    {
        private readonly List<ObjectWithProperties> m_GroupList = new List<ObjectWithProperties>();
        private bool m_AutoGroup;

        public override bool AutoGroup
        {
            get
            {
                return m_AutoGroup;
            }
            set
            {
                // Очищаем грп при выключении режима автогруппировки
                if (m_AutoGroup)
                {
                    DoAutoGroup();
                }

                // The list always starts empty after a mode change, even when the value is
                // unchanged.
                m_GroupList.Clear();

                m_AutoGroup = value;
            }
        }

        protected override void AddToAutoGroup(ObjectWithProperties obj)
        {
            // добавляем объекты для авторгруппировки
            if (AutoGroup)
            {
                if (obj != null)
                {
                    if (m_GroupList.Count > 0) //Добавляем в список объектов для группировки текущий объект
                    {
                        // Bound of everything collected so far. The new object is tested against
                        // this whole bound, not just against the last object added.
                        AbstractRectangle groupBound = ObjectWithProperties.GetBoundFor(m_GroupList);
                        // A distant object first closes the current group and clears the list, so
                        // it then becomes the first member of a new group.
                        if (!CheckAutoGroupCondition(groupBound, ObjectWithProperties.GetBoundFor(new[] { obj })))
                        {
                            this.DoAutoGroup();
                        }
                    }
                    m_GroupList.Add(obj);
                }
            }
        }

        private bool CanDoAutoGroup()
        {
            // A group needs at least two collected objects; with zero or one, DoAutoGroup only
            // clears the list.
            return (m_GroupList.Count > 1);
        }
    }
}
