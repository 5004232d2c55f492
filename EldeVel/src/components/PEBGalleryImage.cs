using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using EldeVel.Controller;
using EldeVel.DocumentLoadSave;
using EldeVel.DocumentLoadSave.DocumentLoad;
using EldeVel.GUI;
using EldeVel.Graphics;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;
using EldeVel.Utility;
using EldeVel.Utility.Logger;

namespace EldeVel.components
{
	public class PEBGalleryImage : GalleryImage
	{
		public PEBGalleryImage(string fileName)
			: base(fileName)
		{
		}

		private static Document TryLoadDocument(string fileName, IProgressForm progressBarForm)
		{
			Document document = null;
			// A missing file is handled like a failed load, so a document is always returned.
			if (System.IO.File.Exists(fileName))
			{
				document = LoadDocument(fileName, progressBarForm);
			}
			// After a failed load an empty document is used. The source file is renamed to
			// .wrong_gitem and its cached .tmb is deleted, so the bad item is not loaded again.
			if (document == null)
			{
				document = new Document();

				try
				{
					System.IO.File.Move(fileName, System.IO.Path.ChangeExtension(fileName, ".wrong_gitem"));
					System.IO.File.Delete(fileName + ".tmb");
				}
				catch (System.Exception ex)
				{
					ExceptionService.Instance.HandleException(ex.Message, ex);
				}
			}
			return document;
		}

		private static Document LoadDocument(string fileName, IProgressForm progressBarForm)
		{
			// Two temp file names are joined to build a unique extraction folder. The files
			// themselves are deleted because only their names are needed.
			string tempFile = System.IO.Path.GetTempFileName();
			string tempFolder = System.IO.Path.GetTempFileName();

			string directory = System.IO.Path.GetDirectoryName(tempFile) + System.IO.Path.DirectorySeparatorChar +
							   System.IO.Path.GetFileNameWithoutExtension(tempFile) + System.IO.Path.GetFileNameWithoutExtension(tempFolder);
			try
			{
				System.IO.File.Delete(tempFile);
				System.IO.File.Delete(tempFolder);
			}
			catch (System.Exception ex)
			{
				ExceptionService.Instance.HandleException(ex.Message, ex);
			}

			int errorCode;
			DocumentLoadArgs args = new DocumentLoadArgs(fileName, false, directory);

			Document document = DocumentLoadSave.Utility.LoadDocument(DocumentType.Pex, args, out errorCode, progressBarForm);

			// Check if a Owl project needs to be loaded.
			if (errorCode == -1)
			{
				document = DocumentLoadSave.Utility.LoadDocument(DocumentType.Owl, args, out errorCode, progressBarForm);
			}

				
			try
			{
				// The extraction folder is deleted even when loading failed.
				System.IO.Directory.Delete(directory, true);
			}
			catch (System.Exception ex)
			{
				ExceptionService.Instance.HandleException("TODO: change message here", ex);
			}
			// Only error code 0 counts as success; any other code gives null to the caller.
			return errorCode == 0 ? document : null;
		}

		private static Image CreateDocumentImage(Document doc)
		{
			Model.Utility.GenerateFreezeFrameForDoc(null, doc);

			// Only the first page is drawn. Its frame's Point2 sets the image size, so the frame
			// is assumed to start at 0,0.
			var clonedPage = doc.Pages[0];
			int imageWidth = (int)clonedPage.Frame.Point2.X;
			int imageHeight = (int)clonedPage.Frame.Point2.Y;

			// The page is cloned so that changing shade types for the image does not change the
			// document's own page.
			Page page = clonedPage.Clone();

			var list = new List<ObjectWithProperties>(page);
			for (int i = 0; i < list.Count; i++)
			{
				var owp = list[i];
				UnShadeAllShadedObjects(owp);
			}

			// Dispose the image generation engine after the image is created.
			using (GDIEngine2 engineForImages = new GDIEngine2())
			{
				Image bitmap = engineForImages.ToImageEx(page, imageWidth, imageHeight, imageWidth, imageHeight, false);
				return bitmap;
			}
		}

		/// <summary>
		/// This method dig all objects in owp (if owp is object with child) and 
		/// change all shade that has some shade to the reveal shade. because when we create the tmb image we don't need the overlay effect.
		/// </summary>
		public static void UnShadeAllShadedObjects(ObjectWithProperties owp)
		{
			// the overlay type will change the image on the view, and we don't want to do that because this is tmp images and only reveal will do that
			// so we change the type on the go and than we change it back
			if (owp.Shade.ShadeType == ShadeType.Overlay)
			{
				owp.Shade.ShadeType = ShadeType.Reveal;
			}
			// Only an exact Group type is searched for children; subclasses of Group are not.
			if (owp.GetType().Equals(typeof(Group)))
			{
				var group = (Group)owp;
				var list = new List<ObjectWithProperties>(group);
				for (int i = 0; i < list.Count; i++)
				{
					var childOwp = list[i];
					UnShadeAllShadedObjects(childOwp);
				}
			}
		}


		private Document document;
		public Document Document
		{
			get { return document; }
			private set { document = value; }
		}

		public List<ObjectWithProperties> GetObjects(IProgressForm pForm)
		{
			if (Document == null)
			{
				// The document is loaded once and kept, and later calls reuse it.
				Document = TryLoadDocument(m_pFileName, pForm);
			}
			if (Document.Pages.Count > 0)
			{
				var page = Document.Pages[0];
				if (page != null && page.Count > 0)
				{
					return new List<ObjectWithProperties>(page);
				}
			}
			return new List<ObjectWithProperties>();
		}

		public override Image GetThumbnailImage(int width, int height)
		{
			if (m_pThumb == null)
			{
				//Check the existance of thumbnail image
				m_pThumb = TryReadTmbFile(GetTmbFileFullName(m_pFileName), m_pFileName);
				if (m_pThumb != null)
				{
					//If image is not fit to requested sizes re-scale it
					Image loaded = m_pThumb;
					m_pThumb = ResizeImage(loaded, new Size(width, height));
					if (!ReferenceEquals(loaded, m_pThumb)) loaded.Dispose();
				}
			}
			if (m_pThumb == null)
			{
				if (Document == null)
				{
					Document = TryLoadDocument(m_pFileName, null);
				}
				Image image = CreateDocumentImage(Document);
				m_pThumb = ImagesHelper.CreateThumbnailImage(image, width, height);
				if (!ReferenceEquals(image, m_pThumb)) image.Dispose();
				string tmbPath = GetTmbFileFullName(m_pFileName);
				try
				{
					// A failed save is only logged; the thumbnail made in memory is still
					// returned.
					m_pThumb.Save(tmbPath);
				}
				catch (ExternalException e)
				{
					EldeVelLogManager.Logger.LogError(string.Format("Error while saving the tmb image for GITEM. Path: {0}", tmbPath), e);
				}
			}
			return m_pThumb;
		}

		public override void Dispose()
		{
			if (Document != null)
			{
				Document.Dispose();
			}
			base.Dispose();
		}

	}
}
