/*
 * A process-wide singleton that inserts a file into the current page, choosing the handler by
 * lower-cased extension: .pwb files are opened, images, videos and .swf files become page objects,
 * and a null file name inserts an existing attachment instead. A second path takes file names sent
 * from another window in a COPYDATASTRUCT message. Each accepted name is queued, and a registered
 * message is posted back to the receiving window. When that message arrives,
 * HandleInsertMediaMessage loads the file at the view centre and then deletes it. Both steps
 * refuse files while the page caption is "Transparent" or while another captioned window of this
 * process is showing.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Drawing;
using EldeVel.Controller.ToolPalette;
using EldeVel.Localization;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Configuration;
using EldeVel.Utility.dialogs;
using EldeVel.Utility.interfaces;
using EldeVel.Utility;
using System.Windows.Interop;
using EldeVel.Model.Interface;
using EldeVel.Model.Drawn;
using Win32Interop;
using System.Windows.Forms;
using CommonConfiguration;
using MessageBox = EldeVel.Utility.MessageBox;
using SingletonRepository = EldeVel.Model.SingletonRepository;
	
namespace EldeVel.DrawingTool
{
	/// <summary>
	/// Inserts media files and attachments into the current page.
	/// </summary>
	public class MediaLoad
	{		
		#region Fields		
		/// <summary>
		/// Created lazily by Instance under m_LockObj.
		/// </summary>
		private static MediaLoad m_Instance;
		/// <summary>
		/// The message id comes from RegisterWindowMessage, so every window that registers the same
		/// name gets the same id.
		/// </summary>
		public readonly uint m_WM_PbInsMediaMsg;
		/// <summary>
		/// File names waiting to be loaded, taken first in, first out. The list is created on first
		/// use.
		/// </summary>
		private  System.Collections.Generic.List<string> m_InsMediaList;
		/// <summary>
		/// The window that sent a zero-length data message; PostDocCamQuitMessage posts WM_QUIT to
		/// it.
		/// </summary>
		private  IntPtr m_docCamHwnd;
		/// <summary>
		/// Written only by EnumWindowsProc while HasModalDialog runs the enumeration.
		/// </summary>
		private  bool m_hasModalDialog;
		private  static readonly object m_LockObj = new object();
		/// <summary>
		/// Cached handle of the tool palette window. It stays zero until the palette exists and has
		/// a handle.
		/// </summary>
		private  IntPtr m_wbToolPaletteHwnd = IntPtr.Zero;
		public bool m_bVideoError;
		public bool m_bFlashError;
		#endregion // Fields

		#region Constructors
		/// <summary>
		/// Gets the single instance of the MediaLoad class.
		/// </summary>
        public static MediaLoad Instance
        {
            get
            {
                // Double-checked locking: the unlocked test skips the lock once the instance
                // exists, and the second test under the lock stops two threads from both creating
                // one.
                if(m_Instance == null)
                {
                    lock(m_LockObj)
                    {
                        if(m_Instance == null)
                        {
                            m_Instance = new MediaLoad();
                        }
                    }
                }
                return m_Instance;
            }
        }
		private MediaLoad()
		{
			// Registering here means HandleCopyDataMessage and HandleInsertMediaMessage use the
			// same id.
			m_WM_PbInsMediaMsg = User32.RegisterWindowMessage("WM_PBINSMEDIA");
		}
		#endregion Constructors

		#region Methods
		#region Public Methods

		/// <summary>
		/// The handlers are tried in order, and each returns false both for an extension it does
		/// not handle and for a failure. An image that fails to load therefore falls through to
		/// LoadVideo and LoadFlash, which also reject its extension, so nothing is inserted. The
		/// wait cursor is restored in the finally block even if a handler throws.
		/// </summary>
		public void LoadObject(string pFileName, bool bSaveFolder, Int32 nX, Int32 nY, int i, Attachment atSource)
		{
			Cursor c = Cursor.Current;
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				m_bFlashError = false;
				m_bVideoError = false;

				if(pFileName == null)
				{
					LoadAttachment(atSource, nX, nY, i);
					return;
				}
				if(LoadDocument(pFileName) == true)
					return;
				else if(LoadObjectImage(pFileName, atSource, bSaveFolder, nX, nY, i) == true)
					return;
				else if(LoadVideo(pFileName, atSource, bSaveFolder, nX, nY, i) == true)
					return;
				else
					LoadFlash(pFileName, atSource, bSaveFolder, nX, nY, i);
			}
			finally
			{
				Cursor.Current = c;
			}
		}

		/// <summary>
		/// Screen coordinates are shifted by 30 * i on both axes, so several files dropped together
		/// cascade: i = 2 adds 60 pixels to x and to y.
		/// </summary>
		private PointF GetPointToInsertObject(Int32 nX,Int32 nY, int i)
		{
			if(nX >= 0 && nY >= 0)
			{
				IView view = SingletonRepository.ServiceManager.GetController().ActiveView;

				Point mousePoint = view.PointToClient(new Point(nX + 30 * i,nY + 30 * i));
				// A point outside the client area, or negative nX or nY, falls back to a random
				// point.
				if(mousePoint.X >= 0 && mousePoint.Y >= 0 && mousePoint.X < view.Width && mousePoint.Y < view.Height)
					return view.ViewPointToWorldPoint((PointF)mousePoint);
			}
			return (PointF)GetRandomInsertionPoint();
		}
		#endregion // Public Methods

		#region Private Methods
		/// <summary>
		/// With an attachment, its existing Source is reused and pFileName is ignored. Without one,
		/// a new source is built from the file.
		/// </summary>
		private static EldeVel.Model.BGPageSource GetNewBlobSource(string pFileName, AbstractBLOBObject atSource)
		{
			BGPageSource blobSource;
			if(atSource == null)
                blobSource = EldeVel.Model.BLOBSourceManager.GetBlobSource(pFileName, (string)null, (MemoryStream)null, Locale.CopyMediaObject , true);
			else
			{
				blobSource = atSource.Source;
			}
			return blobSource;
		}

		/// <summary>
		/// A null attachment inserts nothing.
		/// </summary>
		private void LoadAttachment(Attachment pSourceAttachment, Int32 nX, Int32 nY, int i)
		{
			if(pSourceAttachment != null)
			{
				PointF pos = GetPointToInsertObject(nX,nY,i);
				SingletonRepository.ServiceManager.GetController().CreateTextWithOldAttach(pos, pSourceAttachment);
			}
		}
		
		/// <summary>
		/// The extension is lower-cased first, so ".PWB" also matches. The file goes to the mouse
		/// person's Open command and is not inserted.
		/// </summary>
		private static bool LoadDocument(string pFileName)
		{		
			string ext = Path.GetExtension( pFileName ).ToLower();
			if(ext == ".pwb")
			{
				SingletonRepository.ServiceManager.GetPersonManager().GetMousePerson().GuiCommandManager.GetCommand(GuiCommandType.Open).Execute(pFileName);
				return true;
			}
			return false;
		}
		
		private bool LoadObjectImage(string pFileName, Attachment pSourceAttachment, bool bSaveFolder, Int32 nX, Int32 nY, int i)
		{
			string ext = Path.GetExtension( pFileName ).ToLower();
			if(ext == ".jpg" || ext == ".jpeg" || ext == ".bmp" || ext == ".gif" ||
					ext == ".tif" || ext == ".tiff"|| ext == ".png" || ext == ".wmf" || ext == ".emf")
			{
				try
				{
					ImageBlobSource imgSource = (ImageBlobSource)GetNewBlobSource(pFileName, pSourceAttachment);
					Image image = Image.FromStream(imgSource.GetBLOBStream());
					
					float scalefactor;
					// Images at least 100 pixels on both sides are scaled to 0.20, or to 0.10 when
					// the path lies under the startup or content directory. Smaller images are
					// scaled by 10 divided by their shorter side: 50 wide by 20 high gives 10/20 =
					// 0.5.
					if(image.Height >= 100 && image.Width >= 100)
					{
						scalefactor = (float)0.20;
						string strLowCase = pFileName.ToLower();
						if(strLowCase.StartsWith(Application.StartupPath.ToLower()) || strLowCase.StartsWith(GlobalSettings.GetMyContentDirectory().ToLower()))
							scalefactor = (float)0.10;
					}
					else
						scalefactor = image.Height > image.Width ? 10 / (float)image.Width : 10 / (float)image.Height;
					// The decoded image is only used to measure its size; CreateImage receives the
					// blob source.
					image.Dispose();

					PointF pos = GetPointToInsertObject(nX,nY,i);

					SingletonRepository.ServiceManager.GetController().CreateImage(imgSource, pos, scalefactor);
					return true;
				}
				catch (Exception e)
				{
					// A failed cast to ImageBlobSource lands here too. The user is warned and
					// false is returned.
					ExceptionService.Instance.HandleException("Unable to load image file.", e);
					MessageBox.ShowOKWarning(Locale.Ffailopen);		
				}
			}
			return false;
		}

		private Point GetRandomInsertionPoint()
		{
			IView view = SingletonRepository.ServiceManager.GetController().ActiveView;
			AbstractRectangle frame = SingletonRepository.ServiceManager.GetController().GetCurrentPage().Frame;
			RectangleF viewRect = view.GetViewRectangle();
			// The size is one third of the scaled view rectangle. For example, with viewRect.X =
			// 0.5, Width = 1 and frame.Width = 900, size.Width = 300, x = ceil(0 + 300) = 300, and
			// Random.Next picks from 300 up to but not including 600.
			Size size = new Size((int)Math.Floor(viewRect.Width * frame.Width * 0.33333334F), (int)Math.Floor(viewRect.Height * frame.Height * 0.33333334F));
			int x = (int)Math.Ceiling((viewRect.X-0.5)*frame.Width+size.Width*2/2.0);
			int y = (int)Math.Ceiling((viewRect.Y-0.5)*frame.Height +size.Height*2/2.0);
			Point pt = new Point(x, y);
			
			Random random = new Random();
			return new Point(random.Next(pt.X, (pt.X + size.Width)), random.Next(pt.Y, (pt.Y + size.Height)));
		}

		private bool LoadVideo(string pFileName, Attachment pSourceAttachment, bool bSaveFolder, Int32 nX, Int32 nY, int i)
		{
			string ext = Path.GetExtension( pFileName ).ToLower();

			if( ext.Equals( ".avi" ) || ext.Equals( ".mpeg" ) || ext.Equals( ".mpg" ) || ext.Equals( ".wmv" ) )
			{
				// Only Windows versions 5.1 and later load video. On older versions the method
				// returns false and shows no message.
				if(Environment.OSVersion.Version.Major > 5 || (Environment.OSVersion.Version.Major == 5 && Environment.OSVersion.Version.Minor > 0))
				{ // Windows XP or later
					try
					{
						
						MemoryStream ms = null;
						if(pSourceAttachment != null)
						{
							// The attachment's screenshot stream is passed on with the video; it
							// stays null for a plain file.
							ms = ((AbstractBLOBObject)pSourceAttachment).Source.ScreenshotFromDX;
						}
						BGPageSource source = GetNewBlobSource(pFileName, pSourceAttachment);
						SingletonRepository.ServiceManager.GetController().CreateVideo(GetPointToInsertObject(nX, nY, i),source, ms);
						return true;
					}
					catch( Exception e )
					{
						ExceptionService.Instance.HandleException("Unable to create video object", e);
						// A FileAccessException shows its own message and sets the flag, so the
						// generic warning below is skipped.
						if(e is EldeVel.Model.Exceptions.FileAccessException)
						{
							MessageBox.ShowOKWarning(e.Message);
							m_bVideoError = true;
						}
						if(m_bVideoError == false)
						{
							MessageBox.ShowOKWarning(Locale.Tpfwmperroropen);
							m_bVideoError = true;
						}
					}
				}
			}
			return false;
		}

		private bool LoadFlash(string pFileName, Attachment pSourceAttachment, bool bSaveFolder, Int32 nX, Int32 nY, int i)
		{
			string ext = Path.GetExtension( pFileName ).ToLower();

			if( ext.Equals( ".swf" ) )
			{
				try
				{
					BGPageSource source = GetNewBlobSource(pFileName, pSourceAttachment);
					PointF p = GetPointToInsertObject(nX, nY, i);
					SingletonRepository.ServiceManager.GetController().CreateFlash(p, source);
					return true;
				}
				catch( Exception e )
				{
					ExceptionService.Instance.HandleException("TODO: change message here", e);
					if(m_bFlashError == false)
					{
						MessageBox.ShowOKWarning(Locale.Tpfflasherroropen);
						m_bFlashError = true;
					}
				}
			}
			return false;
		}

		private bool EnumWindowsProc(IntPtr hwnd, IntPtr lParam)
		{
			
			// Returning true continues the enumeration; the palette window is never counted.
			if(m_wbToolPaletteHwnd == hwnd)
				return true;
			int process_id;
			User32.GetWindowThreadProcessId(hwnd, out process_id);
			
			if(System.Diagnostics.Process.GetCurrentProcess().Id == process_id)
			{
				Win32Constants.WindowStyles style = (Win32Constants.WindowStyles)(Int32)User32.GetWindowLong(hwnd, User32.GWL_STYLE);
				// Only visible windows with a caption that belong to this process and have neither
				// the layered nor the transparent extended style count. Finding one returns false,
				// which ends the enumeration.
				if((style & Win32Constants.WindowStyles.WS_VISIBLE) != 0 &&
					(style & Win32Constants.WindowStyles.WS_CAPTION) != 0)
				{
					style = (Win32Constants.WindowStyles)(Int32)User32.GetWindowLong(hwnd, User32.GWL_EXSTYLE);
					if((style & (Win32Constants.WindowStyles.WS_EX_LAYERED | Win32Constants.WindowStyles.WS_EX_TRANSPARENT)) == 0)
					{
						m_hasModalDialog = true;
						return false;
					}
				}
			}
			return true;
		}

		private bool HasModalDialog()
		{
			// The palette handle is looked up only while it is still zero and the palette exists,
			// so a failed lookup is retried on the next call.
			if(m_wbToolPaletteHwnd == IntPtr.Zero)
			{
				if(SingletonRepository.ServiceManager.GetToolPalettesForm() != null &&
						SingletonRepository.ServiceManager.GetToolPalettesForm().GetWBToolPalette() != null)
					{
					m_wbToolPaletteHwnd = GetWBToolPaletteHandle();
				}
			}
			// Reset before enumerating, because EnumWindowsProc only ever sets it to true.
			m_hasModalDialog = false;
			Win32Functions.EnumWindows( new Win32Functions.EnumWindowsProc(EnumWindowsProc), IntPtr.Zero );
			return m_hasModalDialog;
		}

		/// <summary>
		/// The palette is a WPF window: its handle is read in its own method, so that Mono, which
		/// has no WPF (and whose palettes stand-in has no window), can still run HasModalDialog.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static IntPtr GetWBToolPaletteHandle()
		{
					WindowInteropHelper ih = new WindowInteropHelper(SingletonRepository.ServiceManager.GetToolPalettesForm().GetWBToolPalette());
					// A zero handle is returned when the palette window has no handle yet, which
					// leaves the cache empty.
					if(ih.Handle != IntPtr.Zero)
					{
						HwndSource hs;
						hs = HwndSource.FromHwnd(ih.Handle);
						return hs.Handle;
					}
					return IntPtr.Zero;
		}
		
		public bool HandleCopyDataMessage(ref Message message)
		{
			Win32Types.COPYDATASTRUCT cds = (Win32Types.COPYDATASTRUCT)Marshal.PtrToStructure(message.LParam, typeof(Win32Types.COPYDATASTRUCT));
			// Only data tagged with this process id is handled. Anything else returns false so
			// other handlers can take the message.
			if(cds.dwData == System.Diagnostics.Process.GetCurrentProcess().Id)
			{
				if(cds.cbData == 0)
				{
					// A zero-length payload registers the sender window from WParam and loads
					// nothing.
					m_docCamHwnd = message.WParam;
					message.Result = new IntPtr(1);
				}
				else
				{
					string srcFileName;
					string destFileName;

					// The payload is read as a UTF-16 file name.
					srcFileName = Marshal.PtrToStringUni(cds.lpData);
					destFileName = srcFileName;
					if(File.Exists(srcFileName) == true &&
					   IsDocCamSupportFile(destFileName) == true &&
					   SingletonRepository.ServiceManager.GetController().GetCurrentPage().Caption != "Transparent" &&
					   HasModalDialog() == false)
					{
						if(m_InsMediaList == null)
							m_InsMediaList = new System.Collections.Generic.List<string>();
						m_InsMediaList.Add(destFileName);
						// The load is not done here. The name is queued, and a message is posted
						// to this window so HandleInsertMediaMessage loads it after this handler
						// has set its Result: 1 for accepted, 0 for refused.
						User32.PostMessage(message.HWnd, m_WM_PbInsMediaMsg, 0, 0);
						message.Result = new IntPtr(1);
					}
					else
					{
						message.Result = IntPtr.Zero;
					}
				}
				return true;
			}
			return false;
		}
		
		public bool HandleInsertMediaMessage(ref Message message)
		{
			if(message.Msg == m_WM_PbInsMediaMsg)
			{
				if(m_InsMediaList != null && m_InsMediaList.Count > 0)
				{
					// One queued file is taken per posted message. The page and dialog checks run
					// again because the state may have changed since the file was queued.
					String fileName = m_InsMediaList[0];
					m_InsMediaList.RemoveAt(0);
					bool bExist = false;
					
					if((bExist = File.Exists(fileName)) == true &&
					   SingletonRepository.ServiceManager.GetController().GetCurrentPage().Caption != "Transparent" &&
					   HasModalDialog() == false)
					{
						// Files from this path are placed at the view centre with index 0 and no
						// attachment.
						MediaLoad.Instance.LoadObject(fileName, true, 
							SingletonRepository.ServiceManager.GetController().ActiveView.Width / 2,
							SingletonRepository.ServiceManager.GetController().ActiveView.Height / 2, 0, null);
						message.Result = new IntPtr(1);
					}
					else
					{
						message.Result = IntPtr.Zero;
					}	
					// The file is deleted whenever it existed, even if it was refused and not
					// loaded.
					if(bExist == true)
						File.Delete(fileName);
				}
				return true;
			}
			return false;
		}

		public void PostDocCamQuitMessage()
		{
			// The handle is cleared after posting, so further calls do nothing until a new window
			// registers.
			if(Win32Functions.IsWindow(m_docCamHwnd) == true)
			{
				User32.PostMessage(m_docCamHwnd, Win32Constants.Messages.WM_QUIT, IntPtr.Zero, IntPtr.Zero);
				m_docCamHwnd = IntPtr.Zero;
			}
		}

		/// <summary>
		/// The accepted extensions are the image, video and .swf types. .pwb is not among them, so
		/// documents cannot be opened through the message path.
		/// </summary>
		private bool IsDocCamSupportFile(string pFileName)
		{
			string ext = Path.GetExtension( pFileName ).ToLower();
			return (ext == ".avi" || ext == ".mpeg" || ext == ".mpg" || ext == ".wmv"  ||
					ext == ".jpg" || ext == ".jpeg"|| ext == ".bmp"  || ext == ".gif"  ||
					ext == ".tif" || ext == ".tiff" || ext == ".png"  || ext == ".wmf"  ||
					ext == ".emf" || ext == ".swf" );
		}
		#endregion // Private Methods
		#endregion // Methods
	}
}
