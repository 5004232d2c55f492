/*
 * Applies a link correction to exactly one selected object. The constructor copies the selection,
 * requires it to hold one non-null object and takes two copies of that object's link. Execute
 * captures the current link again into m_NewLink, lets the object correct its link against the
 * presenter's document and creates an undo point. CanExecute, CanUndo and CanRedo additionally
 * require that object.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Interface;
using EldeVel.Model.SingletonRepository;
using EldeVel.Utility;

namespace EldeVel.Model.Commands
{
    public sealed class ModifyLinkCommand
        : BasePageCommand
    {
        #region Variables and Properties
        private readonly ObjectWithProperties m_Object;
        private readonly Link m_OldLink;
        private readonly IController m_Presenter;
        private readonly List<ObjectWithProperties> m_Selection;

        private Link m_NewLink;
        #endregion

        #region Constructor
        public ModifyLinkCommand(Selection pSelection, IController pPresenter)
            : base(CommandName.ModifyLink, pPresenter.GetCurrentPage())
        {
            m_Selection = new List<ObjectWithProperties>(pSelection);
            m_Presenter = pPresenter;
            // Zero or several selected objects both throw ArgumentNullException, before any link
            // is read.
            if (m_Selection.Count != 1)
            {
                throw new ArgumentNullException();
            }
            m_Object = m_Selection[0];
            if (m_Object == null)
            {
                throw new ArgumentNullException();
            }
            Link l = m_Object.Link;
            m_NewLink = new Link(l.LinkType, l.LinkObject, l.IsDoubleClickAllowed);
            m_OldLink = new Link(l.LinkType, l.LinkObject, l.IsDoubleClickAllowed);
        }		
        #endregion

        #region Interface implementation
        public override bool CanExecute(PointF pPoint1, PointF pPoint2)
        {
            return base.CanExecute(pPoint1, pPoint2) && m_Object != null;
        }

        public override Boolean CanRedo()
        {
            return base.CanRedo() && m_Object != null;
        }

        public override Boolean CanUndo()
        {
            return base.CanUndo() && m_Object != null;
        }

        public override void Execute(PointF pPoint1, PointF pPoint2)
        {
            // Captured just before the correction, so it reflects any link change made since
            // construction.
            m_NewLink = new Link(m_Object.Link.LinkType, m_Object.Link.LinkObject, m_Object.Link.IsDoubleClickAllowed);
            m_Object.CorrectLink(m_Presenter.GetDocument());
            // Создать точку сохранения
            m_CurPage.UndoRedoStack.CreateUndoPoint(this, true);
        }
        #endregion
    }
}
