/*
 * Moves drawing objects between the editor and the Windows clipboard. Copy and cut clone the
 * current selection and serialize the clones into the custom "PNSObjects30" format. They also add
 * a file drop list of linked attachment files and a thumbnail bitmap of the clones drawn on a
 * temporary page. Paste checks formats in a fixed priority order: the custom object format, then
 * file drops, then bitmap, RTF and Unicode text, and each path creates objects through
 * CommandManager.CreateImmediately. Each page's PasteCounter is reset by every copy and raised
 * after each successful object paste, so repeated pastes land at growing offsets;
 * CanPasteFromClipboard follows the same format order as Paste.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

using CommonConfiguration;

using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Commands;
using EldeVel.Model.Dialogs;
using EldeVel.Model.Drawn;
using Group = EldeVel.Model.Drawn.Group;
using EldeVel.Model.Factory;
using EldeVel.Model.Interface;
using EldeVel.Model.Property;

using EldeVel.DocumentLoadSave.DocumentLoad.Clipboard;
using EldeVel.DocumentLoadSave.DocumentSave.Clipboard;

using EldeVel.Utility;
using EldeVel.Localization;


namespace EldeVel
{
	public class ClipboardProccesing
	{
		/// <summary>
		/// Backing field for the singleton, created on the first read of Instance.
		/// </summary>
		private static ClipboardProccesing m_Instance;

		public static ClipboardProccesing Instance
		{
			get
			{
				if ( m_Instance == null )
				{
					m_Instance = new ClipboardProccesing();
				}
				return m_Instance;
			}
		}

		private ClipboardProccesing()
		{
		}

		/// <summary>
		/// Failures are reported through ExceptionService and not passed on, whereas
		/// CopyToClipboard reports and then rethrows.
		/// </summary>
		public void Copy( IController presenter, Document doc )
		{
			try
			{
				this.CopyToClipboard( presenter, doc );
			}
			catch ( Exception _Exception )
			{
				ExceptionService.Instance.HandleException( "TODO: change message here", _Exception );
			}
		}

		/// <summary>
		/// Recursively gathers attachment file paths for the object and, for a Group, for every
		/// member as well, including the group's own link. Only non-embedded links whose LinkObject
		/// is an Attachment with a Source add a path. The result can hold duplicates;
		/// CopyToClipboard removes them.
		/// </summary>
		public List<string> GetFileNamesToCopy( ObjectWithProperties pObj )
		{
			List<string> rObj = new List<string>();

			if ( pObj is Group )
			{
				foreach ( ObjectWithProperties item in ((Group)pObj) )
				{
					rObj.AddRange( GetFileNamesToCopy( item ) );
				}
			}

			if ( pObj.Link.LinkType != LinkType.Embed )
			{
				Attachment attachment = (pObj.Link.LinkObject as Attachment);

				if ( attachment != null && attachment.Source != null )
				{
					rObj.Add( attachment.Source.PathToFile );
				}
			}

			return rObj;
		}

		/// <summary>
		/// Rethrows after reporting, which lets Cut skip deleting the selection when the copy
		/// fails.
		/// </summary>
		public void CopyToClipboard( IController presenter, Document doc )
		{
			try
			{
				DataObject dataObj = new DataObject();

				//copy object to clipboard
				if ( presenter.ActiveView.GetSelection().Count == 0 )
				{
					// With an empty selection the clipboard is left untouched.
					return;
				}

				// Clones are used so the later recentering for the thumbnail does not move the
				// objects on the page.
				List<ObjectWithProperties> objCloneList = new List<ObjectWithProperties>();
				foreach ( ObjectWithProperties obj in presenter.ActiveView.GetSelection() )
				{
					objCloneList.Add( obj.Clone() );
				}

				// Passed as the copy flag of Clipboard.SetDataObject, so the data stays on the
				// clipboard after the application exits only when no file drop list was added.
				bool any = true;

				//copy related filenames
				StringCollection fileNames = new StringCollection();

				foreach ( ObjectWithProperties obj in objCloneList )
				{
					List<string> lAtt = this.GetFileNamesToCopy( obj );

					foreach ( string item in lAtt )
					{
						// Keeps each path once even when several selected objects link the same
						// file.
						if ( !fileNames.Contains( item ) )
						{
							fileNames.Add( item );
						}
					}
				}

				MemoryStream memStream = new MemoryStream();
				// The stream is written here, before the recentering below, so the serialized
				// objects keep their on-page positions.
				ArrayListSerializer.Serialize( EBConfigManager.Instance().GetProperties().TempDirectory, memStream, objCloneList );
				dataObj.SetData( "PNSObjects30", memStream );
				if ( fileNames.Count > 0 )
				{
					any = false;
					dataObj.SetFileDropList( fileNames );
				}
				// Restarting every page's counter makes the next paste of this new content begin
				// from the smallest offset.
				foreach ( Page page in doc.Pages )
				{
					page.PasteCounter = 0;
				}

				// Shifts the clones so the selection's center lands at (0,0). For a bound from
				// (10,20) to (110,60), distanceX is 100 and distanceY is 40, so an object at
				// (10,20) moves to (-50,-20).
				AbstractRectangle rect = ObjectWithProperties.GetSelectionBoundFor( objCloneList );
				float distanceX = rect.Point2.X - rect.Point1.X;
				float distanceY = rect.Point2.Y - rect.Point1.Y;
				foreach ( ObjectWithProperties obj in objCloneList )
				{
					obj.Position = new PointF( obj.Position.X - rect.Point1.X - distanceX / 2f, obj.Position.Y - rect.Point1.Y - distanceY / 2f );
				}

				// The thumbnail page is the bound plus a 20-unit margin, so a 100 by 40 bound
				// gives a 120 by 60 white page.
				distanceX = rect.Point2.X - rect.Point1.X + 20;
				distanceY = rect.Point2.Y - rect.Point1.Y + 20;
				AbstractPropertySet properties = new AbstractPropertySet();
				properties.Add( PropertyTypes.BackgroundColor, new ColorPropertyValue( Color.FromArgb( 255, 255, 255 ) ) );
				Page dummyPage = new Page( (uint)distanceX, (uint)distanceY, properties);
				foreach ( ObjectWithProperties obj in objCloneList )
				{
					dummyPage.Add( obj );
				}
				Image bmap = presenter.ActiveView.GetThumbnailImage( dummyPage, (int)distanceX, (int)distanceY, true, false, true );
				dataObj.SetImage( bmap );
				Clipboard.SetDataObject( dataObj, any );
				// The temporary page is disposed only after the image has been placed on the
				// clipboard.
				dummyPage.Dispose();
			}
			catch ( Exception ex )
			{
				ExceptionService.Instance.HandleException( "TODO: change message here", ex );
				throw;
			}
		}

		public void Cut( IController presenter, Document doc )
		{
			try
			{
				this.CopyToClipboard( presenter, doc );
			}
			catch ( Exception _Exception )
			{
				ExceptionService.Instance.HandleException( "TODO: change message here", _Exception );
				return;
			}
			// The selection is deleted only when copying succeeded, so the clipboard holds what
			// was cut.
			CommandManager.Instance.DeleteSelection( presenter );
		}

		/// <summary>
		/// The first matching format wins. Bitmap, RTF and text are tried only when no file drop
		/// list is present, so a file drop that is not a string array pastes nothing.
		/// </summary>
		public void Paste( MainControl mainControl, IController presenter, Document doc )
		{
			IDataObject clipBoardData = Clipboard.GetDataObject();
			if ( clipBoardData == null )
			{
				return;
			}
			
			if (clipBoardData.GetDataPresent("PNSObjects30"))
			{
				// Copies the clipboard bytes into a new stream, so deserialization starts at
				// position zero.
				ClipboardProccesing.PastePNSObject(new MemoryStream(((MemoryStream)clipBoardData.GetData("PNSObjects30")).ToArray()), doc, presenter);
				return;
			}
			
			if (clipBoardData.GetDataPresent(DataFormats.FileDrop))
			{
				string[] fileName = clipBoardData.GetData(DataFormats.FileDrop) as string[];
				if (fileName != null)
				{
					// Only files that exist raise the offset, so three names with the middle one
					// missing load at offsets 0 and 1.
					int offset = 0;
					string[] strArrays = fileName;
					for (int i = 0; i < strArrays.Length; i++)
					{
						string str = strArrays[i];
						if (File.Exists(str))
						{
							mainControl.LoadObject(str, false, -1, -1, offset, null);
							offset++;
						}
					}
					return;
				}
			}
			else 
			{
				if (clipBoardData.GetDataPresent(DataFormats.Bitmap)) 
				{
					PasteBitmap((Image)clipBoardData.GetData(DataFormats.Bitmap), presenter);
					return;
				}
				if (clipBoardData.GetDataPresent(DataFormats.Rtf))
				{
					PasteRTF((string)clipBoardData.GetData(DataFormats.Rtf), presenter);
					return;
				}
				if (clipBoardData.GetDataPresent(DataFormats.UnicodeText))
				{
					PasteUnicodeText((string)clipBoardData.GetData(DataFormats.UnicodeText), presenter);
				}
			}
		}
		
        /// <summary>
        /// Builds a rectangle of the image's size around the factory's ObjectLocation. A 300 by 200
        /// image centered at (0,0) gives (-150,-100) to (150,100); the int casts truncate toward
        /// zero.
        /// </summary>
        private static void PasteBitmap(Image image, IController controller)
        {
        	ImageBlobSource imageBlobSource = BLOBSourceManager.GetBlobSource(image);
            if (imageBlobSource.Image != null)
            {
                BitmapImageCreationFactory imageFactory = new BitmapImageCreationFactory(imageBlobSource);
                PointF center = imageFactory.ObjectLocation;
                Size imageSize = imageBlobSource.Image.Size;
                int startX = (int)(center.X - imageSize.Width / 2f);
                int endX = (int)(center.X + imageSize.Width / 2f);
                int startY = (int)(center.Y - imageSize.Height / 2f);
                int endY = (int)(center.Y + imageSize.Height / 2f);
                CommandManager.Instance.CreateImmediately(new PointF(startX, startY), new PointF(endX, endY), imageFactory, controller);
            }
        }

        /// <summary>
        /// Pictures are stripped from the RTF first. The box receives an extra "S" line, used only
        /// for measuring so the last real line is covered. The string passed on is pStr, which does
        /// not contain that line.
        /// </summary>
        private static void PasteRTF(String pStr, IController pPresenter)
		{
			pStr = RTFFormater.RemovePict(pStr);
			RichTextBox50 rtf = new RichTextBox50();
			rtf.Width = 640;
			rtf.Height = 480;
			rtf.DetectUrls = false;
			rtf.Rtf = pStr;
			rtf.AppendText("\nS");
			rtf.SelectAll();
			if (Locale.IsRightToLeft)
			{
				// Right alignment is applied to the string after measurement, so it does not
				// change the measured size.
				pStr = RTFFormater.SetParagrafAlignment(HorizontalAlignment.Right, pStr);
			}
			ClipboardProccesing.CreateTextObject(pStr, ClipboardProccesing.GetTextSize(rtf), pPresenter);
		}
		
		/// <summary>
		/// Turns plain text into RTF by loading it into the box, applying 12-point generic
		/// sans-serif, reading SelectedRtf and rewriting the font name. The measured width is then
		/// padded by 35.
		/// </summary>
		private static void PasteUnicodeText(String pStr, IController pPresenter)
		{
			RichTextBox50 rtf = new RichTextBox50();
			rtf.Width = 640;
			rtf.Height = 480;
			rtf.DetectUrls = false;
			rtf.Text = pStr;
			rtf.SelectAll();
			rtf.SelectionFont = new Font(FontFamily.GenericSansSerif, 12f, FontStyle.Regular);
			pStr = rtf.SelectedRtf;
			pStr = RTFFormater.SetFontName(FontFamily.GenericSansSerif.Name, pStr);
			rtf.SelectedRtf = pStr;
			rtf.AppendText("\nS");
			rtf.SelectAll();
			if (Locale.IsRightToLeft)
			{
				pStr = RTFFormater.SetParagrafAlignment(HorizontalAlignment.Right, pStr);
			}
			SizeF s = ClipboardProccesing.GetTextSize(rtf);
			s.Width = s.Width + 35f;
			ClipboardProccesing.CreateTextObject(pStr, s, pPresenter);
		}
		
		private static void PastePNSObject(Stream pSelStream, Document pDocument, IController pPresenter)
		{
			try
			{
				// An empty result ends the paste with nothing created.
				List<ObjectWithProperties> objs = ArrayListDeserializer.Deserialize(EBConfigManager.Instance().GetProperties().TempDirectory, pSelStream, pDocument);
				if (objs.Count == 0)
				{
					return;
				}
				try
				{
					Page page = pPresenter.GetCurrentPage();
					int pasteCounter = page.PasteCounter;
					// Positions are wrapped into 97% of the page frame, measured from its left and
					// top edges.
					float width = page.Frame.Width * 0.97f;
					float height = page.Frame.Height * 0.97f;
					float positionX = 0f - page.Frame.Width / 2f;
					float positionY = 0f - page.Frame.Height / 2f;
					foreach (ObjectWithProperties obj in objs)
					{
						bool objectIsSame = false;
						foreach (ObjectWithProperties objInPage in page)
						{
							if (obj.IDClip != objInPage.IDClip)
							{
								continue;

							}
							objectIsSame = true;
							break;
						}
						// The offset is 30 per earlier paste on this page, plus 30 more when any
						// pasted object shares an IDClip with an object already on the page. With
						// a 1000-wide frame (width 970, positionX -500) and an offset of 30, X=100
						// becomes (600+30)%970-500 = 130. X=460 becomes (990%970)-500 = -480,
						// wrapping to the left edge.
						int offsetMultiplicator = 30 * (pasteCounter + (objectIsSame ? 1 : 0));
						Line line = obj as Line;
						if (line != null)
						{
							// A line is moved by shifting both endpoints by the same delta,
							// computed from Point1.
							float posXDist = (line.AbstractLine.Point1.X - positionX + (float)offsetMultiplicator) % width + positionX - line.AbstractLine.Point1.X;
							float posYDist = (line.AbstractLine.Point1.Y - positionY + (float)offsetMultiplicator) % height + positionY - line.AbstractLine.Point1.Y;
							line.AbstractLine.Point1 = new PointF(line.AbstractLine.Point1.X + posXDist, line.AbstractLine.Point1.Y + posYDist);
							line.AbstractLine.Point2 = new PointF(line.AbstractLine.Point2.X + posXDist, line.AbstractLine.Point2.Y + posYDist);
						}
						else
						{
							obj.Position = new PointF((obj.Position.X - positionX + (float)offsetMultiplicator) % width + positionX, (obj.Position.Y - positionY + (float)offsetMultiplicator) % height + positionY);
						}
						// Fresh IDs keep the pasted objects distinct from the ones still held on
						// the clipboard.
						obj.IDClip = Guid.NewGuid();
						obj.ID = Guid.NewGuid();
					}
					EldeVel.Model.Utility.ProcessObjects(objs);
					page.PasteCounter = page.PasteCounter + 1;
				}
				catch (Exception ex)
				{
					// If positioning fails, the objects are still created at their unadjusted
					// positions and the counter is not raised.
					ExceptionService.Instance.HandleException("TODO: change message here", ex);
				}
				CreationFactory factory = new SimpleObjectsCreationFactory(objs);
				CommandManager.Instance.CreateImmediately(PointF.Empty, PointF.Empty, factory, pPresenter);
				
				// The new objects become the selection, with the additions batched between
				// BeginUpdate and EndUpdate.
				pPresenter.ActiveView.GetSelection().BeginUpdate();
				foreach (ObjectWithProperties obj in objs) 
				{
					pPresenter.ActiveView.GetSelection().Add(obj);
				}
				pPresenter.ActiveView.GetSelection().EndUpdate();
			}
			catch (Exception exception)
			{
				ExceptionService.Instance.HandleException(Locale.PnsPasteFailed, exception);
				EldeVel.Utility.MessageBox.ShowOKError(Locale.PnsPasteFailed);
			}
		}
		
		/// <summary>
		/// Starts from RTF.ActualSize and enlarges it to the farthest X and Y of any character
		/// position in the selected text. Callers must call SelectAll first, or nothing is scanned.
		/// </summary>
		private static SizeF GetTextSize(RichTextBox pRTF)
		{
			SizeF size = RTF.ActualSize(pRTF.Rtf, false, false, 0);
			for (int i = 0; i < pRTF.SelectedText.Length; i++)
			{
				if (pRTF.GetPositionFromCharIndex(i).X > size.Width)
				{
					size.Width = (float)pRTF.GetPositionFromCharIndex(i).X;
				}
				if (pRTF.GetPositionFromCharIndex(i).Y > size.Height)
				{
					size.Height = (float)pRTF.GetPositionFromCharIndex(i).Y;
				}
			}
			return size;
		}
		
		/// <summary>
		/// Example with a random center of (10,-20) and a size of 200 by 50: Position becomes
		/// (110,5), the text part spans (-100,-25) to (100,25), and the creation rectangle is
		/// (-90,-45) to (110,5).
		/// </summary>
		private static void CreateTextObject(String pStr, SizeF pTextSize, IController pPresenter)
		{
			PointF centerPoint = GetRandomCenteredPoint();
			AbstractPropertySet set = new AbstractPropertySet();
			set.Add(PropertyTypes.InnerColor, new TransparencyPropertyValue());
			EldeVel.Model.Drawn.Text text = new EldeVel.Model.Drawn.Text(set);
			text.Frame = new AbstractRectangle(new PointF(0.0f, 0.0f), new PointF(pTextSize.Width, pTextSize.Height));
			text.Position = new PointF(centerPoint.X + pTextSize.Width / 2.0f, centerPoint.Y + pTextSize.Height / 2.0f);
			AbstractTextualObject textPart = new AbstractTextualObject(pStr, new PointF(0.0f, 0.0f), new PointF(pTextSize.Width, pTextSize.Height));
			textPart.Point1 = new PointF(-Math.Abs(centerPoint.X - text.Position.X), -Math.Abs(centerPoint.Y - text.Position.Y));
			textPart.Point2 = new PointF(Math.Abs(centerPoint.X - text.Position.X), Math.Abs(centerPoint.Y - text.Position.Y));
			text.AbstractTextualObject = textPart;
			TextCreationFactory createFactory = new TextCreationFactory(text);
			CommandManager.Instance.CreateImmediately(new PointF(centerPoint.X - pTextSize.Width / 2.0f, centerPoint.Y - pTextSize.Height / 2.0f), new PointF(centerPoint.X + pTextSize.Width / 2.0f, centerPoint.Y + pTextSize.Height / 2.0f), createFactory, pPresenter);
		}
		
		/// <summary>
		/// Returns a point with each coordinate in the range -100 up to, but not including, 100,
		/// using a new Random on every call.
		/// </summary>
		private static PointF GetRandomCenteredPoint()
		{
			Thread.Sleep(1);
			Random random = new Random();
			float x = (float)(random.NextDouble() * 200d - 100d);
			float y = (float)(random.NextDouble() * 200d - 100d);
			return new PointF(x, y);
		}
		
		/// <summary>
		/// Mirrors the order in Paste. A present file drop list decides the answer by itself and
		/// does not fall back to the other formats.
		/// </summary>
		public bool CanPasteFromClipboard(Document pDocument)
		{
			IDataObject clipBoardData = Clipboard.GetDataObject();
			if (clipBoardData == null)
			{
				return false;
			}
			if (clipBoardData.GetDataPresent("PNSObjects30"))
			{
				// Uses a copied stream, as Paste does, and reports true only when at least one
				// object can be read.
				List<ObjectWithProperties> objs = ArrayListDeserializer.CanDeserialize(EBConfigManager.Instance().GetProperties().TempDirectory, new MemoryStream(((MemoryStream)clipBoardData.GetData("PNSObjects30")).ToArray()), pDocument);
				return objs != null && objs.Count > 0;
			}
			
			if (clipBoardData.GetDataPresent(DataFormats.FileDrop))
			{
				return IsFileDropDataCorrect(clipBoardData);
			}
			return  clipBoardData.GetDataPresent(DataFormats.Bitmap) || clipBoardData.GetDataPresent(DataFormats.Rtf) || clipBoardData.GetDataPresent(DataFormats.UnicodeText);
		}
		
		/// <summary>
		/// True when at least one listed path names an existing file.
		/// </summary>
		private static bool IsFileDropDataCorrect(IDataObject data)
		{
			string[] fileNames = data.GetData(DataFormats.FileDrop) as string[];
			if (fileNames == null)
			{
				return false;
			}

			foreach (string file in fileNames)
			{
				if (File.Exists(file))
				{
					return true;
				}
			}
			return false;
		}
	}
}
