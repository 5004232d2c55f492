using System;
using System.Collections.Generic;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Commands;
using EldeVel.Model.Interface;
using EldeVel.Utility;
using EldeVel.Model.Tools;
using DrawPoint = System.Drawing.PointF;
using DrawSize = System.Drawing.SizeF;
using DrawRectangle = System.Drawing.RectangleF;
using System.Drawing;
using EldeVel.Model.UI;

namespace EldeVel.Controller
{
    public sealed partial class Presenter : BaseController
    {
        private readonly List<ObjectWithProperties> m_GroupList ;
        private bool m_AutoGroup;

        public Presenter(INavigationPane pNavigationPane, params IView[] pViews) : 
        base(pNavigationPane, pViews)
        {
            m_AutoGroup = false;
            m_GroupList = new List<ObjectWithProperties>();

            hideWMdelegate = new ShowOrHideWaterAllMarks(ShowHideAllWaterMarks);

        }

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

        private void ShowHideAllWaterMarks(bool hide)
        {
            if (hide)
            {
                foreach (IView v in availableViews)
                {
                    v.HideWaterMark();
                }
            }
            else
            {
                foreach (IView v in availableViews)
                {
                    // The watermark is marked topmost before it is shown, so it draws above the
                    // page objects.
                    v.NeedToMakewaterMarkTopMost = true;
                    v.ShowWaterMark();
                }
            }
        }

        public override void DoAutoGroup()
        {            
            if (CanDoAutoGroup())
            {
                Selection singleLayer = new Selection();

                foreach (ObjectWithProperties o in m_GroupList)
                {
                    // Objects that are no longer on the current page are skipped, so a deleted
                    // member does not end up in the group.
                    if (GetCurrentPage().IndexOf(o) != -1)
                    {
                        singleLayer.Add(o);
                    }
                }

                ICommand command = GetCommand(CommandType.ctGroup, CommandStyle.csEdit, singleLayer, null, ActiveView, ActiveView.Engine);
                if (command.CanExecute(0,0,0,0))
                {
                    command.Execute(0,0,0,0);
                    // Only a group command that completed without being canceled is pushed onto
                    // the undo stack.
                    if (!command.IsCanceled())
                        m_CurrentUndoRedoStack.AddCommand(command);
                }
            }
            m_GroupList.Clear();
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
                        float dummy;
                        // Bound of everything collected so far; the out value is not used here.
                        // The new object is tested against this whole bound, not just against the
                        // last object added.
                        AbstractRectangle groupBound = Selection.GetBoundFor(m_GroupList as IList<ObjectWithProperties>, out dummy);
                        // A distant object first closes the current group and clears the list, so
                        // it then becomes the first member of a new group.
                        if (!CheckAutoGroupCondition(groupBound, Selection.GetBoundFor(obj)))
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
