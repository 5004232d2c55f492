/*
 * Base for page commands that create objects. The constructor fills a list from the factory's new
 * instance. That list is shown on the page as temporary objects while the outline is initialized,
 * and removed again on uninitialize or cancel. Subclasses reach the page, the list and the style
 * through protected properties.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using EldeVel.Model.Factory;
using EldeVel.Model.Abstractions;
using EldeVel.Utility;

namespace EldeVel.Model.Commands
{
    public abstract class BaseCreateObjectsCommand : BasePageCommand
    {
        #region Private Data
        private const string ARGUMENT_NULL_TEMPLATE = "{0} can not be null";

        private readonly CommandStyle m_Style;
        private List<ObjectWithProperties> m_CreatedObjects;
        #endregion Private Data

        #region Ctor
        /// <summary>
        /// Commands built without a style get CommandStyle.Unknown.
        /// </summary>
        protected BaseCreateObjectsCommand(CommandName pCommandName, Page pParent, CreationFactory pFactory)
            : this(pCommandName, pParent, pFactory, CommandStyle.Unknown)
        { }

        protected BaseCreateObjectsCommand(CommandName pCommandName,
                                           Page pParent,
                                           CreationFactory pFactory,
                                           CommandStyle pStyle)
            : base(pCommandName, pParent)
        {
            // Rejects a null factory before GetNewInstance is called on it.
            if (pFactory == null)
            {
                throw new ArgumentNullException("pFactory", GetArgumentNullExceptionMessage("pFactory"));
            }

            m_Style = pStyle;
            
            // The list is built once from the factory's result. A subclass may swap it through
            // CreatedObjects, and later add and remove calls use whichever list is current.
            m_CreatedObjects = new List<ObjectWithProperties>(pFactory.GetNewInstance());
        }
        #endregion Ctor

        #region Private/Protected Properties
        protected Page Parent
        {
            get { return m_CurPage; }
        }

        protected List<ObjectWithProperties> CreatedObjects
        {
            get { return m_CreatedObjects; }
            set { m_CreatedObjects = value; }
        }

        protected CommandStyle Style
        {
            get { return m_Style; }
        }
        #endregion Private/Protected Properties

        #region Public Methods
        public override void Cancel()
        {
            // Takes the temporary objects off the page before the base cancel runs.
            m_CurPage.RemoveTemporaryObjects(m_CreatedObjects);

            base.Cancel();
        }

        public override bool CanExecute(PointF pPoint1, PointF pPoint2)
        {
            // Returns false once Dispose has cleared the list or a subclass has set it to null.
            return base.CanExecute(pPoint1, pPoint2)
                   && CreatedObjects != null
                   && m_CurPage != null;
        }

        public override void Dispose()
        {
            m_CreatedObjects = null;

            base.Dispose();
        }
        #endregion Public Methods

        #region Protected Methods
        protected override void InitializeNewObjectOutline()
        {
            base.InitializeNewObjectOutline();

            // Runs after the base setup and mirrors UninitializeNewObjectOutline, which removes
            // these objects before the base teardown.
            m_CurPage.AddTemporaryObjects(m_CreatedObjects);
        }

        protected override void UninitializeNewObjectOutline()
        {
            m_CurPage.RemoveTemporaryObjects(m_CreatedObjects);

            base.UninitializeNewObjectOutline();
        }
        #endregion Protected Methods

        #region Private Methods
        private string GetArgumentNullExceptionMessage(string pArgumentName)
        {
            return string.Format(ARGUMENT_NULL_TEMPLATE, pArgumentName);
        }
        #endregion Private Methods
    }
}
