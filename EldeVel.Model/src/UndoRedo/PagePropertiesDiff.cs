/*
 * Records the background color, background image source, caption and frame of two versions of the
 * same page, so undo and redo can switch a page between them. Apply writes the second version's
 * values and Revert writes the first's. Both then ask the page's view, when one exists, to lay
 * itself out again. A diff found empty stores nothing, and Apply and Revert then do nothing.
 */
using System;
using System.Drawing;
using EldeVel.Configuration;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Interface;
using EldeVel.Model.UndoRedo.Interface;
using EldeVel.Model.SingletonRepository;

namespace EldeVel.Model.UndoRedo
{
    /// <summary>
    /// Diffs 2 instances of Page objects
    /// </summary>
    internal sealed class PagePropertiesDiff : IObjectDiff, IDisposable
    {
        private readonly Color m_firstPageBackColor;
        /// <summary>
        /// The image source fields are not readonly because Dispose clears them.
        /// </summary>
        private ImageBlobSource m_firstPageBackgroundImageSource;
        private readonly string m_firstPageCaption;
        private AbstractRectangle m_firstPageFrame;

        private readonly Color m_secondPageBackColor;
        private ImageBlobSource m_secondPageBackgroundImageSource;
        private readonly string m_secondPageCaption;
        private AbstractRectangle m_secondPageFrame;

        public PagePropertiesDiff(Page first, Page second)
        {
            // Both pages must have the same ID, otherwise an ArgumentException is thrown.
            if (first.ID != second.ID)
            {
                throw new ArgumentException("Ids of the specified objects did not match.");
            }

            // Colors are compared through ToArgb, so a named Color and an unnamed one with the
            // same ARGB value count as equal. Color.Equals alone would tell them apart.
            IsEmpty = Equals(first.BackgroundColor.ToArgb(), second.BackgroundColor.ToArgb()) &&
                Equals(first.BackgroundImageSource, second.BackgroundImageSource) &&
                Equals(first.Caption, second.Caption);

            // The frame counts only when AppType is EldeVel. For other types, a change to the
            // frame alone leaves the diff empty.
            if (GlobalSettings.AppType == GlobalSettings.ApplicationType.EldeVel)
                IsEmpty = IsEmpty &&
                    Equals(first.Frame, second.Frame);

            // All four properties are stored as soon as any one differs, so Apply and Revert
            // restore them all together. Frames are cloned so that later changes to the pages'
            // frames don't alter the stored ones.
            if (!IsEmpty)
            {
                m_firstPageBackColor = first.BackgroundColor;
                m_firstPageBackgroundImageSource = first.BackgroundImageSource;
                m_firstPageCaption = first.Caption;
                m_firstPageFrame = first.Frame.Clone(); ;

                m_secondPageBackColor = second.BackgroundColor;
                m_secondPageBackgroundImageSource = second.BackgroundImageSource;
                m_secondPageCaption = second.Caption;
                m_secondPageFrame = second.Frame.Clone();
            }
        }

        #region Implementation of IObjectDiff

        /// <summary>
        /// <para>Indicates whether this diff is empty, i.e. does not contain any property diffs.</para>
        /// </summary>
        public bool IsEmpty { get; private set; }

        /// <summary>
        /// <para>Applies the stored diff to the given object.</para>
        /// </summary>
        /// <param name="to">The object to apply this diff to.</param>
        public void Apply(AbstractObject to)
        {
            if (!IsEmpty)
            {
                Page page = (Page)to;

                page.BackgroundColor = m_secondPageBackColor;
                page.BackgroundImageSource = m_secondPageBackgroundImageSource;
                page.Caption = m_secondPageCaption;
                // A copy of the stored frame is assigned, so the page and this diff never share it.
                page.Frame = m_secondPageFrame.Clone();

                // The view is looked up through the shared controller and laid out again so the
                // page shows the new properties.
                IController con = ServiceManager.GetController();
                IView view = con.GetViewForPage(page);

                if (view != null)
                {
                    view.PerformViewLayout();
                }
            }
        }

        /// <summary>
        /// <para>Reverts the stored diff from the given object.</para>
        /// </summary>
        /// <param name="from">The object to revert this diff from.</param>
        public void Revert(AbstractObject from)
        {
            if (!IsEmpty)
            {
                Page page = (Page)from;

                page.BackgroundColor = m_firstPageBackColor;
                page.BackgroundImageSource = m_firstPageBackgroundImageSource;
                page.Caption = m_firstPageCaption;
                // As in Apply, a clone is assigned so the stored first frame stays owned by this
                // diff.
                page.Frame = m_firstPageFrame.Clone();

                IController con = ServiceManager.GetController();
                IView view = con.GetViewForPage(page);

                if (view != null)
                {
                    view.PerformViewLayout();
                }
            }
        }

        #endregion

        #region Implementation of IDisposable

        /// <summary>
        /// Used to dispose inner memory streams
        /// </summary>
        public void Dispose()
        {
            // Image sources are only dropped, while frames are disposed. Setting the fields to
            // null lets a repeated Dispose skip them.
            m_firstPageBackgroundImageSource = null;
            m_secondPageBackgroundImageSource = null;

            if (m_firstPageFrame != null)
            {
                m_firstPageFrame.Dispose();
                m_firstPageFrame = null;
            }

            if (m_secondPageFrame != null)
            {
                m_secondPageFrame.Dispose();
                m_secondPageFrame = null;
            }
        }

        #endregion
    }
}
