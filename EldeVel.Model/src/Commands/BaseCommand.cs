/*
 * Base for undoable commands: it holds the command's name, a cancel flag, the selection it acts on
 * and a list of regions to repaint. The CanExecute, CanUndo and CanRedo defaults each return the
 * opposite of the cancel flag, so Cancel turns them all off. While a new object is being dragged
 * out, OutlineNewObject initializes outline state once and then forwards each update to
 * ProcessNewObjectOutline. Execute and Cancel tear that state down first, and Execute then runs
 * Redo with no view.
 */
using System;
using System.Collections.Generic;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Interface;
using EldeVel.Model.SingletonRepository;
using EldeVel.Utility;


namespace EldeVel.Model.Commands
{
	/// <summary>
	/// Summary description for BaseCommand.
	/// </summary>
	public abstract class BaseCommand : ICommand, IDisposable
	{
		#region Members

		private readonly CommandName m_CommandName;

        /// <summary>
        /// Subclasses fill this list. GetChangedRegions hands out this same list, not a copy.
        /// </summary>
        private readonly List<System.Drawing.RectangleF> m_UpdateRegion;

		private Boolean m_IsCanceled;
        private Selection m_CurrentSelection;

        /// <summary>
        /// True from the first OutlineNewObject call until the next Execute or Cancel.
        /// </summary>
        private Boolean m_IsOutlineInitialized;
        #endregion

		protected BaseCommand(CommandName pCommandName)
		{
            m_CommandName = pCommandName;
            m_UpdateRegion = new List<System.Drawing.RectangleF>();
			m_IsCanceled = false;
            m_IsOutlineInitialized = false;
            IsMousePerson = false;
        }

        #region Properties

        protected Selection CurrentSelection
        {
            get { return m_CurrentSelection; }
            set { m_CurrentSelection = value; }
        }

		/// <summary>
		/// Gets the update region that the command wants to update.
		/// </summary>
		protected List<System.Drawing.RectangleF> UpdateRegion
		{
			get { return m_UpdateRegion; }
		}

		public CommandName CommandName
		{
			get { return m_CommandName; }
		}

		public IAction OwnerAction { get; set; }

		public Boolean IsCanceled
		{
			get { return m_IsCanceled; }
		}

        public bool IsMousePerson { get; set; }
        public virtual bool AffectsModel { get { return true; } }

        #endregion

        /// <summary>
        /// <see cref="ICommand.CanExecute(PointF, PointF)"/> for details
        /// </summary>
        /// <param name="pPoint1"></param>
        /// <param name="pPoint2"></param>
        public virtual Boolean CanExecute(System.Drawing.PointF pPoint1, System.Drawing.PointF pPoint2)
		{
			return !m_IsCanceled;
		}

		/// <summary>
		/// <see cref="ICommand.CanExecute(object)"/> for details.
		/// </summary>
		/// <param name="argument"></param>
		/// <returns></returns>
		public virtual Boolean CanExecute(Object argument)
		{
			return !m_IsCanceled;
		}

		public virtual Boolean CanRedo()
		{
			return !m_IsCanceled;
		}

		public virtual Boolean CanUndo()
		{
			return !m_IsCanceled;
		}

		public virtual void Dispose()
		{
		}

		public virtual void Execute(System.Drawing.PointF pPoint1, System.Drawing.PointF pPoint2)
		{
            // Any outline drawn during the drag is cleared before Redo applies the command's
            // effect.
            if (m_IsOutlineInitialized)
            {
                UninitializeNewObjectOutline();
            }
            Redo(null);
		}

		public virtual void Execute(Object argument)
		{
			throw new NotImplementedException();
		}

		public virtual void FreeMemory()
		{
		}

        /// <summary>
        /// Gets all the regions that were changed
        /// </summary>
        public List<System.Drawing.RectangleF> GetChangedRegions()
        {
            return m_UpdateRegion;
        }

        /// <summary>
        /// Called repeatedly during a drag. Only the first call initializes the outline, and every
        /// call processes the new points.
        /// </summary>
        public void OutlineNewObject(IView pView, IEngine pEngine, System.Drawing.PointF pPoint1, System.Drawing.PointF pPoint2)
        {
            if (!m_IsOutlineInitialized)
            {
                InitializeNewObjectOutline();
            }

            ProcessNewObjectOutline(pView, pEngine, pPoint1, pPoint2);
        }


        /// <summary>
        /// Overrides should call the base so the flag gets set. Otherwise every outline call
        /// initializes again, and Execute and Cancel skip the cleanup.
        /// </summary>
        protected virtual void InitializeNewObjectOutline()
        {
            m_IsOutlineInitialized = true;
        }

        /// <summary>
        /// Overrides should call the base so the flag is cleared.
        /// </summary>
        protected virtual void UninitializeNewObjectOutline()
        {
            m_IsOutlineInitialized = false;
        }

        protected virtual void ProcessNewObjectOutline(IView pView, IEngine pEngine, System.Drawing.PointF pPoint1, System.Drawing.PointF pPoint2)
        {
        }
        
        
        public virtual void Redo(IView pView)
		{
		}

		public virtual void RestoreMemory()
		{
		}

		public virtual void Undo(IView pView)
		{
		}

		/// <summary>
		/// Cleanup runs before the flag is set. Nothing here clears the flag, so a canceled command
		/// stays canceled.
		/// </summary>
		public virtual void Cancel()
		{
            if (m_IsOutlineInitialized)
            {
                UninitializeNewObjectOutline();
            }

			m_IsCanceled = true;
		}

		/// <summary>
		/// Shows or hides every object in the current selection, then asks the active view's engine
		/// to refresh its page. It does nothing when no selection is set.
		/// </summary>
		protected virtual void ShowSelection(Boolean show)
		{
			if (m_CurrentSelection != null)
			{
				IView view = ServiceManager.GetController().ActiveView;
				foreach (ObjectWithProperties objectWithProperties in m_CurrentSelection)
				{
					objectWithProperties.Visible = show;
				}

				view.Engine.OnUpdatePage(view, view.Page);
			}
		}
	}
}
