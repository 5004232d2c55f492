/*
 * Holds a drawing document's pages, attachments and descriptive fields, and keeps each page's
 * back-reference to its document in step as pages are added, inserted, replaced or removed.
 * AdjustDocumentSize asks the active view for its visible world rectangle and measures every page
 * object against it. Cloning deep-copies pages and attachments, then points attachment links in
 * the copied pages at the copied attachments. Dispose releases pages and attachments, isolating
 * each failure, and then the shared Ink instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using Microsoft.Ink;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;
using EldeVel.Model.Exceptions;
using EldeVel.Model.Interface;
using EldeVel.Model.Visitors;
using EldeVel.Utility;
using EldeVel.Utility.Logger;

namespace EldeVel.Model
{
	public sealed class Document
		: AbstractObject, IEquatable<Document>
	{
		#region Inner classes
		public struct DocumentInfo
		{
			public int m_ApplicationVersion;
			public int m_DocumentVersion;
			public string m_OriginalPath;
		} 
		#endregion

		private Ink m_InkForSmooth;
		/// <summary>
		/// Only a 0x0 size counts as unset and falls back to the active view's size; a size such as
		/// 0x600 is returned as stored.
		/// </summary>
		public System.Drawing.Size LoadPwbDataSize
		{
			get
			{
				if (m_LoadPwbDataSize.Width == 0 && m_LoadPwbDataSize.Height == 0)
				{
					// Size is not set.
					IView activeView = SingletonRepository.ServiceManager.GetController().ActiveView;
					return new System.Drawing.Size(activeView.Width, activeView.Height);
				}

				return m_LoadPwbDataSize;
			}
			set
			{
				m_LoadPwbDataSize = value;
			}
		}

		private List<Attachment> m_Attachments;
		private string m_Author;
		private string m_Comments;
		private DocumentInfo m_Info;
		private string m_Filename;
		private List<Page> m_Pages;
		private string m_Title;
		private bool m_IsDocumentSaved = true;
		private System.Drawing.Size m_LoadPwbDataSize = new System.Drawing.Size(0, 0);

		public Document()
		{
			m_Pages = new List<Page>();
			m_Attachments = new List<Attachment>();

			// New documents are stamped with version 4000 for both the document and the
			// application.
			m_Info.m_DocumentVersion = 4000;
			m_Info.m_ApplicationVersion = 4000;
			m_Info.m_OriginalPath = "";

			if (m_InkForSmooth == null)
			{
				m_InkForSmooth = new Ink();
				if (m_InkForSmooth == null)
				{
					EldeVelLogManager.Logger.LogInfo("Creation of the Ink class instance is failture .");
				}
			}
		}

		public Ink InkForSmooth
		{
			get
			{
				return m_InkForSmooth;
			}
		}
		public List<Attachment> Attachments
		{
			get {
				return m_Attachments;
			}
			set {
				m_Attachments = value;
			}
		}
		/// <summary>
		/// The getter wraps the live list read-only, so later additions show through it, while the
		/// setter copies the given sequence and points every page back at this document.
		/// </summary>
		public IList<Page> Pages
		{
			get
			{
				return new ReadOnlyCollection<Page>(m_Pages);
			}
			set
			{
				m_Pages = new List<Page>(value);
				foreach (Page page in m_Pages)
				{
					page.Document = this;
				}
			}
		}
		public DocumentInfo Info
		{
			get {
				return m_Info;
			}
			set {
				m_Info = value;
			}
		}
		public string Author
		{
			get {
				return m_Author;
			}
			set {
				m_Author = value;
			}
		}
		public string Comments
		{
			get {
				return m_Comments;
			}
			set {
				m_Comments = value;
			}
		}
		public string Title
		{
			get {
				return m_Title;
			}
			set {
				m_Title = value;
			}
		}
		public string Filename
		{
			get {
				return m_Filename;
			}
			set {
				m_Filename = value;
			}
		}
		public bool FileSaved
		{
			get {
				return m_IsDocumentSaved;
			}
			set {
				m_IsDocumentSaved = value;
			}
		}

		/// <summary>
		/// If every object is on screen, each page frame becomes exactly newSize and may shrink;
		/// otherwise each dimension only grows. For example, with an object off screen, a frame
		/// corner of (800,600) and newSize 1024x500 gives (1024,600).
		/// </summary>
		public void AdjustDocumentSize(System.Drawing.Size newSize)
		{
			bool anyObjectOutsideTheScreen = IsThereAnyObjectOutsideTheScreen(this);
			foreach (Page page in Pages)
			{
				float newWidth = page.Frame.Point2.X;
				if (page.Frame.Point2.X < newSize.Width || anyObjectOutsideTheScreen == false)
				{
					newWidth = newSize.Width;
				}
				float newHeight = page.Frame.Point2.Y;
				if (page.Frame.Point2.Y < newSize.Height || anyObjectOutsideTheScreen == false)
				{
					newHeight = newSize.Height;
				}

				page.Frame.Point2 = new PointF(newWidth, newHeight);
			}
		}

		/// <summary>
		/// Lines are tested by their two endpoints; all other objects are tested by their rotated
		/// bounding box, which must lie wholly inside the screen.
		/// </summary>
		private static bool IsThereAnyObjectOutsideTheScreen(Document document)
		{
			RectangleF screen = GetScreenBounds();
			foreach (Page page in document.Pages)
			{
				foreach (ObjectWithProperties o in page)
				{
					Line line = o as Line;
					if (line != null)
					{
						if (screen.Contains(line.Point1) && screen.Contains(line.Point2))
							continue;
						
						return true;
					}

					var bounds = GetObjectBounds(o);
					if (!screen.Contains(bounds))
						return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Frame.Point2 is used as the object's size around its centre; half the line weight,
		/// divided by scale, widens each side. For size (100,50), weight 4 and scale (2,2): w =
		/// 50+1 = 51 and h = 25+1 = 26. With angle 0 and position (200,100), the result is left
		/// 149, top 74, width 102, height 52.
		/// </summary>
		private static RectangleF GetObjectBounds(ObjectWithProperties obj)
		{
			float w = (obj.Frame.Point2.X / 2.0f + Math.Abs(obj.TypeLineWeight / 2f / obj.Scale.X));
			float h = (obj.Frame.Point2.Y / 2.0f + Math.Abs(obj.TypeLineWeight / 2f / obj.Scale.Y));

			PointF[] vertices = {
				new PointF(w, h),
				new PointF(-w, h),
				new PointF(-w, -h),
				new PointF(w, -h)
			};

			// The corners are rotated about the origin by Angle in degrees before the position
			// offset is added, so rotation is around the object's centre.
			using (Matrix matrix = new Matrix())
			{
				matrix.Rotate(obj.Angle);
				matrix.TransformPoints(vertices);
			}

			float left = float.MaxValue, right = float.MinValue;
			float top = float.MaxValue, bottom = float.MinValue;

			// Taking the min and max of the four moved corners gives an axis-aligned box that
			// encloses the rotated rectangle.
			for(int i = 0; i < vertices.Length; i++)
			{
				PointF p = vertices[i] + new SizeF(obj.Position);
				left = Math.Min(p.X, left);
				right = Math.Max(p.X, right);
				top = Math.Min(p.Y, top);
				bottom = Math.Max(p.Y, bottom);
			}

			return new RectangleF(left, top, right - left, bottom - top);
		}

		/// <summary>
		/// The view's top-left and bottom-right pixels are mapped to world coordinates so the
		/// result matches object positions.
		/// </summary>
		private static RectangleF GetScreenBounds()
		{
			IView view = SingletonRepository.ServiceManager.GetController().ActiveView;
			PointF p1 = view.ViewPointToWorldPoint(PointF.Empty);
			PointF p2 = view.ViewPointToWorldPoint(new PointF(view.Width, view.Height));

			return RectangleF.FromLTRB(p1.X, p1.Y, p2.X, p2.Y);
		}

		/// <summary>
		/// Recreates the Ink instance only when it is null, such as after Dispose has released it.
		/// </summary>
		public void NewInkObj()
		{
			if (m_InkForSmooth == null)
			{
				m_InkForSmooth = new Ink();
				if (m_InkForSmooth == null)
				{
					EldeVelLogManager.Logger.LogInfo("Creation of the Ink class instance is failture .");
				}
			}
		}
		protected override object CloneInternal()
		{
			Document document = new Document();
			CopyTo((document));
			return document;
		}

		public Document Clone()
		{
			return ((Document)CloneInternal());
		}
		/// <summary>
		/// m_IsDocumentSaved and m_LoadPwbDataSize are not copied here, so the clone keeps its
		/// constructor defaults, and it also has its own Ink instance.
		/// </summary>
		private void CopyTo(Document pDocument)
		{
			pDocument.m_Filename = this.m_Filename;
			pDocument.m_Author = this.m_Author;
			pDocument.m_Comments = this.m_Comments;
			pDocument.m_Title = this.m_Title;
			pDocument.m_Info = this.m_Info;
			pDocument.m_Pages = new List<Page>();
			foreach (Page page in m_Pages)
			{
				pDocument.m_Pages.Add(page.Clone());
			}
			pDocument.m_Attachments = new List<Attachment>();
			foreach (Attachment attachment in m_Attachments)
			{
				pDocument.m_Attachments.Add(attachment.Clone());
			}
			base.CopyTo(pDocument);

			// Cloned objects still point at the source document's attachments; each such link is
			// redirected to the first cloned attachment with the same IDClip. A link with no match
			// keeps its old target.
			foreach(var page in pDocument.m_Pages)
			{
				List<ObjectWithProperties> objects = new List<ObjectWithProperties>();
				Utility.GetUngroupedObjects(new List<ObjectWithProperties>(page), objects, true);
				foreach (var obj in objects)
				{
					if (obj != null && obj.Link != null && obj.Link.LinkType == LinkType.LT_ATTACHMENT)
					{
						int count = pDocument.m_Attachments.Count;
						for (int i = 0; i < count; i++)
						{
							Attachment linkedObject = obj.Link.LinkObject as Attachment;
							Attachment testAttachment =  pDocument.m_Attachments[i];
							if (testAttachment != null && linkedObject != null)
							{
								if (testAttachment.IDClip == linkedObject.IDClip)
								{
									obj.Link.LinkObject = testAttachment;
									break;
								}
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Pages and attachments are disposed only on explicit disposal, and each exception is
		/// handled so the remaining items are still disposed. The Ink object is released on both
		/// paths.
		/// </summary>
		protected override void Dispose(bool pDisposing)
		{
			if (pDisposing)
			{
				for (int i = 0; i < m_Pages.Count; i++)
				{
					try
					{
						m_Pages[i].Dispose();
					}
					catch(Exception ex)
					{
						ExceptionService.Instance.HandleException("TODO: change message here", ex);
					}
				}

				for (int i = 0; i < m_Attachments.Count; i++)
				{
					try
					{
						m_Attachments[i].Dispose();
					}
					catch(Exception ex)
					{
						ExceptionService.Instance.HandleException("TODO: change message here", ex);
					}
				}
			}
			if (m_InkForSmooth != null)
			{
				m_InkForSmooth.Dispose();
				m_InkForSmooth = null;
			}
			base.Dispose(pDisposing);
		}

		/// <summary>
		/// The |= operator does not short-circuit, so every page closes its audio device; the
		/// result is true if any page reported true.
		/// </summary>
		public bool StopAudio()
		{
			bool result = false;
			foreach (Page page in this.m_Pages)
			{
				result |= page.CloseAudioDevice(true);
			}
			return result;
		}

		public Attachment AddAttachment(string pStrFileName)
		{
			try
			{
				BGPageSource blobSource = BLOBSourceManager.GetBlobSource(pStrFileName, true);
				Attachment attachment = new Attachment(blobSource);
				attachment.Name = System.IO.Path.GetFileName(pStrFileName);
				// When the path has no backslash, LastIndexOf returns -1 and Remove(0, 0) keeps
				// the whole string.
				attachment.DisplayName = pStrFileName.Remove(0, (pStrFileName.LastIndexOf('\\') + 1));
				attachment.AttachmentType = AttachmentType.EA_DETAIL;
				// The attachment is added to the list after its BLOB stream is read.
				if (blobSource != null)
				{
					blobSource.GetBLOBStream();
				}
				// Because the stream is read first, a failure leaves the list unchanged and the
				// method returns null; a FileAccessException also shows its message to the user.
				m_Attachments.Add(attachment);
                return attachment; 
			}
            catch (FileAccessException e)
            {
                ExceptionService.Instance.HandleException("Unable to add attachment.", e);
                MessageBox.ShowOKWarning(e.Message);
            }
			catch(Exception ex)
			{
				ExceptionService.Instance.HandleException("Unable to add attachment.", ex);
			}
            return null;
		}

		/// <summary>
		/// The attachment is listed before its stream is read, so if GetBLOBStream throws, the
		/// exception reaches the caller with the attachment already in the list.
		/// </summary>
		public void AddAttachment(Attachment pAttachment)
		{
			m_Attachments.Add(pAttachment);
            if (pAttachment.Source != null)
            {
                pAttachment.Source.GetBLOBStream();
            }
		}

		public void RemoveAttachment(Attachment pAttachment)
		{
			m_Attachments.Remove(pAttachment);
		}

		public int GetPageIndex(Page pPage)
		{
			return m_Pages.IndexOf(pPage);
		}
		public void AddPage(Page pPage)
		{
			m_Pages.Add(pPage);
			pPage.Document = this;
		}
		public void InsertPage(int index, Page page)
		{
			m_Pages.Insert(index, page);
			page.Document = this;
		}
		/// <summary>
		/// The back-reference is cleared even when the page is not in this document.
		/// </summary>
		public void RemovePage(Page pPage)
		{
			pPage.Document = null;
			m_Pages.Remove(pPage);
		}
		/// <summary>
		/// Remove page from the collection.
		/// </summary>
		public void RemovePage(int pIndex)
		{
			// Indices at or past the end are ignored.
			if (Pages.Count > pIndex)
			{
				this.RemovePage(this.Pages[pIndex]);
			}
		}
		/// <summary>
		/// The removed pages keep their Document back-reference.
		/// </summary>
		public void ClearPages()
		{
			m_Pages.Clear();
		}
		/// <summary>
		/// A new list replaces the old one, so read-only views taken earlier from Pages still show
		/// the old order. pNewPosition is read after removal: moving A to 2 in A,B,C gives B,C,A.
		/// </summary>
		public void MovePage(Page pPage, int pNewPosition)
		{
			List<Page> pages = new List<Page>(this.m_Pages);
			pages.Remove(pPage);
			pages.Insert(pNewPosition, pPage);
			this.m_Pages = pages;
		}
		/// <summary>
		/// Out-of-range positions are silently ignored, unlike InsertPage(int, Page), which lets
		/// List.Insert throw.
		/// </summary>
		public void InsertPage(Page pPage, int pPosition)
		{
			if ((pPosition >= 0 && pPosition <= this.m_Pages.Count))
			{
				this.m_Pages.Insert(pPosition, pPage);
				pPage.Document = this;
			}
		}
		public override void VisitObject(IVisitor pVisitor)
		{
			pVisitor.VisitDocument(this);
		}

		#region IEquatable<Document> Members

		/// <summary>
		/// The saved flag is part of equality, so an edited copy differs from its original.
		/// </summary>
		public bool Equals(Document other)
		{
			if (ReferenceEquals(null, other)) return false;
			if (ReferenceEquals(this, other)) return true;
			return base.Equals(other)
				&& Utility.AreEquals(other.m_Attachments, m_Attachments)
				&& Equals(other.m_Author, m_Author)
				&& Equals(other.m_Comments, m_Comments)
				&& other.m_Info.Equals(m_Info)
				&& Equals(other.m_Filename, m_Filename)
				&& Utility.AreEquals(other.m_Pages, m_Pages)
				&& Equals(other.m_Title, m_Title)
				&& other.m_IsDocumentSaved.Equals(m_IsDocumentSaved);
		}

		/// <summary>
		/// Indicates whether the current object is equal to another object of the same type.
		/// </summary>
		/// <returns>
		/// true if the current object is equal to the <paramref name="obj"/> parameter; otherwise, false.
		/// </returns>
		/// <param name="obj">An object to compare with this object.</param>
		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			return Equals(obj as Document);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				int result = base.GetHashCode();
				// Lists add only their element count, so two documents that are Equal hash alike.
				result = (result*397) ^ (m_Attachments != null ? m_Attachments.Count : 0);
				result = (result*397) ^ (m_Author != null ? m_Author.GetHashCode() : 0);
				result = (result*397) ^ (m_Comments != null ? m_Comments.GetHashCode() : 0);
				result = (result*397) ^ m_Info.GetHashCode();
				result = (result*397) ^ (m_Filename != null ? m_Filename.GetHashCode() : 0);
				result = (result*397) ^ (m_Pages != null ? m_Pages.Count : 0);
				result = (result*397) ^ (m_Title != null ? m_Title.GetHashCode() : 0);
				result = (result*397) ^ m_IsDocumentSaved.GetHashCode();
				return result;
			}
		}

		#endregion

		/// <summary>
		/// Stops at the first page that reports a link; the delete and page-link variants below
		/// likewise just delegate to every page.
		/// </summary>
		public bool HasLinksToAttachment(Attachment attachment)
		{
			foreach(Page page in this.Pages)
			{
				if (page.HasLinksToAttachment(attachment))
					return true;
			}
			return false;
		}
		
		public void DeleteLinksToAttachment(Attachment attachment)
		{
			foreach (Page page in this.Pages)
			{
				page.DeleteLinksToAttachment(attachment);
			}
		}

		public bool HasLinksToPage(Guid pageGuid)
		{
			foreach (Page page in this.Pages)
			{
				if (page.HasLinksToPage(pageGuid))
					return true;
			}
			return false;
		}
		
		public void DeleteLinksToPage(Guid pageGuid)
		{
			foreach (Page page in this.Pages)
			{
				page.DeleteLinksToPage(pageGuid);
			}
		}
	}
}
