using System;
using System.Collections.Generic;
using System.Drawing;

using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;
using EldeVel.Model.Property;
using EldeVel.Model.UndoRedo;
using EldeVel.Model.UndoRedo.Interface;
using EldeVel.Model.Visitors;
using EldeVel.Utility;

namespace EldeVel.Model
{
	/// <summary>
	/// Page class stores information about a single page in a document
	/// </summary>
	public sealed class Page : BaseContainerObject, IEquatable<Page>
	{
		private const int DefaultWidth = 800;
		private const int DefaultHeight = 600;

		private readonly List<ObjectWithProperties> m_temporaryObjects;

		/// <summary>
		/// Page class constructor
		/// </summary>
		public Page() : this(new AbstractPropertySet())
		{
			// Only the parameterless constructor adds a white fill color. Pages built from a
			// property set rely on that set to carry Color_FillColor.
			Properties.Add(PropertyTypes.Color_FillColor, new ColorPropertyValue(Color.FromArgb(255,255,255)));
		}

		/// <summary>
		/// Page class constructor
		/// </summary>
		/// <param name="pProperties">The page properties.</param>
		public Page(AbstractPropertySet pProperties) : this(DefaultWidth, DefaultHeight, pProperties)
		{
		}

		/// <summary>
		/// Page class constructor
		/// </summary>
		/// <param name="pWidth">Default page width.</param>
		/// <param name="pHeight">Defaul page height.</param>
		/// <param name="pProperties">The page properties.</param>
		public Page(uint pWidth, uint pHeight, AbstractPropertySet pProperties)
		{
			Caption = string.Empty;
			Properties = pProperties;
			Frame = new AbstractRectangle(PointF.Empty, new PointF(pWidth, pHeight));
			m_temporaryObjects = new List<ObjectWithProperties>();
		}

		// Returns current page background color
		public Color BackgroundColor
		{
			get
			{
				var color = Properties[PropertyTypes.Color_FillColor];
				// A missing fill property reads as white. The setter below adds the property
				// when it is missing.
				return color != null ? ((ColorPropertyValue)color).Color : Color.White;
			}

			set
			{
				var color = Properties[PropertyTypes.Color_FillColor];
				if (color != null)
					color.Value = value;
				else
					Properties.Add(PropertyTypes.Color_FillColor, new ColorPropertyValue(value));
			}
		}

		public Image BackgroundImage
		{
			get
			{
				if (BackgroundImageSource != null)
					return BackgroundImageSource.Image;
				return null;
			}
		}

		/// <summary>
		/// Gets the background image source.
		/// </summary>
		/// <value>
		/// The background image source.
		/// </value>
		public ImageBlobSource BackgroundImageSource { get; set; }

		/// <summary>
		/// Gets the caption.
		/// </summary>
		/// <value>
		/// The caption.
		/// </value>
		public string Caption { get; set; }

		/// <summary>
		/// Gets a value indicating whether [show saved preview].
		/// </summary>
		/// <value>
		///   <c>true</c> if [show saved preview]; otherwise, <c>false</c>.
		/// </value>
		public bool ShowSavedPreview { get; set; }

		/// <summary>
		/// Page pasting counter. 
		/// 0 - there are no copies
		/// 1 - there are one copy
		/// n - there are n copies
		/// we need this for known coordinates of figure paste to page
		/// </summary>
		/// <value>The paste counter.</value>
		public int PasteCounter { get; set; }

		/// <summary>
		/// Page diagram bitmap
		/// </summary>
		/// <value>The preview.</value>
		public Bitmap Preview { get; set; }

		/// <summary>
		/// Returns Undo And Redo stak for this document page
		/// </summary>
		public IUndoRedoStack UndoRedoStack
		{
			get
			{
				// The stack comes from the service manager on every access and is keyed by this
				// page. It is not stored on the page.
				var stackService = (IUndoRedoStackService)SingletonRepository.ServiceManager.GetServiceOfType(typeof(IUndoRedoStackService));
				return stackService.GetStack(this);
			}
		}

		/// <summary>
		/// Gets or sets the owner document.
		/// </summary>
		/// <value>
		/// The document.
		/// </value>
		public Document Document { get; set; }

		/// <summary>
		/// Gets whether current page has any temporary objects or not.
		/// </summary>
		public bool HasTemporaryObjects
		{
			get { return m_temporaryObjects.Count != 0; }
		}

		public List<ObjectWithProperties> TemporaryObjects
		{
			// Returns a copy, so callers cannot change the temporary list through it.
			get { return new List<ObjectWithProperties>(m_temporaryObjects); }
		}

		/// <summary>
		/// Adds the temporary objects.
		/// </summary>
		/// <param name="pObjects">The objects.</param>
		public void AddTemporaryObjects(params ObjectWithProperties[] pObjects)
		{
			foreach (ObjectWithProperties obj in pObjects)
			{
				// Adding a temporary object is idempotent, so no object appears twice.
				if (!m_temporaryObjects.Contains(obj))
				{
					m_temporaryObjects.Add(obj);
				}
			}
		}

		public void AddTemporaryObjects(IEnumerable<ObjectWithProperties> pObjects)
		{
			foreach (ObjectWithProperties obj in pObjects)
			{
				if (!m_temporaryObjects.Contains(obj))
				{
					m_temporaryObjects.Add(obj);
				}
			}
		}

		public void ClearTemporaryObjects()
		{
		   //to be able to cancel object adding 
		}

		public Page Clone()
		{
			return Clone(true);
		}

		public Page Clone(bool pCloneMediaControls)
		{
			return Clone(pCloneMediaControls, true);
		}

		public Page Clone(bool pCloneMediaControls, bool pCopyObjectsIds)
		{
			return (Page)CloneInternal(pCloneMediaControls, pCopyObjectsIds);
		}

		protected override void Dispose( bool pDisposing )
		{
			if (pDisposing)
			{
				BackgroundImageSource = null;
				if (Preview != null)
				{
					Preview.Dispose();
					Preview = null;
				}
			}

			base.Dispose( pDisposing );
		}

		#region IEquatable<Page> Members

		public bool Equals(Page other)
		{
			if (ReferenceEquals(null, other))
				return false;
			if (ReferenceEquals(this, other))
				return true;

			return base.Equals(other) &&
					Equals(other.Caption, Caption) &&
					other.ShowSavedPreview.Equals(ShowSavedPreview) &&
					other.PasteCounter == PasteCounter &&
					other.BackgroundImageSource == BackgroundImageSource;
		}

		#endregion //IEquatable<Page> Members

		#region Object members

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
				return false;
			if (ReferenceEquals(this, obj))
				return true;
			return Equals(obj as Page);
		}

		public override int GetHashCode()
		{
			int result = base.GetHashCode();
			result = (result * 397) ^ (Caption != null ? Caption.GetHashCode() : 0);
			result = (result * 397) ^ ShowSavedPreview.GetHashCode();
			result = (result * 397) ^ PasteCounter;
			result = (result * 397) ^ (BackgroundImageSource != null ? BackgroundImageSource.GetHashCode() : 0);
			return result;
		}

		#endregion //Object members

		public void PlayPageMedia(bool pPlay)
		{
			List<ObjectWithProperties> objects = new List<ObjectWithProperties>();

			// Walks the flattened object list, so media nested inside groups is paused or resumed
			// as well.
			Utility.GetUngroupedObjects(this, objects, false);

			foreach (ObjectWithProperties obj in objects)
			{
				if (obj is BaseMediaObject)
				{
					BaseMediaObject mediaObject = (BaseMediaObject)obj;
					// Each object's failure is reported separately, so one failing control does
					// not stop the others.
					try
					{
						if (pPlay)
							mediaObject.MediaControl.RestoreMediaPlayback();
						else
							mediaObject.MediaControl.SuspendMediaPlayback();
					}
					catch (Exception e)
					{
						ExceptionService.Instance.HandleException("TODO:change message here", e);
					}
				}
			}
		}

		public void RemoveTemporaryObjects(params ObjectWithProperties[] pObjects)
		{
			foreach (ObjectWithProperties obj in pObjects)
			{
				m_temporaryObjects.Remove(obj);
			}
		}

		public void RemoveTemporaryObjects(IEnumerable<ObjectWithProperties> pObjects)
		{
			foreach (ObjectWithProperties obj in pObjects)
			{
				m_temporaryObjects.Remove(obj);
			}
		}

		#region Implementation of Visitable

		/// <summary>
		/// Visits the object by concrete visitor.
		/// </summary>
		/// <param name="pVisitor">The visitor.</param>
		public override void VisitObject(IVisitor pVisitor)
		{
			pVisitor.VisitPage(this);
		}

		#endregion

		#region Implementation of ICloneable

		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns></returns>
		protected override object CloneInternal()
		{
			return CloneInternal(true, true);
		}

		#endregion

		/// <summary>
		/// Cloning object.
		/// </summary>
		/// <returns></returns>
		private object CloneInternal(bool pCloneMediaControls, bool pCopyObjectsIds)
		{
			// The new Page() gets the default white fill property. It is then filled by CopyTo.
			Page res = new Page();

			this.CopyTo(res, pCloneMediaControls, pCopyObjectsIds);
			return res;
		}

		/// <summary>
		/// Copies to.
		/// </summary>
		/// <param name="pPage">The page.</param>
		/// <param name="pCloneMediaControls">if set to <c>true</c> [clone media controls].</param>
		public void CopyTo(Page pPage, bool pCloneMediaControls, bool pCopyObjectsIds)
		{
			// clone bitmap
			try
			{
				// A preview that fails to copy is reported and the clone carries on without it.
				if (Preview != null)
					pPage.Preview = Preview.Clone() as Bitmap;
			}
			catch (Exception e)
			{
				ExceptionService.Instance.HandleException("TODO: change message here", e);
			}

			// clone image background
			pPage.ShowSavedPreview = ShowSavedPreview;
			pPage.Caption = Caption;
			if (BackgroundImageSource != null)
			     pPage.BackgroundImageSource = BackgroundImageSource;

			// copy objects
			base.CopyTo(pPage, pCopyObjectsIds);

			if (pCloneMediaControls)
			{
				// Runs after base.CopyTo, so pPage already holds cloned children. Each media child
				// is swapped for a copy that has its own control, and the intermediate clone is
				// disposed. The Page indexer setter keeps Parent and the animated count
				// consistent.
				for (int i = 0; i < pPage.Count; i++)
				{
					ObjectWithProperties obj = pPage[i];
					if (obj is BaseMediaObject)
					{
						pPage[i] = ((BaseMediaObject)obj).CloneWithControl();
						obj.Dispose(); // release media content of the replaced object
					}

					// Groups are handled in place, because their media lies below the top level.
					if (obj is Group)
						Utility.ReplaceVideoByVideo(obj as Group);
				}
			}
		}

		public void Reset()
		{
			this.Clear();
			this.ClearTemporaryObjects();
			this.BackgroundColor = Color.White;
			this.BackgroundImageSource = null;
			this.Caption = string.Empty;
			// The frame returns to 800x600 whatever size the page was created with.
			this.Frame = new AbstractRectangle(PointF.Empty, new PointF(DefaultWidth, DefaultHeight));
		}
	}
}
