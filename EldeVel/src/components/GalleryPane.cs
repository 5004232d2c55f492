/*
 * Side-panel control that shows two folder trees, the user's own content folder and the built-in
 * gallery, above a thumbnail list of whichever folder is selected. It lets the user copy, paste,
 * rename, delete and drag items into the content tree. Each tree node's Tag holds its folder path
 * on disk, while its Text may be a localized display name, and most handlers decide what is
 * allowed by comparing that Tag with the two root directories. Selecting a node reloads the list
 * through AddFilesToList, which replaces the loaded gallery object that copy, paste and delete act
 * on. Drags remember the node selected on entry, so hovering can move the selection and have it
 * restored on leave or drop. Drawn objects are saved as new item files through a temporary
 * document and a progress dialog.
 */
namespace EldeVel.components
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Drawing.Imaging;
	using System.IO;
	using System.Security.AccessControl;
	using System.Security.Principal;
	using System.Text.RegularExpressions;
	using System.Windows.Forms;

	using EldeVel.Configuration;
	using EldeVel.Controller;
	using EldeVel.DocumentLoadSave;
	using EldeVel.DocumentLoadSave.DocumentLoad.Clipboard;
	using EldeVel.Graphics;
	using EldeVel.Localization;
	using EldeVel.Model;
	using EldeVel.Model.Abstractions;
	using EldeVel.Model.Commands;
	using EldeVel.Model.Drawn;
	using EldeVel.Model.Interface;
	using EldeVel.Model.Settings;
	using EldeVel.Utility;
	using EldeVel.components.SidePanel.Gallery;

	/// <summary>
	/// Summary description for GalleryPane.
	/// </summary>
	public sealed class GalleryPane : UserControl
	{
		[Serializable]
		public delegate void SetLastTool();

		/// <summary>
		/// Minimum height, in pixels, that GalleryPane_Resize keeps between the splitter's bottom
		/// edge and the parent's bottom, so the thumbnail list always keeps that much room.
		/// </summary>
		private const int defendDistance = 63;

		/// <summary>
		/// Distance in pixels the mouse must travel with the left button held after pressing on a
		/// node before a folder drag starts; a move of 3 across and 4 down gives exactly 5 and
		/// starts it.
		/// </summary>
		private const int DropArea = 5;

		private TreeView treeViewFolders;

		/// <summary>
		/// Icons for tree nodes: the tree shows index 0 normally and index 1 for the selected node.
		/// </summary>
		private ImageList imageList;
		private ContextMenu menuConfig;
		private ContextMenu menuThumbnail;

		private MenuItem menuItemNewFolder;
		private MenuItem menuItemCopy;
		private MenuItem menuItemPaste;
		private MenuItem menuItemDelete;
		private MenuItem menuItemRename;
		private MenuItem menuItemAddToContent;

		/// <summary>
		/// True from the moment menuItemNewFolder_Click opens the label editor on a freshly created
		/// placeholder folder until treeViewFolders_AfterLabelEdit finishes; it makes that handler
		/// move the placeholder folder instead of treating the edit as a rename of the selected
		/// folder.
		/// </summary>
		private bool creating;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Supplies the open document for attachment lookup, clipboard paste checks and
		/// deserialization; it must be set through the Controller property before any of those
		/// paths run.
		/// </summary>
		private IController m_Controller;
		/// <summary>
		/// Set while a folder label is being edited or committed, and read from outside through
		/// NameEditing.
		/// </summary>
		private bool nameEditing;
		private MenuItem menuItemInsertInEldeVel;
		private MenuItem menuItemCopyImage;
		private MenuItem menuItemPasteImage;
		private MenuItem menuItemDeleteImage;
		private MenuItem menuItemAddImageToMyContent;

		public bool NameEditing
		{
			get { return nameEditing; }
		}

		/// <summary>
		/// True while something is being dragged over the tree or the list;
		/// treeViewFolders_DragOver scrolls the tree upward only while it is set.
		/// </summary>
		private bool m_Droping;
		/// <summary>
		/// Folder selected when a drag entered, restored when the drag leaves or drops, because
		/// hovering over nodes changes the tree's selection along the way.
		/// </summary>
		private TreeNode m_LastSelectedNode;

		/// <summary>
		/// Static main window reference used to pause and resume page media around saving and to
		/// load items into the document; every instance shares it, and it must be assigned before
		/// those actions run.
		/// </summary>
		public static MainForm m_pForm;

		/// <summary>
		/// Holds the loaded gallery for the selected folder; AddFilesToList disposes the previous
		/// one before loading the next, and rename, move and delete dispose it before touching the
		/// folder on disk.
		/// </summary>
		private ImageGallery gal;
		private Splitter splitter1;
		private GalleryListView  lbxImages;

		/// <summary>
		/// Document handed to WriteFileWithProgress; CreatePEBGalleryImageFromSelection sets it
		/// just before showing the progress dialog that runs the save.
		/// </summary>
		public Document m_Doc;

		/// <summary>
		/// True only when the content folder could be listed during the last LoadMyContent; every
		/// edit permission check and the visibility of the add-to-content menu items require it.
		/// </summary>
		private bool m_IsMyContentAvailable;

		#region Constructors

		/// <summary>
		/// Localized menu texts are applied only at run time, so the designer keeps its defaults;
		/// the folder-name table is built afterwards and stored in a static field, so display names
		/// for every instance come from the most recently constructed pane.
		/// </summary>
		public GalleryPane()
		{
			this.InitializeComponent();
			if (!this.DesignMode)
			{
				this.SetLocalization();
			}

			// RenameGalleryFolder reads this static table, so tree loading and content copying
			// rely on at least one pane having been constructed first.
			m_folderNames = GetFolderNames();
		}

		#endregion Constructors

		#region Implementation

		/// <summary>
		/// Compares against FullPath, which joins the display texts of the node and its ancestors,
		/// so the localized backgrounds name matches at any depth; a path such as
		/// "Gallery\Backgrounds\Sky" matches a localized name of "backgrounds" regardless of case.
		/// </summary>
		public bool IsBackgroundsFolderUsedNow()
		{
			TreeNode selNode = this.treeViewFolders.SelectedNode;
			return selNode != null && selNode.FullPath.ToLower().Contains(Locale.Gallery_Backgrounds.ToLower());
		}

		/// <summary>
		/// Called when a drag enters; the saved node is restored by GalleryDragLeave or by the drop
		/// handlers once hovering has changed the selection.
		/// </summary>
		private void SetLastSelectedNode()
		{
			this.m_LastSelectedNode = this.treeViewFolders.SelectedNode;
			this.m_Droping = true;
		}

		/// <summary>
		/// Both menus use the same localized strings for copy, paste and delete, with ampersand
		/// accelerators removed.
		/// </summary>
		private void SetLocalization()
		{
			this.menuItemNewFolder.Text = Locale.Gnewfolder;
			this.menuItemCopy.Text = Locale.RemoveAmps(Locale.Copy);
			this.menuItemPaste.Text = Locale.RemoveAmps(Locale.Paste);
			this.menuItemDelete.Text = Locale.RemoveAmps(Locale.Delete);
			this.menuItemRename.Text = Locale.Grename;

			this.menuItemAddToContent.Text = Locale.Gaddcont;
			this.menuItemInsertInEldeVel.Text = Locale.Ginsertelite;
			this.menuItemCopyImage.Text = Locale.RemoveAmps(Locale.Copy);
			this.menuItemPasteImage.Text = Locale.RemoveAmps(Locale.Paste);
			this.menuItemDeleteImage.Text = Locale.RemoveAmps(Locale.Delete);
			this.menuItemAddImageToMyContent.Text = Locale.Gaddcont;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GalleryPane));
			this.treeViewFolders = new System.Windows.Forms.TreeView();
			this.menuConfig = new System.Windows.Forms.ContextMenu();
			this.menuItemNewFolder = new System.Windows.Forms.MenuItem();
			this.menuItemCopy = new System.Windows.Forms.MenuItem();
			this.menuItemPaste = new System.Windows.Forms.MenuItem();
			this.menuItemDelete = new System.Windows.Forms.MenuItem();
			this.menuItemRename = new System.Windows.Forms.MenuItem();
			this.menuItemAddToContent = new System.Windows.Forms.MenuItem();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.menuThumbnail = new System.Windows.Forms.ContextMenu();
			this.menuItemInsertInEldeVel = new System.Windows.Forms.MenuItem();
			this.menuItemCopyImage = new System.Windows.Forms.MenuItem();
			this.menuItemPasteImage = new System.Windows.Forms.MenuItem();
			this.menuItemDeleteImage = new System.Windows.Forms.MenuItem();
			this.menuItemAddImageToMyContent = new System.Windows.Forms.MenuItem();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.lbxImages = new GalleryListView();
			this.SuspendLayout();
			// 
			// treeViewFolders
			// 
			this.treeViewFolders.AllowDrop = true;
			this.treeViewFolders.ContextMenu = this.menuConfig;
			this.treeViewFolders.Dock = System.Windows.Forms.DockStyle.Top;
			this.treeViewFolders.HideSelection = false;
			this.treeViewFolders.ImageIndex = 0;
			this.treeViewFolders.ImageList = this.imageList;
			this.treeViewFolders.LabelEdit = true;
			this.treeViewFolders.Location = new System.Drawing.Point(0, 0);
			this.treeViewFolders.MinimumSize = new System.Drawing.Size(0, 50);
			this.treeViewFolders.Name = "treeViewFolders";
			this.treeViewFolders.SelectedImageIndex = 1;
			this.treeViewFolders.Size = new System.Drawing.Size(224, 256);
			this.treeViewFolders.TabIndex = 0;
			this.treeViewFolders.DragLeave += new System.EventHandler(this.treeViewFolders_DragLeave);
			this.treeViewFolders.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeViewFolders_AfterLabelEdit);
			this.treeViewFolders.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeViewFolders_DragDrop);
			this.treeViewFolders.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewFolders_AfterSelect);
			this.treeViewFolders.MouseMove += new System.Windows.Forms.MouseEventHandler(this.treeViewFolders_MouseMove);
			this.treeViewFolders.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeViewFolders_MouseDown);
			this.treeViewFolders.DragEnter += new System.Windows.Forms.DragEventHandler(this.treeViewFolders_DragEnter);
			this.treeViewFolders.KeyUp += new System.Windows.Forms.KeyEventHandler(this.treeViewFolders_KeyUp);
			this.treeViewFolders.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeViewFolders_BeforeLabelEdit);
			this.treeViewFolders.KeyDown += new System.Windows.Forms.KeyEventHandler(this.treeViewFolders_KeyDown);
			this.treeViewFolders.DragOver += new System.Windows.Forms.DragEventHandler(this.treeViewFolders_DragOver);
			this.treeViewFolders.MouseLeave += new System.EventHandler(this.treeViewFolders_MouseLeave);
			this.treeViewFolders.Click += new System.EventHandler(this.treeViewFolders_Click);
			// 
			// menuConfig
			// 
			this.menuConfig.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemNewFolder,
            this.menuItemCopy,
            this.menuItemPaste,
            this.menuItemDelete,
            this.menuItemRename,
            this.menuItemAddToContent});
			this.menuConfig.Popup += new System.EventHandler(this.menuConfig_Popup);
			// 
			// menuItemNewFolder
			// 
			this.menuItemNewFolder.Index = 0;
			this.menuItemNewFolder.Text = "New Folder";
			this.menuItemNewFolder.Click += new System.EventHandler(this.menuItemNewFolder_Click);
			// 
			// menuItemCopy
			// 
			this.menuItemCopy.Enabled = false;
			this.menuItemCopy.Index = 1;
			this.menuItemCopy.Text = "Copy";
			this.menuItemCopy.Visible = false;
			this.menuItemCopy.Click += new System.EventHandler(this.menuItemCopy_Click);
			// 
			// menuItemPaste
			// 
			this.menuItemPaste.Index = 2;
			this.menuItemPaste.Text = "Paste";
			this.menuItemPaste.Click += new System.EventHandler(this.menuItemPaste_Click);
			// 
			// menuItemDelete
			// 
			this.menuItemDelete.Index = 3;
			this.menuItemDelete.Text = "Delete";
			this.menuItemDelete.Click += new System.EventHandler(this.menuItemDelete_Click);
			// 
			// menuItemRename
			// 
			this.menuItemRename.Index = 4;
			this.menuItemRename.Text = "Rename";
			this.menuItemRename.Click += new System.EventHandler(this.menuItemRename_Click);
			// 
			// menuItemAddToContent
			// 
			this.menuItemAddToContent.Index = 5;
			this.menuItemAddToContent.Text = "Add to My content";
			this.menuItemAddToContent.Click += new System.EventHandler(this.menuItemAddToContent_Click);
			// 
			// imageList
			// 
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList.Images.SetKeyName(0, "");
			this.imageList.Images.SetKeyName(1, "");
			// 
			// menuThumbnail
			// 
			this.menuThumbnail.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemInsertInEldeVel,
            this.menuItemCopyImage,
            this.menuItemPasteImage,
            this.menuItemDeleteImage,
            this.menuItemAddImageToMyContent});
			this.menuThumbnail.Popup += new System.EventHandler(this.menuThumbnail_Popup);
			// 
			// menuItemInsertInEldeVel
			// 
			this.menuItemInsertInEldeVel.Index = 0;
			this.menuItemInsertInEldeVel.Text = "Insert in elite Veltetor book";
			this.menuItemInsertInEldeVel.Click += new System.EventHandler(this.menuItemInsertInEldeVel_Click);
			// 
			// menuItemCopyImage
			// 
			this.menuItemCopyImage.Index = 1;
			this.menuItemCopyImage.Text = "Copy";
			this.menuItemCopyImage.Click += new System.EventHandler(this.menuItemCopyImage_Click);
			// 
			// menuItemPasteImage
			// 
			this.menuItemPasteImage.Enabled = false;
			this.menuItemPasteImage.Index = 2;
			this.menuItemPasteImage.Text = "Paste";
			this.menuItemPasteImage.Click += new System.EventHandler(this.menuItemPasteImage_Click);
			// 
			// menuItemDeleteImage
			// 
			this.menuItemDeleteImage.Enabled = false;
			this.menuItemDeleteImage.Index = 3;
			this.menuItemDeleteImage.Text = "Delete";
			this.menuItemDeleteImage.Click += new System.EventHandler(this.menuItemDeleteImage_Click);
			// 
			// menuItemAddImageToMyContent
			// 
			this.menuItemAddImageToMyContent.Index = 4;
			this.menuItemAddImageToMyContent.Text = "Add to My Content";
			this.menuItemAddImageToMyContent.Click += new System.EventHandler(this.menuItemAddImageToContent_Click);
			// 
			// splitter1
			// 
			this.splitter1.Dock = System.Windows.Forms.DockStyle.Top;
			this.splitter1.Location = new System.Drawing.Point(0, 256);
			this.splitter1.MinExtra = 64;
			this.splitter1.MinSize = 64;
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(224, 15);
			this.splitter1.TabIndex = 1;
			this.splitter1.TabStop = false;
			// 
			// lbxImages
			// 
			this.lbxImages.View = System.Windows.Forms.View.LargeIcon;
			this.lbxImages.AllowDrop = true;
			this.lbxImages.BackColor = System.Drawing.SystemColors.ControlDark;
			this.lbxImages.ContextMenu = this.menuThumbnail;
			this.lbxImages.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lbxImages.Location = new System.Drawing.Point(0, 271);
			this.lbxImages.MinimumSize = new System.Drawing.Size(0, 43);
			this.lbxImages.Name = "lbxImages";
			this.lbxImages.Size = new System.Drawing.Size(224, 305);
			this.lbxImages.TabIndex = 2;
			this.lbxImages.DragOver += new System.Windows.Forms.DragEventHandler(this.lbxImages_DragOver);
			this.lbxImages.DragDrop += new System.Windows.Forms.DragEventHandler(this.lbxImages_DragDrop);
			this.lbxImages.DragEnter += new System.Windows.Forms.DragEventHandler(this.lbxImages_DragEnter);
			this.lbxImages.DragLeave += new System.EventHandler(this.lbxImages_DragLeave);
			this.lbxImages.KeyDown += new KeyEventHandler(OnGalleryListViewKeyDown);
			// 
			// GalleryPane
			// 
			this.Controls.Add(this.lbxImages);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.treeViewFolders);
			this.Name = "GalleryPane";
			this.Size = new System.Drawing.Size(224, 576);
			this.Load += new System.EventHandler(this.GalleryPane_Load);
			this.Resize += new System.EventHandler(this.GalleryPane_Resize);
			this.ResumeLayout(false);

		}
		#endregion

		public IController Controller
		{
			set { m_Controller = value; }
		}

		/// <summary>
		/// Root paths set by LoadMyContent and LoadGallery; they stay empty until the tree is
		/// built, and every permission check compares node Tags against them.
		/// </summary>
		private string m_MyContentDirectory = string.Empty;
		private string m_GalleryDirectory = string.Empty;

		/// <summary>
		/// Content is loaded before the gallery, so when the content folder can be listed its
		/// header is Nodes[0], which menuItemAddToContent_Click relies on. Selecting that first
		/// node then fires treeViewFolders_AfterSelect, which replaces the list that LoadGallery
		/// filled with the gallery root.
		/// </summary>
		private void BuildTree()
		{
			this.treeViewFolders.Nodes.Clear();
			this.LoadMyContent();
			this.LoadGallery();

			if (this.treeViewFolders.Nodes.Count > 0)
			{
				this.treeViewFolders.SelectedNode = this.treeViewFolders.Nodes[0];
			}
		}

		/// <summary>
		/// Wraps every non-null image of the loaded gallery in an item with an empty name and hands
		/// the whole set to the list, replacing what it showed; it must run after gal is loaded.
		/// </summary>
		private void UpdateImageList()
		{
			// update image thumbnail list
			IList<GalleryItem> items = new List<GalleryItem>();
			foreach (GalleryImage image in this.gal.Images)
			{
				if (image != null)
				{
					items.Add(new GalleryItem(string.Empty, null, image));
				}
			}

			lbxImages.SetItems(items);
		}

		/// <summary>
		/// Adds the content header node and one node per subfolder, each filled recursively by
		/// AddNodes; top-level names come straight from disk, so "C:\Content\Birds" under root
		/// "C:\Content" shows as "Birds".
		/// </summary>
		private void LoadMyContent()
		{
			this.m_IsMyContentAvailable = false;
			// Availability is reset first so a failed listing leaves the content menus disabled;
			// the header is added only after GetDirectories succeeds, so on denied access the
			// content tree is absent entirely.
			this.m_MyContentDirectory = GlobalSettings.GetMyContentDirectory();
			try
			{
				string[] subDirs = System.IO.Directory.GetDirectories(this.m_MyContentDirectory);
				TreeNode nodeHeader = new TreeNode(Locale.MyContent);
				nodeHeader.Tag = this.m_MyContentDirectory;
				this.treeViewFolders.Nodes.Add(nodeHeader);
				foreach (string subDir in subDirs)
				{
					// Skipping Length + 1 characters drops the root path and the separator that
					// follows it.
					TreeNode nodeDir =
						new TreeNode(subDir.Substring(this.m_MyContentDirectory.Length + 1));
					nodeDir.Tag = subDir;
					// AddNodes returns false when the folder's subfolders cannot be listed, and
					// such folders are left out of the tree.
					if (AddNodes(nodeDir))
					{
						nodeHeader.Nodes.Add(nodeDir);
					}
				}

				// my content node is available
				this.m_IsMyContentAvailable = true;
			}
			catch (UnauthorizedAccessException unauthEx)
			{
				ExceptionService.Instance.HandleException(unauthEx.Message, unauthEx);
			}
		}

		/// <summary>
		/// Unlike the content folder, the gallery folder is created when missing; top-level folder
		/// names are translated through RenameGalleryFolder while each Tag keeps the real path.
		/// </summary>
		private void LoadGallery()
		{
			this.m_GalleryDirectory = GlobalSettings.GetGalleryDirectory();
			if (!Directory.Exists(this.m_GalleryDirectory))
			{
				Directory.CreateDirectory(this.m_GalleryDirectory);
			}

			try
			{
				string[] subDirs = System.IO.Directory.GetDirectories(this.m_GalleryDirectory);
				TreeNode nodeHeader = new TreeNode(Locale.RemoveAmps(Locale.Gallery));
				nodeHeader.Tag = this.m_GalleryDirectory;
				this.treeViewFolders.Nodes.Add(nodeHeader);
				foreach (string subDir in subDirs)
				{
					TreeNode nodeDir =
						new TreeNode(subDir.Substring(this.m_GalleryDirectory.Length + 1));
					nodeDir.Text = RenameGalleryFolder(nodeDir.Text);
				  
					nodeDir.Tag = subDir;
					if (AddNodes(nodeDir))
					{
						nodeHeader.Nodes.Add(nodeDir);
					}
				}

				nodeHeader.Expand();
				// Fills the list with the gallery root's items; the content flag inside
				// AddFilesToList comes from the current selection, not from this path.
				this.AddFilesToList(this.m_GalleryDirectory);
			}
			catch (UnauthorizedAccessException unauthEx)
			{
				ExceptionService.Instance.HandleException(unauthEx.Message, unauthEx);
			}
		}

		/// <summary>
		/// Recursively mirrors the folder tree under the node's Tag, translating each name for
		/// display and keeping the real path in Tag. A child whose own listing is denied is dropped
		/// while its siblings are kept, and the method reports false only when this node's own
		/// listing is denied.
		/// </summary>
		private static bool AddNodes(TreeNode headerNode)
		{
			try
			{
				string[] subDirs = System.IO.Directory.GetDirectories((string)headerNode.Tag);
				foreach (string subDire in subDirs)
				{
					TreeNode child =
						new TreeNode(subDire.Substring(((string)headerNode.Tag).Length + 1));
					child.Text = RenameGalleryFolder(child.Text);

					child.ImageIndex = 0;
					child.Tag = subDire;
					if (AddNodes(child))
					{
						headerNode.Nodes.Add(child);
					}
				}

				return true;
			}
			catch (UnauthorizedAccessException unauthEx)
			{
				ExceptionService.Instance.HandleException(unauthEx.Message, unauthEx);
				return false;
			}
		}

		/// <summary>
		/// Loads the items of path into gal and refreshes the list; any exception is reported
		/// through the exception service rather than thrown.
		/// </summary>
		private void AddFilesToList(string path)
		{
			try
			{
				if (gal != null)
					gal.Dispose();
				GalleryLoader gl = new GalleryLoader();
				bool isMyContent = false;
				// The content flag is taken from the selected node's Tag prefix, not from path, so
				// callers select the target node before calling when the two differ.
				if (this.treeViewFolders.SelectedNode != null
					&& this.treeViewFolders.SelectedNode.Tag != null && !String.IsNullOrEmpty(m_MyContentDirectory))
				{
					string selNodPath = this.treeViewFolders.SelectedNode.Tag.ToString();
					if (selNodPath.StartsWith(m_MyContentDirectory))
					{
						isMyContent = true;
					}
				}

				this.gal = gl.LoadGallery(path, isMyContent);

				this.UpdateImageList();
			}
			catch (Exception ex)
			{
				ExceptionService.Instance.HandleException(ex.Message, ex);
			}
		}

		/// <summary>
		/// Rewrites Tag for node and all descendants as newPath plus each child's folder name, taken
		/// from the last part of that child's current Tag.
		/// </summary>
		private static void RebuildMyContent(TreeNode node, string newPath)
		{
			node.Tag = newPath;
			foreach (TreeNode child in node.Nodes)
			{
				string strCore = newPath + "\\" + Path.GetFileName((string)child.Tag);
				RebuildMyContent(child, strCore);
			}
		}

		/// <summary>
		/// Walks Parent links to the top-level node; it returns null for a null node, which is how
		/// IsGalleryNode and IsMyContentNode answer false when nothing is selected.
		/// </summary>
		private static TreeNode GetRootNode(TreeNode node)
		{
			TreeNode nodeCur = node;

			while (nodeCur != null && nodeCur.Parent != null)
			{
				nodeCur = nodeCur.Parent;
			}

			return nodeCur;
		}

		/// <summary>
		/// Copies path into copyTo recursively, creating a tree node under node for each subfolder
		/// it creates; folder names are translated through RenameGalleryFolder, so a gallery folder
		/// "animals" lands in the content folder under its localized name.
		/// </summary>
		private void CopyContent(TreeNode node, string path, string copyTo)
		{
			string[] directories = System.IO.Directory.GetDirectories(path);
			foreach (string directory in directories)
			{
				string selFile = directory.Remove(0, path.Length + 1);
			    selFile = RenameGalleryFolder(selFile);
				string destFile = copyTo + System.IO.Path.DirectorySeparatorChar + selFile;
				System.IO.Directory.CreateDirectory(destFile);
				TreeNode nodeDir = new TreeNode(selFile);
				nodeDir.Tag = destFile;
				node.Nodes.Add(nodeDir);
				CopyContent(nodeDir, directory, destFile);
			}

			string[] files = System.IO.Directory.GetFiles(path);
			foreach (string file in files)
			{
				try
				{
					// Removing only path.Length keeps the leading separator, so
					// "G\Animals\cat.png" with path "G\Animals" becomes "\cat.png" and is appended
					// to copyTo; File.Copy here does not overwrite, so an existing file throws and
					// is reported without stopping the other files.
					string selPath = file.Remove(0, path.Length);
					System.IO.File.Copy(file, copyTo + selPath);
				}
				catch (Exception ex)
				{
					ExceptionService.Instance.HandleException(ex.Message, ex);
				}
			}

			this.UpdateImageList();
		}

		/// <summary>
		/// Returns the first numbered .gitem file name, counting from 1, that does not yet exist in
		/// directory; with numbers 1 and 2 taken it returns number 3.
		/// </summary>
		private static string GeneratePEBGalleryFileName(string directory)
		{
			string destFile = directory + "\\EldeVel_GalleryItem_1.gitem";
			int idx = 1;
			while (System.IO.File.Exists(destFile))
			{
				idx++;
				destFile = directory + "\\EldeVel_GalleryItem_" + idx + ".gitem";
			}

			return destFile;
		}

		/// <summary>
		/// True when pattern is parent itself or any ancestor of it; drag-over uses it to refuse
		/// dropping a folder onto one of its own descendants.
		/// </summary>
		private static bool SearchInParent(TreeNode parent, TreeNode pattern)
		{
			if (parent == pattern)
			{
				return true;
			}

			if (parent.Parent != null)
			{
				return SearchInParent(parent.Parent, pattern);
			}

			return false;
		}

		/// <summary>
		/// Depth-first search of the directory trees for an entry whose FullName equals childpath
		/// exactly, including case; used to stop moving a folder into one of its subfolders.
		/// </summary>
		private static bool Contains(IEnumerable<DirectoryInfo> path, string childpath)
		{
			foreach (DirectoryInfo dirInfo in path)
			{
				if (dirInfo.FullName.Equals(childpath))
				{
					return true;
				}

				if (Contains(dirInfo.GetDirectories(), childpath))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Copies strCurrent beside an existing destFile under a numbered name: "cat.png" becomes
		/// "cat(1).png", or "cat(2).png" if that is taken. A name that already holds a bracketed
		/// number has its first such number replaced, so "cat(4).png" tries "cat(1).png" first.
		/// </summary>
		private static void GenerateNewOutputName(string strCurrent, string destFile)
		{
			// Matches a bracketed run of digits such as "(12)".
			Regex gexFile = new Regex("\\([\\d]+\\)", RegexOptions.IgnoreCase | RegexOptions.Singleline);

			string dir = System.IO.Path.GetDirectoryName(destFile);
			string newFile;

			string curName = Path.GetFileNameWithoutExtension(destFile);
			if (curName != null && gexFile.IsMatch(curName))
			{
				int curIdx = 1;
				string newName = gexFile.Replace(curName, "(" + curIdx + ")", 1);
				newFile = dir + "\\" + newName + Path.GetExtension(destFile);
				while (System.IO.File.Exists(newFile))
				{
					curIdx++;
					newName = gexFile.Replace(curName, "(" + curIdx + ")", 1);
					newFile = dir + "\\" + newName + Path.GetExtension(destFile);
				}
			}
			else
			{
				int curIdx = 1;
				string newName = Path.GetFileNameWithoutExtension(destFile) + "(" + curIdx + ")";
				newFile = dir + "\\" + newName + Path.GetExtension(destFile);
				while (System.IO.File.Exists(newFile))
				{
					curIdx++;
					newName = Path.GetFileNameWithoutExtension(destFile) + "(" + curIdx + ")";
					newFile = dir + "\\" + newName + Path.GetExtension(destFile);
				}
			}

			// destination file exists. find new one
			EldeVel.Model.Utility.CopyFileWithProgress(strCurrent, newFile, Locale.FileCopy, false);
		}

		/// <summary>
		/// Copies the files and subfolders of src into dist, creating dist if needed; colliding
		/// file names get numbered as in GenerateNewOutputName, so an existing "a.png" leads to
		/// "a(1).png".
		/// </summary>
		public static void CopyFolder(string src, string dist)
		{
			if (!Directory.Exists(dist))
			{
				Directory.CreateDirectory(dist);
			}

			string[] files = Directory.GetFiles(src);

			foreach (string file in files)
			{
				FileInfo fileInfo = new FileInfo(file);
				string destFile = dist + "\\" + fileInfo.Name;
				if (System.IO.File.Exists(destFile))
				{
					Regex gexFile = new Regex(
						"\\([\\d]+\\)",
						RegexOptions.IgnoreCase |
						RegexOptions.Singleline);

					string curName = Path.GetFileNameWithoutExtension(destFile);
					if (curName != null && gexFile.IsMatch(curName))
					{
						int curIdx = 1;
						string newName = gexFile.Replace(curName, "(" + curIdx + ")", 1);
						string newFile = dist + "\\" + newName + Path.GetExtension(destFile);
						while (System.IO.File.Exists(newFile))
						{
							curIdx++;
							newName = gexFile.Replace(curName, "(" + curIdx + ")", 1);
							newFile = dist + "\\" + newName + Path.GetExtension(destFile);
						}

						fileInfo.CopyTo(newFile, true);
					}
					else
					{
						int curIdx = 1;
						string newName =
							Path.GetFileNameWithoutExtension(destFile) + "(" + curIdx + ")";
						string newFile = dist + "\\" + newName + Path.GetExtension(destFile);
						while (System.IO.File.Exists(newFile))
						{
							curIdx++;
							newName =
								Path.GetFileNameWithoutExtension(destFile) + "(" + curIdx + ")";
							newFile = dist + "\\" + newName + Path.GetExtension(destFile);
						}

						fileInfo.CopyTo(newFile, true);
					}
				}
				else
				{
					fileInfo.CopyTo(destFile, true);
				}
			}

			string[] directories = Directory.GetDirectories(src);
			foreach (string directory in directories)
			{
				DirectoryInfo dirInfo = new DirectoryInfo(directory);
				// Skipping a subfolder equal to dist stops endless recursion when the destination
				// lies directly inside the source.
				if (dirInfo.FullName != dist)
				{
					CopyFolder(dirInfo.FullName, dist + "\\" + dirInfo.Name);
				}
			}
		}

		/// <summary>
		/// Same tag rebuild as RebuildMyContent but starting from the parent's current Tag.
		/// </summary>
		private static void UpdateChildNodeTags(TreeNode parent)
		{
			foreach (TreeNode node in parent.Nodes)
			{
				node.Tag = parent.Tag + "\\" + Path.GetFileName((string)node.Tag);
				UpdateChildNodeTags(node);
			}
		}

		/// <summary>
		/// Saves toGallerySelection as an item file at fileName plus a PNG thumbnail at fileName +
		/// ".tmb"; an empty selection writes nothing. The source objects are cloned onto a
		/// temporary 800 by 600 page, so the open document is left unchanged.
		/// </summary>
		public void CreatePEBGalleryImageFromSelection(string fileName, Selection toGallerySelection)
		{
			// Create temporary page, document and Insert selected objects in the page
			// Save that temporary document as the gallery image and thumbnail
			// Clear the temporary document

			if (toGallerySelection.Count > 0)
			{
				Page pageGallery = new Page();
				pageGallery.Frame = new AbstractRectangle(
					PointF.Empty,
					new PointF(800, 600));
				Selection selection = new Selection();
				foreach (ObjectWithProperties item in toGallerySelection)
				{
					ObjectWithProperties clonedItem = item.Clone();
					clonedItem.Visible = true;
					pageGallery.Add(clonedItem);
					selection.Add(clonedItem);
				}

				Attachment newA;

				Document docGallery = new Document();
				docGallery.AddPage(pageGallery);

				// Move all object to left upper corner. Save single object or group as a gallery image.
				ObjectWithProperties groupOrSingleObject;
				// Several objects are grouped on the temporary page so that one object carries the
				// bounds and position; the group is then read back as the page's first object.
				if (selection.Count == 1)
				{
					groupOrSingleObject = selection[0];
				}
				else
				{
					GroupSelectionCommand cmd = new GroupSelectionCommand(pageGallery, selection);
					cmd.Execute(PointF.Empty, PointF.Empty);
					groupOrSingleObject = pageGallery[0] as EldeVel.Model.Drawn.Group;
				}

				float imgWidth = 0, imgHeight = 0;

				if (groupOrSingleObject != null)
				{
					// Bounds are padded by 16 in each dimension: bounds from (10, 20) to (110, 70)
					// give a 116 by 66 page.
					AbstractRectangle actBounds = groupOrSingleObject.GetSelectionBounds();
					imgWidth = actBounds.Point2.X - actBounds.Point1.X + 16;
					imgHeight = actBounds.Point2.Y - actBounds.Point1.Y + 16;
					pageGallery.Frame = new AbstractRectangle(
						new PointF(0, 0),
						new PointF(imgWidth, imgHeight));
					// Lines are recentred on their own midpoint instead of being moved by
					// Position: ends (10, 10) and (30, 50) have midpoint (20, 30) and become (-10,
					// -20) and (10, 20).
					Line line = groupOrSingleObject as Line;
					if (line != null)
					{
						AbstractLine absLine = line.AbstractLine;
						if (absLine != null)
						{
							PointF newPos = new PointF((absLine.Point1.X + absLine.Point2.X) / 2,
													   (absLine.Point1.Y + absLine.Point2.Y) / 2);
							absLine.Point1 = new PointF(absLine.Point1.X - newPos.X,
														absLine.Point1.Y - newPos.Y);
							absLine.Point2 = new PointF(absLine.Point2.X - newPos.X,
														absLine.Point2.Y - newPos.Y);
						}
					}
					else
					{
						groupOrSingleObject.Position = new PointF(0, 0);
					}
				}

				// extract all attachments from master document and copy to current one
				List<ObjectWithProperties> root = new List<ObjectWithProperties>();

				// Replace attachment links
				List<ObjectWithProperties> itemsInGroup = new List<ObjectWithProperties>();
				// Flattens the object into its ungrouped parts so every nested attachment link is
				// visited; a group is also visited itself in addition to its parts.
				root.Add(groupOrSingleObject);
				EldeVel.Model.Utility.GetUngroupedObjects(root, itemsInGroup, true);
				if (groupOrSingleObject is EldeVel.Model.Drawn.Group)
				{
					// add original group itself in addition to its unroupped items
					itemsInGroup.Add(groupOrSingleObject);
				}

				foreach (ObjectWithProperties item in itemsInGroup)
				{
					if (item.Link.LinkObject is Attachment)
					{
						Attachment atOriginal = item.Link.LinkObject as Attachment;
						// An attachment of the open document matches when both have sources with
						// equal hashes, or when it is a file attachment with the same path, or a
						// link attachment with the same name; because && binds tighter than ||,
						// the null checks guard only the hash test. Each match is cloned into the
						// gallery document and relinked, so with several matches the item ends
						// linked to the last one.
						foreach (Attachment attach in this.m_Controller.GetDocument().Attachments)
						{
							if (attach.Source != null && atOriginal.Source != null
								&& attach.Source.Hash == atOriginal.Source.Hash
								|| attach.AttachmentType == AttachmentType.File && attach.Path == atOriginal.Path
								|| attach.AttachmentType == AttachmentType.Link && attach.Name == atOriginal.Name)
							{
								newA = attach.Clone();
								docGallery.AddAttachment(newA);
								item.Link.LinkObject = newA;
							}
						}
					}
				}

				// m_Doc must be set before the dialog runs, because WriteFileWithProgress reads it
				// instead of taking the document as an argument; page media is paused during the
				// save and resumed afterwards.
				m_pForm.StopCurPageMedia();
				m_Doc = docGallery;

				// save designed document as the gallery item file
				ProgressForm.ProgressCallBack cb =
					new ProgressForm.ProgressCallBack(WriteFileWithProgress);
				// The second slot receives the save result from WriteFileWithProgress.
				object[] args = new object[] { fileName, 0 };

				ProgressForm op = new ProgressForm(cb, args);
				op.SetWmShowHideDelegate(m_Controller.GetwmHideShowDelegate());
				op.FormTitle = Locale.Ntitleerror;
				op.JobName.Text = Locale.RemoveAmps(Locale.FileCopy);
				op.ShowDialog();
				m_pForm.ResumeCurPageMedia();

				try
				{
					PEBGalleryImage.UnShadeAllShadedObjects(groupOrSingleObject);

					GDIEngine2 gdiEngine = new GDIEngine2();
					using (gdiEngine)
					{
						// The page is rendered at its padded size, and the thumbnail is scaled
						// down to the list's preview size before being saved as PNG.
						Image newImageFile = gdiEngine.ToImageEx(pageGallery, (int)imgWidth, (int)imgHeight, (int)imgWidth, (int)imgHeight, false);
						Image image = ImagesHelper.CreateThumbnailImage(
							newImageFile,
							GalleryListView.PreviewImageSize.Width,
							GalleryListView.PreviewImageSize.Height);

						string imagePath = System.IO.Path.GetDirectoryName(fileName) + "\\"
						 + System.IO.Path.GetFileName(fileName) + ".tmb";

						image.Save(imagePath, ImageFormat.Png);
						image.Dispose();
						newImageFile.Dispose();

						// sync thumbnail and image datetime
						File.SetLastWriteTime(imagePath, File.GetLastWriteTime(fileName));
					}
				}
				catch (Exception ex)
				{
					ExceptionService.Instance.HandleException(ex.Message, ex);
				}

				// The temporary document is disposed whether or not rendering failed, since
				// rendering errors are caught above.
				docGallery.Dispose();
			}
		}

		/// <summary>
		/// Progress callback run by the dialog: saves m_Doc to the path in args[0] and stores the
		/// save result in args[1]; it always returns null.
		/// </summary>
		public object WriteFileWithProgress(IProgressForm pForm, object args)
		{
			pForm.UpdateAll();
			DocumentLoadSave.DocumentSave.DocumentSaveArgs args1 = new DocumentLoadSave.DocumentSave.DocumentSaveArgs(
				m_Doc,
				(string)((object[])args)[0],
				false
				);
			((object[])args)[1] =
				EldeVel.DocumentLoadSave.Utility.SaveDocument(
				DocumentType.DOCTYPE_PEBBOOK,
				args1,
				pForm);

			return null;
		}

		/// <summary>
		/// Returns lowercase/translated list of folder names. Must be lowercase.
		/// </summary>
		/// <returns></returns>
		private static Dictionary<string, string> GetFolderNames()
		{
			// Keys are compared after lower-casing and trimming only the ends, so they must be
			// lowercase and must keep inner spacing exactly as on disk, including the double
			// spaces in the political maps entries.
			return new Dictionary<string, string>
					   {
						   {"animals", Locale.Gallery_Animal },
						   {"animals-general", Locale.Gallery_Animal_general },
						   {"minibeasts", Locale.Gallery_Minibeats },
						   {"buildings", Locale.Gallery_Building },
						   {"numbers and letters", Locale.Gallery_Character },
						   {"equipment", Locale.Gallery_Equipment },
						   {"figures", Locale.Gallery_Figure },
						   {"food", Locale.Gallery_Food },
						   {"maps", Locale.Gallery_Map },
						   {"music", Locale.Gallery_Music },
						   {"plants", Locale.Gallery_Plant },
						   {"calendars and schedules", Locale.Gallery_Schedule },
						   {"science", Locale.Gallery_Science },
						   {"special occasions", Locale.Gallery_SpecialOccasion },
						   {"sports", Locale.Gallery_Sport },
						   {"stationery", Locale.Gallery_Stationary },
						   {"transportation", Locale.Gallery_Transport },
						   {"backgrounds", Locale.Gallery_Backgrounds },
						   {"movies", Locale.Gallery_Movies },
						   {"image with sounds", Locale.Gallery_Sounds },
						   {"photos", Locale.Gallery_Photos },
						   {"education", Locale.Gallery_Education },
						   {"anatomy", Locale.Gallery_Anatomy },
						   {"botany", Locale.Gallery_Botany },
						   {"zoology", Locale.Gallery_Zoology },
						   {"biology", Locale.Gallery_Biology },
						   {"geography", Locale.Gallery_Geography },
						   {"physics", Locale.Gallery_Physics },
						   {"history", Locale.Gallery_History },
						   {"mathematics (figures)", Locale.Gallery_MathematicsFigures },
						   {"chemistry", Locale.Gallery_Chemistry },
						   {"mammals", Locale.Gallery_Mammals },
						   {"invertebrates, reptiles, amphibians and insects", Locale.Gallery_Invertebrates },
						   {"birds", Locale.Gallery_Birds },
						   {"fish", Locale.Gallery_Fish },
						   {"flowers", Locale.Gallery_Flowers },
						   {"legend for maps", Locale.Gallery_LegendMaps },
						   {"blank map", Locale.Gallery_BlankMap },
						   {"physical maps (russian)", Locale.Gallery_PhysicalMapsRus },
						   {"physical maps (english)", Locale.Gallery_PhysicalMapsEng },
						   {"political  maps (russian)", Locale.Gallery_PoliticalMapsRus },
						   {"political  maps (english)", Locale.Gallery_PoliticalMapsEng },
						   {"national flags", Locale.Gallery_NationalFlags },
						   {"america", Locale.Gallery_America },
						   {"europe", Locale.Gallery_Europe },
						   {"oceania", Locale.Gallery_Oceania },
						   {"middle east", Locale.Gallery_MiddleEast },
						   {"asia", Locale.Gallery_Asia },
						   {"africa", Locale.Gallery_Africa },
						   {"people", Locale.Gallery_People },
						   {"occupation", Locale.Gallery_Occupation },
						   {"portraits", Locale.Gallery_Portraits },
						   {"feeling and actions", Locale.Gallery_FeelingActions },
						   {"nationality, race, age, groups", Locale.Gallery_Nationality },
						   {"sports, physical education", Locale.Gallery_SportsPE },
						   {"food and drink", Locale.Gallery_FoodDrink },
						   {"backgrounds, icons", Locale.Gallery_BackgroundsIcons },
						   {"computer equipment", Locale.Gallery_ComputerEquipment },
						   {"science equipment", Locale.Gallery_ScienceEquipment },
						   {"school and school's accessory", Locale.Gallery_School },
						   {"buildings and famous places", Locale.Gallery_BuildingsFamousPlaces },
						   {"cyrillic alphabet", Locale.Gallery_CyrillicAlphabet },
						   {"roman alphabet", Locale.Gallery_RomanAlphabet },
						   {"numbers", Locale.Gallery_Numbers },
						   {"clothes", Locale.Gallery_Clothes },
						   {"paper dolls", Locale.Gallery_PaperDolls },
						   {"human environment", Locale.Gallery_HumanEnvironment },
						   {"cooking", Locale.Gallery_Cooking },
						   {"park", Locale.Gallery_Park },
						   {"beach", Locale.Gallery_Beach },
						   {"town", Locale.Gallery_Town },
						   {"mountains", Locale.Gallery_Mountains },
						   {"yard", Locale.Gallery_Yard },
						   {"home, personal possessions", Locale.Gallery_HomePersonalPossessions },
						   {"farm", Locale.Gallery_Farm },
						   {"tools and building", Locale.Gallery_ToolsBuilding },
						   {"industry", Locale.Gallery_Industry },
						   {"materials", Locale.Gallery_Materials },
						   {"pets", Locale.Gallery_Pets },
						   {"vehicle", Locale.Gallery_Vehicle },
						   {"road sign", Locale.Gallery_RoadSign },
						   {"nature", Locale.Gallery_Nature },
						   {"seasons", Locale.Gallery_Seasons },
						   {"natural phenomena and disasters", Locale.Gallery_NaturalPhenomena },
						   {"weather", Locale.Gallery_Weather },
						   {"planets", Locale.Gallery_Planets },
						   {"constellations", Locale.Gallery_Constellations },
						   {"children", Locale.Gallery_Children },
						   {"story characters", Locale.Gallery_StoryCharacters },
						   {"toys and games", Locale.Gallery_ToysGames },
						   {"clock", Locale.Gallery_Clock },
						   {"time analog clock", Locale.Gallery_TimeAnalogClock },
						   {"time digital clock", Locale.Gallery_TimeDigitalClock },
						   {"flash", Locale.Gallery_Flash },
						   {"primary school", Locale.Gallery_PrimarySchool },
						   {"english", Locale.Gallery_English },
						   {"mathematics", Locale.Gallery_Mathematics },
					   };
		}

		/// <summary>
		/// Returns the localized display name for a known folder name and the name unchanged
		/// otherwise: "Animals " is looked up as "animals" and yields the localized animals label,
		/// while "My stuff" comes back as given.
		/// </summary>
		private static string RenameGalleryFolder(string stFolderName)
		{
			string folderName = stFolderName.ToLower().Trim();
			if (m_folderNames.ContainsKey(folderName))
			{
				return m_folderNames[folderName];
			}
			else
			{
				return stFolderName;
			}
		}

		/// <summary>
		/// Restores the selection saved on drag entry and ends the dragging state; shared by the
		/// tree's and the list's DragLeave.
		/// </summary>
		private void GalleryDragLeave()
		{
			this.treeViewFolders.SelectedNode = m_LastSelectedNode;
			m_Droping = false;
		}

		/// <summary>
		/// Re-applies the reported node as the selection, reloads the list for its folder, and
		/// clears the pending drag start and key-down node so a later mouse move or key release
		/// does not act on the old node.
		/// </summary>
		private void treeViewFolders_AfterSelect(object sender, TreeViewEventArgs e)
		{
			treeViewFolders.SelectedNode = e.Node;
			AddFilesToList((string)treeViewFolders.SelectedNode.Tag);

			m_dropNode = null;
			lastSelectedNode = null;
		}

		/// <summary>
		/// The tree is built on Load rather than in the constructor, and never in design mode, so
		/// the designer does not read the disk.
		/// </summary>
		private void GalleryPane_Load(object sender, EventArgs e)
		{
			if (!this.DesignMode)
				BuildTree();
		}

		/// <summary>
		/// When placed in a parent, gives the tree half the parent's height less half the
		/// splitter's: a parent of 600 with a 15-pixel splitter gives 300 - 7 = 293, using integer
		/// division.
		/// </summary>
		protected override void OnParentChanged(EventArgs e)
		{
			if (this.Parent != null)
			{
				treeViewFolders.Size = new Size(treeViewFolders.Width,
												this.Parent.Height / 2 - splitter1.Height / 2);
				splitter1.Location = new Point(splitter1.Location.X, this.Parent.Height);
				lbxImages.Location = new Point(lbxImages.Location.X,
											   splitter1.Location.Y + splitter1.Height);
				lbxImages.Size = new Size(lbxImages.Width,
										  this.Parent.Height - lbxImages.Location.Y);
				splitter1.LocationChanged +=
					new EventHandler(this.splitter1_LocationChanged);
			}

			base.OnParentChanged(e);
		}

		/// <summary>
		/// Commits a label edit in one of two modes chosen by creating: naming a new folder, or
		/// renaming the selected folder. A null label ends both modes without touching the disk,
		/// and an empty label does the same and also cancels the edit so the old text stays.
		/// </summary>
		private void treeViewFolders_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			if (!string.IsNullOrEmpty(e.Label))
			{
				this.nameEditing = true;

				try
				{
					// In creating mode the selected node is the new folder's parent, because
					// menuItemNewFolder_Click does not change selection; in rename mode it is the
					// folder being renamed.
					TreeNode parent = this.treeViewFolders.SelectedNode;
					string newPath;
					string tag = (string)parent.Tag;

					if (this.creating)
					{
						// A label equal to an existing sibling's text is refused and the editor
						// reopened, so two nodes never share a name within one parent.
						foreach (TreeNode child in parent.Nodes)
						{
							if (child.Text == e.Label)
							{
								e.CancelEdit = true;
								e.Node.BeginEdit();
								return;
							}
						}

						// The placeholder folder already exists on disk under its generated name;
						// it is moved to the chosen name, and the node is updated only if the move
						// succeeds.
						newPath = parent.Tag + "\\" + e.Label;
						try
						{
							Directory.Move(e.Node.Tag.ToString(), newPath);
						}
						catch (Exception ex)
						{
							ExceptionService.Instance.HandleException(ex.Message, ex);
							this.creating = false;
							this.nameEditing = false;
							e.CancelEdit = true;
							return;
						}

						e.Node.Tag = newPath;
						e.Node.Text = e.Label;
						this.creating = false;
					}
					else
					{
						foreach (TreeNode child in parent.Parent.Nodes)
						{
							if (child.Text == e.Label)
							{
								e.CancelEdit = true;
								e.Node.BeginEdit();
								return;
							}
						}

						newPath = parent.Parent.Tag + "\\" + e.Label;
						// The loaded gallery is disposed before the folder is moved, and the tags
						// of the folder and everything below it are rewritten once the move
						// succeeds.
						if (gal != null)
						{
							gal.Dispose();
							gal = null;
						}
						try
						{
							System.IO.Directory.Move((string)parent.Tag, newPath);
						}
						catch (Exception ex)
						{
							ExceptionService.Instance.HandleException(ex.Message, ex);
							this.AddFilesToList((string)parent.Tag);
							this.creating = false;
							this.nameEditing = false;
							e.CancelEdit = true;
							return;
						}

						parent.Tag = newPath;

						RebuildMyContent(parent, newPath);
					}

					this.nameEditing = false;
					this.treeViewFolders.SelectedNode = e.Node;
					this.AddFilesToList(newPath);

					// File paths on the clipboard that lie inside the old folder are rewritten to
					// the new path. With old tag "C:\MC\Old" and new path "C:\MC\New",
					// "C:\MC\Old\cat.png" becomes "C:\MC\New\cat.png", and
					// "C:\MC\Old\Sub\cat.png", whose folder is longer than the old tag, becomes
					// "C:\MC\New\Sub\cat.png".
					System.Windows.Forms.IDataObject iData = Clipboard.GetDataObject();
					if (iData != null)
					{
						string[] strPaths = (string[])iData.GetData(DataFormats.FileDrop);
						if (strPaths != null)
						{
							string[] tempPath = new string[strPaths.Length];
							for (int i = 0; i < strPaths.Length; i++)
							{
								string ss = System.IO.Path.GetDirectoryName(strPaths[i]);
								if (ss != null && (ss.ToLower() == tag.ToLower() || ss.ToLower().StartsWith(tag.ToLower() + "\\")))
								{
									tempPath[i] = newPath
												  + ((tag.Length < ss.Length)
														 ? Path.GetDirectoryName(strPaths[i].Remove(0, tag.Length)) : string.Empty) + "\\" + Path.GetFileName(strPaths[i]);

								}
								else
								{
									tempPath[i] = strPaths[i];
								}
							}

							if (tempPath.Length > 0)
							{
								DataObject myData = new DataObject();
								myData.SetData(DataFormats.FileDrop, tempPath);
								// The replacement clipboard data also carries a "From gallary"
								// entry set to true.
								myData.SetData("From gallary", true);
								Clipboard.SetDataObject(myData);
							}
						}
					}
				}
				catch (Exception ex)
				{
					// Any other failure cancels the edit and clears both flags.
					ExceptionService.Instance.HandleException(ex.Message, ex);
					this.creating = false;
					this.nameEditing = false;
					e.CancelEdit = true;
				}
			}
			else
			{
				this.creating = false;
				this.nameEditing = false;
				if (e.Label == "")
				{
					e.CancelEdit = true;
				}
			}
		}

		/// <summary>
		/// Selects the node under the pointer so the context menu, whose checks read SelectedNode,
		/// acts on the clicked node; clicking empty space leaves no node selected.
		/// </summary>
		private void treeViewFolders_Click(object sender, EventArgs e)
		{
			TreeNode currentNode =
				this.treeViewFolders.GetNodeAt(
					this.treeViewFolders.PointToClient(MousePosition));

			treeViewFolders.SelectedNode = currentNode;
		}

		/// <summary>
		/// Enables each folder command for the selected node; the add-to-content item is hidden
		/// rather than disabled when the node already belongs to the content tree or the content
		/// folder failed to load.
		/// </summary>
		private void menuConfig_Popup(object sender, EventArgs e)
		{
			TreeNode node = this.treeViewFolders.SelectedNode;
			this.menuItemNewFolder.Enabled = CanAddNewNodeToNode(node);
			menuItemPaste.Enabled = CanPasteToNode(node);
			menuItemDelete.Enabled = CanDeleteNode(node);
			menuItemRename.Enabled = CanRenameNode(node);
			menuItemAddToContent.Enabled = CanAddNodeToMyContent(node);

			// invisible when my content is not present
			menuItemAddToContent.Visible = m_IsMyContentAvailable && !IsMyContentNode(node);
		}

		/// <summary>
		/// Enables the thumbnail commands from the list selection and the selected folder; paste
		/// follows the same rule as for folders.
		/// </summary>
		private void menuThumbnail_Popup(object sender, EventArgs e)
		{
			bool thumbSelected = !(this.lbxImages.SelectedImageIndex == -1);
			this.menuItemCopyImage.Enabled = thumbSelected;
			this.menuItemPasteImage.Enabled = CanPasteToNode(treeViewFolders.SelectedNode);
			this.menuItemDeleteImage.Enabled = CanDeleteSelectedListItem();
			this.menuItemInsertInEldeVel.Enabled = thumbSelected;
			this.menuItemAddImageToMyContent.Enabled = CanAddSelectedListItemToMyContent();

			// invisible when my content is not present
			this.menuItemAddImageToMyContent.Visible = m_IsMyContentAvailable && !IsMyContentNode(treeViewFolders.SelectedNode);
		}

		/// <summary>
		/// Any gallery folder except the gallery root may be copied into the content folder,
		/// provided the content folder is writable.
		/// </summary>
		private bool CanAddNodeToMyContent(TreeNode node)
		{
			return this.m_IsMyContentAvailable && !IsMyContentNode(node) && !IsGalleryRoot(node) && !IsMyContentWriteProtected();
		}

		/// <summary>
		/// Renaming and deleting share one rule: only writable content folders below the content
		/// root qualify.
		/// </summary>
		private bool CanRenameNode(TreeNode node)
		{
			return this.m_IsMyContentAvailable && IsMyContentNode(node) && !IsMyContentRoot(node) && !IsNodeWriteProtected(node);
		}

		/// <summary>
		/// New folders may be created in any writable content folder, the root included;
		/// IsMyContentNode is tested first, so a null node is rejected before its Tag is read.
		/// </summary>
		private bool CanAddNewNodeToNode(TreeNode node)
		{
			return this.m_IsMyContentAvailable && IsMyContentNode(node) && !IsNodeWriteProtected(node);
		}

		private bool CanDeleteNode(TreeNode node)
		{
			return this.m_IsMyContentAvailable && IsMyContentNode(node) && !IsMyContentRoot(node) && !IsNodeWriteProtected(node);
		}

		/// <summary>
		/// Decides membership by the top-level node's Tag, so any depth below the gallery header
		/// counts.
		/// </summary>
		private bool IsGalleryNode(TreeNode node)
		{
			TreeNode rootNode = GetRootNode(node);
			return rootNode != null && rootNode.Tag.ToString() == this.m_GalleryDirectory;
		}

		private bool IsGalleryRoot(TreeNode node)
		{
			return node != null && node.Tag.ToString() == this.m_GalleryDirectory;
		}

		private bool IsMyContentNode(TreeNode node)
		{
			TreeNode rootNode = GetRootNode(node);
			return rootNode != null && rootNode.Tag.ToString() == this.m_MyContentDirectory;
		}

		private bool IsMyContentRoot(TreeNode node)
		{
			return node != null && node.Tag.ToString() == this.m_MyContentDirectory;
		}

		/// <summary>
		/// Adding a single item to the content folder needs a selected thumbnail in a folder
		/// outside the content tree.
		/// </summary>
		private bool CanAddSelectedListItemToMyContent()
		{
			bool isSelected = this.lbxImages.SelectedImageIndex != -1;
			return isSelected && this.m_IsMyContentAvailable && !IsMyContentNode(this.treeViewFolders.SelectedNode) && !IsMyContentWriteProtected();
		}

		private bool CanDeleteSelectedListItem()
		{
			bool isSelected = this.lbxImages.SelectedImageIndex != -1;
			return isSelected && this.m_IsMyContentAvailable && IsMyContentNode(this.treeViewFolders.SelectedNode)
				   && !IsNodeWriteProtected(this.treeViewFolders.SelectedNode);
		}

		/// <summary>
		/// Paste into a content folder is allowed for clipboard data in the "PNSObjects30" format,
		/// or for file lists made only of supported images and .gitem files; one other file refuses
		/// the whole list. In both cases the folder must be writable and the clipboard processor
		/// must accept the current document.
		/// </summary>
		private bool CanPasteToNode(TreeNode node)
		{
			if (!IsMyContentNode(node) || !m_IsMyContentAvailable)
			{
				return false;
			}

			IDataObject iData = Clipboard.GetDataObject();
			if (iData != null)
			{
				if (iData.GetDataPresent("PNSObjects30"))
				{
					return !IsNodeWriteProtected(node) && ClipboardProccesing.Instance.CanPasteFromClipboard(this.m_Controller.GetDocument());
				}

				if (iData.GetDataPresent(DataFormats.FileDrop))
				{
					string[] strPaths = (string[])iData.GetData(DataFormats.FileDrop);
					foreach (string path in strPaths)
					{
						if (!GlobalSettings.CheckImage(path) &&
							System.IO.Path.GetExtension(path).ToLower() != ".gitem")
						{
							return false;
						}
					}

					return !IsNodeWriteProtected(node) && ClipboardProccesing.Instance.CanPasteFromClipboard(this.m_Controller.GetDocument());
				}
			}

			return false;
		}

		private bool IsMyContentWriteProtected()
		{
			return !WriteAllowed(this.m_MyContentDirectory);
		}

		/// <summary>
		/// Checks the node's own folder path; the callers shown test IsMyContentNode first, so a
		/// null node never reaches here through them.
		/// </summary>
		private bool IsNodeWriteProtected(TreeNode node)
		{
			return !WriteAllowed(node.Tag.ToString());
		}

		/// <summary>
		/// Raises the pane's own MouseLeave only when the pointer has left the whole pane, not when
		/// it just moves from the tree to the list.
		/// </summary>
		private void treeViewFolders_MouseLeave(object sender, EventArgs e)
		{
			if (!this.ClientRectangle.Contains(this.PointToClient(MousePosition)))
				this.OnMouseLeave(e);
		}

		/// <summary>
		/// Gallery folders and the content root can't be renamed; any other edit sets nameEditing
		/// at once.
		/// </summary>
		private void treeViewFolders_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			if (this.IsGalleryNode(e.Node) || this.IsMyContentRoot(e.Node))
			{
				e.CancelEdit = true;
			}
			else
			{
				this.nameEditing = true;
			}
		}

		/// <summary>
		/// Chooses the entry effect by the dragged payload: a gallery item, a drawn selection or
		/// files are copied, a tree node is moved. Any recognized payload saves the current
		/// selection first so it can be restored; anything else clears the dragging state.
		/// </summary>
		private void treeViewFolders_DragEnter(object sender, DragEventArgs e)
		{
			GalleryItem item = e.Data.GetData(typeof(GalleryItem).ToString(), true) as GalleryItem;
			TreeNode selNode = e.Data.GetData(typeof(TreeNode).ToString(), true) as TreeNode;
			Selection selection = e.Data.GetData(typeof(Selection).ToString(), true) as Selection;

			if (item != null)
			{
				this.SetLastSelectedNode();
				e.Effect = DragDropEffects.Copy;
			}
			else if (selNode != null)
			{
				this.SetLastSelectedNode();
				e.Effect = DragDropEffects.Move;
			}
			else if (selection != null)
			{
				this.SetLastSelectedNode();
				e.Effect = DragDropEffects.Copy;
			}
			else if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				this.SetLastSelectedNode();
				e.Effect = DragDropEffects.Copy;
			}
			else
			{
				m_Droping = false;
			}
		}

		/// <summary>
		/// Decides write access to a folder from its attributes and its access rules for the
		/// current user and the user's groups. A read-only attribute, or any matching deny rule
		/// that covers WriteData, gives false; otherwise a matching allow rule covering WriteData
		/// gives true, and no such rule gives false. Denies are checked in a separate first pass,
		/// so they win whatever the rule order.
		/// </summary>
		public static bool WriteAllowed(string fileName)
		{
			DirectoryInfo di = new DirectoryInfo(fileName);
			if ((di.Attributes & FileAttributes.ReadOnly) != 0) return false;

			AuthorizationRuleCollection rules;
			try
			{
				rules = File.GetAccessControl(fileName)
				  .GetAccessRules(true, true, typeof(SecurityIdentifier));
			}
			catch (PlatformNotSupportedException)
			{
				// Mono holds no access rules on this platform: the read-only attribute decides.
				return true;
			}

			IdentityReferenceCollection principals =
			  System.Security.Principal.WindowsIdentity.GetCurrent().Groups;
			string userInfo =
			  System.Security.Principal.WindowsIdentity.GetCurrent().User.Value;

			foreach (FileSystemAccessRule rule in rules)
			{
				if (rule != null)
					if (principals.Contains(rule.IdentityReference) ||
						rule.IdentityReference.Value == userInfo)
					{
						if (rule.AccessControlType == AccessControlType.Deny &&
							(rule.FileSystemRights & FileSystemRights.WriteData) ==
							FileSystemRights.WriteData)
						{
							//access is not allowed
							return false;
						}

					}
			}

			foreach (FileSystemAccessRule rule in rules)
			{
				if (rule != null)
					if (principals.Contains(rule.IdentityReference) ||
						rule.IdentityReference.Value == userInfo)
					{
						if (rule.AccessControlType == AccessControlType.Allow &&
							(rule.FileSystemRights & FileSystemRights.WriteData) ==
							FileSystemRights.WriteData)
						{
							//access is allowed
							return true;
						}

					}
			}

			return false;
		}

		#region treeViewFolders D and D
		/// <summary>
		/// Copy is allowed only onto a node whose path begins with the content folder and is
		/// writable; needToSelectNode lets the tree highlight the hovered node, while the list
		/// passes false to keep the current selection.
		/// </summary>
		private DragDropEffects getDragDropEffectFromNode(TreeNode node, bool needToSelectNode)
		{
			if (node != null)
			{
				if (needToSelectNode)
				{
					this.treeViewFolders.SelectedNode = node;
				}

				string itemHome = GlobalSettings.GetMyContentDirectory();
				string nodePath = (string)node.Tag;
				if (nodePath.IndexOf(itemHome) == 0 && itemHome.Length > 0 &&
				    WriteAllowed(nodePath))
				{
					return DragDropEffects.Copy;
				}

				return DragDropEffects.None;
			}

			return DragDropEffects.None;
		}

		/// <summary>
		/// Converts screen drag coordinates to tree coordinates, marks a drag in progress, and
		/// selects and judges the node under the pointer.
		/// </summary>
		DragDropEffects getDragDropEffects(int x, int y)
		{
			m_Droping = true;
			Point pointTreeView = this.treeViewFolders.PointToClient(new Point(x, y));
			TreeNode node = this.treeViewFolders.GetNodeAt(pointTreeView);

			return getDragDropEffectFromNode(node, true);
		}

		private void treeViewFolders_DragLeave(object sender, EventArgs e)
		{
			GalleryDragLeave();
		}

		/// <summary>
		/// Sets the hover effect by payload, in the same order as treeViewFolders_DragEnter, and
		/// for every payload scrolls the tree upward while the pointer rests on the top visible
		/// node.
		/// </summary>
		private void treeViewFolders_DragOver(object sender, DragEventArgs e)
		{
			GalleryItem item = e.Data.GetData(typeof(GalleryItem).ToString(), true) as GalleryItem;
			TreeNode selNode = e.Data.GetData(typeof(TreeNode).ToString(), true) as TreeNode;
			Selection selection = e.Data.GetData(typeof(Selection).ToString(), true) as Selection;

			if (item != null)
			{
				e.Effect = this.getDragDropEffects(e.X, e.Y);
			}
			else if (selNode != null)
			{
				Point pointTreeView = this.treeViewFolders.PointToClient(new Point(e.X, e.Y));
				TreeNode nodeAt = this.treeViewFolders.GetNodeAt(pointTreeView);
				e.Effect = DragDropEffects.None;

				if (nodeAt != null)
				{
					try
					{
						this.treeViewFolders.SelectedNode = nodeAt;
						string itemHome = GlobalSettings.GetMyContentDirectory();

						string nodePath = (string)nodeAt.Tag;

						// A folder may move only within the content tree: not onto itself, not
						// when it is the content root, not into the folder that already holds it,
						// and not into one of its own descendants.
						if (nodePath.IndexOf(itemHome) == 0 && itemHome.Length > 0 &&
							!((string)selNode.Tag).Equals(nodePath) &&
							!((string)selNode.Tag).Equals(itemHome))
						{
							DirectoryInfo selDir = new DirectoryInfo((string)selNode.Tag);
							if (!selDir.Parent.FullName.Equals(nodePath)
							    && !SearchInParent(nodeAt, selNode))
							{
								e.Effect = DragDropEffects.Move;
							}
						}
					}
					catch (Exception ex)
					{
						ExceptionService.Instance.HandleException(ex.Message, ex);
					}
				}
				else
				{
					e.Effect = DragDropEffects.None;
				}
			}
			else if (selection != null)
			{
				e.Effect = this.getDragDropEffects(e.X, e.Y);
			}
			else if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				// A file list is accepted only if every path has an extension and passes the image
				// check; one failure refuses the whole drop.
				string[] strPaths = (string[])e.Data.GetData(DataFormats.FileDrop);
				bool isImageItem = true;
				bool isSupportedImage = true;

				try
				{
					foreach (string path in strPaths)
					{
						if (string.IsNullOrEmpty(System.IO.Path.GetExtension(path)))
						{
							isImageItem = false;
						}
					}
				}
				catch (Exception ex)
				{
					ExceptionService.Instance.HandleException(ex.Message, ex);
				}

				foreach (string path in strPaths)
				{
					if (!GlobalSettings.CheckImage(path))
					{
						isSupportedImage = false;
					}
				}

				if (!isImageItem || !isSupportedImage)
				{
					e.Effect = DragDropEffects.None;
				}
				else
				{
					e.Effect = this.getDragDropEffects(e.X, e.Y);
				}
			}
			else
			{
				m_Droping = false;
				e.Effect = DragDropEffects.None;
			}

			Point screenPoint = this.treeViewFolders.PointToClient(new Point(e.X, e.Y));
			TreeNode treeNodeAtPoint = this.treeViewFolders.GetNodeAt(screenPoint);

			// Selecting the node above the top visible node makes the tree scroll up one row, so
			// targets above the visible area can be reached during a drag.
			if (treeNodeAtPoint == this.treeViewFolders.TopNode && this.m_Droping && this.treeViewFolders.TopNode.PrevVisibleNode != null)
			{
				this.treeViewFolders.SelectedNode = this.treeViewFolders.TopNode.PrevVisibleNode;
			}
		}

		/// <summary>
		/// Routes the drop in priority order: gallery item, drawn selection, dragged folder, then
		/// files; afterwards the dragging state ends and pending mouse actions are interrupted.
		/// </summary>
		private void treeViewFolders_DragDrop(object sender, DragEventArgs e)
		{
			GalleryItem item = e.Data.GetData(typeof(GalleryItem).ToString(), true) as GalleryItem;
			TreeNode selNode = e.Data.GetData(typeof(TreeNode).ToString(), true) as TreeNode;
			Selection selection = e.Data.GetData(typeof(Selection).ToString(), true) as Selection;
			Point pointTreeView = this.treeViewFolders.PointToClient(new Point(e.X, e.Y));
			TreeNode nodeAt = this.treeViewFolders.GetNodeAt(pointTreeView);

			if (item != null)
			{
				this.TreeViewFoldersOnDropGalleryItem(nodeAt, item);
			}
			else if (selection != null)
			{
				this.TreeViewFoldersOnDropSelection(nodeAt, selection);
			}
			else if (selNode != null)
			{
				this.TreeViewFoldersOnDropSelection(nodeAt, selNode);
			}
			else if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
				this.TreeViewFoldersOnDropFile(nodeAt, files);
			}

			m_Droping = false;
			EldeVel.Model.SingletonRepository.ServiceManager.GetPersonManager().GetMousePerson().InterruptAllActions(false);
		}

		/// <summary>
		/// Copies dropped image files into the folder under the pointer; files already inside the
		/// content folder are skipped, name clashes get numbered copies, and each file's failure is
		/// reported without stopping the rest. Any path without an extension or failing the image
		/// check cancels the whole drop.
		/// </summary>
		private void TreeViewFoldersOnDropFile(TreeNode node, IEnumerable<string> files)
		{
			bool isImageItem = true;
			bool isSupportedImage = true;

			#region check if image is supported
			try
			{
				foreach (string file in files)
				{
					if (string.IsNullOrEmpty(System.IO.Path.GetExtension(file)))
					{
						isImageItem = false;
					}
				}
			}
			catch (Exception ex)
			{
				ExceptionService.Instance.HandleException(ex.Message, ex);
			}

			foreach (string file in files)
			{
				if (!GlobalSettings.CheckImage(file))
				{
					isSupportedImage = false;
				}
			}

			#endregion

			if (isImageItem)
			{
				if (isSupportedImage)
				{
					m_Droping = true;
					if (node != null)
					{
						string itemHome = (string)node.Tag;
						foreach (string path in files)
						{
							try
							{
								string destFile = itemHome + "\\" + Path.GetFileName(path);
								string sel = Path.GetDirectoryName(path);
								// Contains looks for the content folder path anywhere in the
								// source folder, which is how files already in the content tree
								// are left alone.
								if (!sel.Contains(m_MyContentDirectory))
								{
									if (System.IO.File.Exists(destFile))
									{
										GenerateNewOutputName(path, destFile);
									}
									else
									{
										System.IO.File.Copy(path, destFile, true);
									}

									// The list is refreshed only when the target is the folder
									// shown before the drag, since otherwise the list displays a
									// different folder.
									if (node == m_LastSelectedNode)
									{
										this.AddFilesToList(itemHome);
										this.lbxImages.SelectLastItem();
									}
								}
							}
							catch (Exception ex)
							{
								ExceptionService.Instance.HandleException(ex.Message, ex);
							}
						}
					}
				}
			}

			// Restores the pre-drag selection in every case, including refused drops and a missing
			// target.
			this.treeViewFolders.SelectedNode = m_LastSelectedNode;
		}

		/// <summary>
		/// Moves a dragged content folder under node, repeating the drag-over checks, and moves its
		/// tree node along with it. If Directory.Move fails, it falls back to copying the folder
		/// and deleting the source, then reloads the target's children from disk.
		/// </summary>
		private void TreeViewFoldersOnDropSelection(TreeNode node, TreeNode treeItem)
		{
			if (node != null)
			{
				try
				{
					string itemHome = GlobalSettings.GetMyContentDirectory();
					string nodePath = (string)node.Tag;
					DirectoryInfo selectedDir = new DirectoryInfo((string)treeItem.Tag);
					DirectoryInfo[] childs = selectedDir.GetDirectories();

					if (!Contains(childs, nodePath) && nodePath.IndexOf(itemHome) == 0 &&
						itemHome.Length > 0
						&& !((string)treeItem.Tag).Equals(nodePath) &&
						!((string)treeItem.Tag).Equals(itemHome))
					{
						DirectoryInfo dirFrom = new DirectoryInfo((string)treeItem.Tag);

						string newPath = nodePath + "\\" + dirFrom.Name;

						try
						{
							// The loaded gallery is disposed and cleared before the folder is
							// moved.
							if (gal != null)
							{
								gal.Dispose();
								gal = null;
							}

							System.IO.Directory.Move((string)treeItem.Tag, newPath);
							treeItem.Tag = newPath;
							treeItem.Remove();
							node.Nodes.Add(treeItem);
							UpdateChildNodeTags(treeItem);
							this.treeViewFolders.SelectedNode = treeItem;
							this.AddFilesToList(newPath);
							this.m_Droping = false;
						}
						catch (Exception ex)
						{
							ExceptionService.Instance.HandleException(ex.Message, ex);
							try
							{
								CopyFolder((string)treeItem.Tag, newPath);
								System.IO.Directory.Delete((string)treeItem.Tag, true);
							}
							catch (Exception exception)
							{
								ExceptionService.Instance.HandleException(exception.Message, exception);
							}

							// After the fallback the target's children are rebuilt from disk with
							// AddNodes, so the tree matches whatever the copy and delete left
							// behind.
							node.Nodes.Clear();
							AddNodes(node);
							if (!Directory.Exists((string)treeItem.Tag))
							{
								treeItem.Remove();
								foreach (TreeNode child in node.Nodes)
								{
									if ((string)child.Tag == newPath)
									{
										treeItem = child;
									}
								}
							}
							this.AddFilesToList(newPath);
							this.AddFilesToList((string)treeItem.Tag);
							this.m_Droping = false;
							this.treeViewFolders.SelectedNode = treeItem;
						}
					}
				}
				catch (Exception ex)
				{
					ExceptionService.Instance.HandleException(ex.Message, ex);
				}
			}
		}

		/// <summary>
		/// Saves a dropped drawn selection as a new item in the content folder under the pointer,
		/// named with the first free number as in GeneratePEBGalleryFileName, then reloads the
		/// folder shown before the drag and selects its last item; drops outside the content tree
		/// save nothing.
		/// </summary>
		private void TreeViewFoldersOnDropSelection(TreeNode node, Selection selection)
		{
			string itemHome = GlobalSettings.GetMyContentDirectory();
			if (node != null)
			{
				string nodePath = (string)node.Tag;
				if (nodePath.IndexOf(itemHome) == 0 && itemHome.Length > 0)
				{
					string destFile = (string)node.Tag + "\\EldeVel_GalleryItem_1.gitem";
					int idx = 1;
					while (System.IO.File.Exists(destFile))
					{
						idx++;
						destFile = (string)node.Tag + "\\EldeVel_GalleryItem_" + idx + ".gitem";
					}

					this.CreatePEBGalleryImageFromSelection(destFile, selection);
				}

				if (this.m_LastSelectedNode.Tag != null
					&& this.m_LastSelectedNode.Tag is string)
				{
					this.AddFilesToList(this.m_LastSelectedNode.Tag as string);
					lbxImages.SelectLastItem();
				}
			}

			this.treeViewFolders.SelectedNode = this.m_LastSelectedNode;
		}

		/// <summary>
		/// Copies a dragged gallery item into the content folder under the pointer unless it
		/// already lives in that folder; clashes are copied under a numbered name, and plain copies
		/// go through a progress dialog.
		/// </summary>
		private void TreeViewFoldersOnDropGalleryItem(TreeNode node, GalleryItem imageItem)
		{
			if (node != null)
			{
				try
				{
					string itemHome = GlobalSettings.GetMyContentDirectory();
					string nodePath = (string)node.Tag;
					if (nodePath.IndexOf(itemHome) == 0 && itemHome.Length > 0)
					{
						string destFile = (string)node.Tag + "\\"
										  + System.IO.Path.GetFileName(imageItem.ImagePath);
						
						string destFileDirectory = Path.GetDirectoryName(imageItem.ImagePath);
						string destFullFileDirectory = Path.GetDirectoryName(destFile);

						if (destFileDirectory != destFullFileDirectory)
						{
							if (System.IO.File.Exists(destFile))
							{
								GenerateNewOutputName(
									imageItem.ImagePath,
									destFile);
							}
							else
							{
								EldeVel.Model.Utility.CopyFileWithProgress(imageItem.ImagePath, destFile, Locale.FileCopy, false);
							}
						}
					}

					if (node == m_LastSelectedNode)
					{
						this.AddFilesToList(nodePath);
						lbxImages.SelectLastItem();
					}
				}
				catch (Exception ex)
				{
					ExceptionService.Instance.HandleException(ex.Message, ex);
				}
			}

			this.treeViewFolders.SelectedNode = this.m_LastSelectedNode;
		}
		#endregion treeViewFolders D and D

		#region Drag and Drop

		/// <summary>
		/// Node selected at the last mouse or key press; treeViewFolders_KeyUp reloads the list
		/// when the selection has changed since then.
		/// </summary>
		TreeNode lastSelectedNode = null;
		/// <summary>
		/// Node and point under the last mouse press; treeViewFolders_MouseMove starts a folder
		/// drag from them.
		/// </summary>
		private TreeNode m_dropNode = null;
		private Point dropPoint = new Point(0, 0);

		/// <summary>
		/// Static display-name table filled by the constructor and read by the static
		/// RenameGalleryFolder.
		/// </summary>
		private static IDictionary<string, string> m_folderNames;

		/// <summary>
		/// Marks the enclosing navigation pane active when it sits three parents up, then records
		/// the node and point under the mouse as a possible drag start.
		/// </summary>
		private void treeViewFolders_MouseDown(object sender, MouseEventArgs e)
		{
			if (this.Parent.Parent.Parent is NavigationPane)
			{
				((NavigationPane)this.Parent.Parent.Parent).IsActive = true;
			}

			lastSelectedNode = treeViewFolders.SelectedNode;

			m_dropNode = treeViewFolders.GetNodeAt(e.X, e.Y);
			if (m_dropNode != null)
			{
				dropPoint.X = e.X;
				dropPoint.Y = e.Y;
			}
		}

		/// <summary>
		/// Starts a move drag once the pointer has travelled DropArea pixels from the press point
		/// with the left button down; only folders below the content root can be dragged, never the
		/// root itself or gallery folders.
		/// </summary>
		private void treeViewFolders_MouseMove(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left &&
			  m_dropNode != null &&
			  Math.Sqrt(
				(e.X - dropPoint.X) * (e.X - dropPoint.X)
				+ (e.Y - dropPoint.Y) * (e.Y - dropPoint.Y)
				) >= DropArea)
			{
				string itemHome = GlobalSettings.GetMyContentDirectory();
				string nodePath = (string)m_dropNode.Tag;
				if (nodePath.IndexOf(itemHome) == 0 && itemHome.Length > 0 &&
					!itemHome.Equals(nodePath))
				{
					treeViewFolders.DoDragDrop(m_dropNode, DragDropEffects.Move);
				}
			}
		}

		/// <summary>
		/// The effect is left at None here and decided by lbxImages_DragOver; recognized payloads
		/// save the current folder selection first.
		/// </summary>
		private void lbxImages_DragEnter(object sender, DragEventArgs e)
		{
			Selection selection = e.Data.GetData(typeof(Selection).ToString(), true) as Selection;

			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				this.SetLastSelectedNode();
			}
			else if (selection != null)
			{
				this.SetLastSelectedNode();
			}
			else if (e.Data.GetDataPresent("EldeVel.GalleryItem"))
			{
				this.SetLastSelectedNode();
			}
			else
			{
				m_Droping = false;
			}

			e.Effect = DragDropEffects.None;
		}

		private void lbxImages_DragLeave(object sender, System.EventArgs e)
		{
			this.GalleryDragLeave();
		}

		/// <summary>
		/// The list accepts image files and drawn selections for the folder selected in the tree;
		/// file drags that also carry a gallery item are refused.
		/// </summary>
		private void lbxImages_DragOver(object sender, DragEventArgs e)
		{
			Selection selection = e.Data.GetData(typeof(Selection).ToString(), true) as Selection;
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				if (e.Data.GetDataPresent(DataFormats.FileDrop))
				{
					string[] strPaths = (string[])e.Data.GetData(DataFormats.FileDrop);
					bool isImageItem = true;
					bool isSupportedImage = true;

					try
					{
						foreach (string path in strPaths)
						{
							string extension = System.IO.Path.GetExtension(path);
							if (String.IsNullOrEmpty(extension))
							{
								isImageItem = false;
							}
						}
					}
					catch (System.Exception)
					{
					}

					foreach (string path in strPaths)
					{
						if (!GlobalSettings.CheckImage(path))
						{
							isSupportedImage = false;
						}
					}

					var item = e.Data.GetData(typeof(GalleryItem).ToString(), true) as GalleryItem;

					if (!isImageItem || !isSupportedImage || item != null)
					{
						e.Effect = DragDropEffects.None;
						return;
					}

					m_Droping = true;

					TreeNode node = this.treeViewFolders.SelectedNode;

					if (node != null)
					{
						string itemHome = GlobalSettings.GetMyContentDirectory();
						string nodePath = (string)node.Tag;
						if (nodePath.IndexOf(itemHome) == 0 && itemHome.Length > 0)
						{
							e.Effect = DragDropEffects.Copy;
							return;
						}

						e.Effect = DragDropEffects.None;
						return;
					}

					e.Effect = DragDropEffects.None;
				}
			}
			else if (selection != null)
			{
				this.m_Droping = true;

				TreeNode node = this.treeViewFolders.SelectedNode;
				// Passes false so hovering over the list does not change the tree selection.
				e.Effect = this.getDragDropEffectFromNode(node, false);
			}
			else
			{
				this.m_Droping = false;
				e.Effect = DragDropEffects.None;
			}
		}

		/// <summary>
		/// Drops onto the list go to the folder selected in the tree: image files are copied with
		/// the same rules as a tree drop, and a drawn selection becomes a new numbered item file
		/// inside the content tree. The selection saved on entry is restored afterwards.
		/// </summary>
		private void lbxImages_DragDrop(object sender, DragEventArgs e)
		{
			Selection selection = e.Data.GetData(typeof(Selection).ToString(), true) as Selection;

			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				string[] strPaths = (string[])e.Data.GetData(DataFormats.FileDrop);
				bool isImageItem = true;
				bool isSupportedImage = true;

				try
				{
					foreach (string path in strPaths)
					{
						string extension = System.IO.Path.GetExtension(path);
						if (string.IsNullOrEmpty(extension))
						{
							isImageItem = false;
						}
					}
				}
				catch (Exception ex)
				{
					ExceptionService.Instance.HandleException(ex.Message, ex);
				}

				foreach (string path in strPaths)
				{
					if (!GlobalSettings.CheckImage(path))
					{
						isSupportedImage = false;
					}
				}

				if (isImageItem && isSupportedImage)
				{
					m_Droping       = true;
					TreeNode node = this.treeViewFolders.SelectedNode;

					if (node != null)
					{
						string itemHome = (string)node.Tag;
						foreach (string path in strPaths)
						{
							try
							{
								string destFile = itemHome + "\\"
												  + System.IO.Path.GetFileName(path);
								string sourceFileDirectory = Path.GetDirectoryName(path);
								// GetDirectoryName gives null for a root path; files already under
								// the content folder are skipped.
								if (sourceFileDirectory != null && !sourceFileDirectory.Contains(m_MyContentDirectory))
								{
									if (System.IO.File.Exists(destFile))
									{
										GenerateNewOutputName(path, destFile);
									}
									else
									{
										System.IO.File.Copy(path, destFile, true);
									}

									if (node == m_LastSelectedNode)
									{
										this.AddFilesToList(itemHome);
										this.lbxImages.SelectLastItem();
									}
								}
							}
							catch (Exception ex)
							{
								ExceptionService.Instance.HandleException(ex.Message, ex);
							}
						}
					}

				}
			}
			else if (selection != null)
			{
				m_Droping = true;
				string strHome = GlobalSettings.GetMyContentDirectory();
				TreeNode node = this.treeViewFolders.SelectedNode;
				if (node != null)
				{
					string navHome = (string)node.Tag;
					if (navHome.IndexOf(strHome) == 0 && strHome.Length > 0)
					{
						string destFile = (string)node.Tag + "\\EldeVel_GalleryItem_1.gitem";
						int idx = 1;
						while (System.IO.File.Exists(destFile))
						{
							idx++;
							destFile = (string)node.Tag + "\\EldeVel_GalleryItem_" + idx + ".gitem";
						}

						this.CreatePEBGalleryImageFromSelection(destFile, selection);
					}

					if (node == m_LastSelectedNode)
					{
						this.AddFilesToList(navHome);
						lbxImages.SelectLastItem();
					}
				}
			}

			this.treeViewFolders.SelectedNode = this.m_LastSelectedNode;
			EldeVel.Model.SingletonRepository.ServiceManager.GetPersonManager().GetMousePerson().InterruptAllActions(false);
			m_Droping = false;
		}

		#endregion Drag and Drop

		#region Event Handlers

		/// <summary>
		/// Ctrl+V pastes into the selected folder and Delete removes it; the node selected at
		/// key-down is kept for treeViewFolders_KeyUp. The KeyValue tests use the same codes as the
		/// Keys values.
		/// </summary>
		private void treeViewFolders_KeyDown(object sender, KeyEventArgs e)
		{
			lastSelectedNode = treeViewFolders.SelectedNode;
			if (e.Control)
			{
				if (e.KeyCode == Keys.V || e.KeyValue == 86)
				{
					PasteImage();
					e.Handled = true;
				}
			}

			if (e.KeyCode == Keys.Delete || e.KeyValue == 46)
			{
				Delete();
				e.Handled = true;
			}
		}

		/// <summary>
		/// Reloads the list when the key press changed the selected folder, and always clears the
		/// saved node.
		/// </summary>
		private void treeViewFolders_KeyUp(object sender, KeyEventArgs e)
		{
			try
			{
				if (lastSelectedNode != null &&
				  lastSelectedNode != treeViewFolders.SelectedNode)
				{
					AddFilesToList((string)treeViewFolders.SelectedNode.Tag);
				}
			}
			catch (Exception ex)
			{
				ExceptionService.Instance.HandleException(ex.Message, ex);
			}

			lastSelectedNode = null;
		}

		/// <summary>
		/// Keeps at least defendDistance pixels for the list: with a parent 500 high, a 15-pixel
		/// splitter at y 430 leaves 55, so the tree shrinks to 422 and the splitter moves to 422.
		/// The LocationChanged handler is detached during the move and reattached afterwards.
		/// </summary>
		private void GalleryPane_Resize(object sender, EventArgs e)
		{
			if (this.Parent != null && this.Parent.Height > 0)
			{
				if (this.Parent.Height - this.splitter1.Location.Y - this.splitter1.Height <
					defendDistance)
				{
					this.splitter1.LocationChanged -= this.splitter1_LocationChanged;
					this.treeViewFolders.Height = this.Parent.Height - defendDistance
												  - this.splitter1.Height;
					this.splitter1.Location = new Point(
						this.splitter1.Location.X,
						this.Parent.Height - defendDistance - this.splitter1.Height);
					this.splitter1.LocationChanged +=
						new EventHandler(this.splitter1_LocationChanged);
				}

				this.lbxImages.Invalidate();
			}
		}

		/// <summary>
		/// Repaints the pane and all its children after the splitter moves.
		/// </summary>
		private void splitter1_LocationChanged(object sender, EventArgs e)
		{
			this.Invalidate(true);
		}

		/// <summary>
		/// Creates a folder with the localized new-folder name under the selected content folder,
		/// numbering it " 1", " 2" and so on when the name is taken: with "New folder" and "New
		/// folder 1" present the result is "New folder 2". The node then enters label editing with
		/// creating set, so treeViewFolders_AfterLabelEdit moves it to the typed name.
		/// </summary>
		private void menuItemNewFolder_Click(object sender, EventArgs e)
		{

			if (!this.IsGalleryNode(treeViewFolders.SelectedNode))
			{
				// Folder Name Generting
				string parentPath = this.treeViewFolders.SelectedNode.Tag.ToString();
				TreeNode node = new TreeNode(Locale.Gnewfolder);
				node.Tag = this.treeViewFolders.SelectedNode.Tag + "\\" + node.Text;
				this.treeViewFolders.SelectedNode.Nodes.Add(node);
				// Node Expnad
				TreeNode parent = node;
				// Expands every ancestor up to the content root; the loop ends only at a node
				// whose Tag is the content root, which holds because gallery nodes were excluded
				// above.
				while (true)
				{
					if (parent.Tag.ToString() == this.m_MyContentDirectory)
					{
						break;
					}

					parent.Parent.Expand();
					parent = parent.Parent;
				}

				try
				{
					if (Directory.Exists(node.Tag.ToString()))
					{
						int id = 1;
						while (Directory.Exists(node.Tag + " " + id))
						{
							id++;
						}

						Directory.CreateDirectory(node.Tag + " " + id);
						node.Text = node.Text + " " + id;
						node.Tag = this.treeViewFolders.SelectedNode.Tag + "\\" + node.Text;
					}
					else
					{
						Directory.CreateDirectory(node.Tag.ToString());
					}
				}
				catch (PathTooLongException)
				{
					// A path that is too long drops the new node without a message, while denied
					// access shows the localized message with the parent path.
					this.treeViewFolders.SelectedNode.Nodes.Remove(node);
					return;
				}
				catch (UnauthorizedAccessException)
				{
					string msg = Locale.Nfolderaccessden.Replace("*FILE NAME*", parentPath);
					EldeVel.Utility.MessageBox.ShowOKError(msg);
					this.treeViewFolders.SelectedNode.Nodes.Remove(node);
					return;
				}

				this.treeViewFolders.SelectedNode.Nodes[0].Expand();
				node.BeginEdit();
				creating = true;
			}
		}

		private void menuItemCopy_Click(object sender, EventArgs e)
		{
		}

		private void menuItemDelete_Click(object sender, EventArgs e)
		{
			Delete();
		}

		private void menuItemRename_Click(object sender, EventArgs e)
		{
			if (!this.IsGalleryNode(treeViewFolders.SelectedNode))
				this.treeViewFolders.SelectedNode.BeginEdit();
		}

		/// <summary>
		/// Copies the selected gallery folder recursively into the content root under its display
		/// name, and adds the new node to the content header, Nodes[0], unless a child with that
		/// name is already there. Any failure is reported and the whole tree rebuilt from disk.
		/// </summary>
		private void menuItemAddToContent_Click(object sender, EventArgs e)
		{
			try
			{
				TreeNode node = this.treeViewFolders.SelectedNode;
				string str = node.Text;
				Directory.CreateDirectory(
					GlobalSettings.GetMyContentDirectory() + System.IO.Path.DirectorySeparatorChar
					+ str);
				TreeNode nodeNew = new TreeNode(str);

				this.CopyContent(nodeNew,
								 node.Tag.ToString(),
								 GlobalSettings.GetMyContentDirectory()
								 + System.IO.Path.DirectorySeparatorChar
								 + str);
				nodeNew.Tag = GlobalSettings.GetMyContentDirectory()
							  + System.IO.Path.DirectorySeparatorChar + str;

				bool contains = false;
				foreach (TreeNode nodChild in this.treeViewFolders.Nodes[0].Nodes)
				{
					if (nodChild != null && nodChild.Text == str)
					{
						contains = true;
						break;
					}
				}

				if (!contains)
				{
					this.treeViewFolders.Nodes[0].Nodes.Add(nodeNew);
				}
			}
			catch (Exception ex)
			{
				ExceptionService.Instance.HandleException(ex.Message, ex);
				this.BuildTree();
			}
		}

		private void menuItemPaste_Click(object sender, EventArgs e)
		{
			PasteImage();
		}

		private void menuItemPasteImage_Click(object sender, EventArgs e)
		{
			PasteImage();
		}

		private void menuItemCopyImage_Click(object sender, EventArgs e)
		{
			CopyImage();
		}

		private void menuItemDeleteImage_Click(object sender, EventArgs e)
		{
			DeleteImage();
		}

		/// <summary>
		/// Ctrl+C copies, Ctrl+V pastes and Delete removes the selected thumbnail.
		/// </summary>
		private void OnGalleryListViewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Control)
			{
				if (e.KeyCode == Keys.C || e.KeyValue == 67)
				{
					this.CopyImage();
					e.Handled = true;
				}
			}

			if (e.Control)
			{
				if (e.KeyCode == Keys.V || e.KeyValue == 86)
				{
					this.PasteImage();
					e.Handled = true;
				}
			}

			if (e.KeyCode == Keys.Delete || e.KeyValue == 46)
			{
				DeleteImage();
				e.Handled = true;
			}
		}

		/// <summary>
		/// Loads the selected item's file into the open document through the main window; a failure
		/// is reported and the list refreshed.
		/// </summary>
		private void menuItemInsertInEldeVel_Click(object sender, EventArgs e)
		{
			try
			{
				GalleryItem item = lbxImages.GetSelectedGalleryItem();

				if (item != null)
				{
					string strPath = item.GalleryImage.GetFileFullName();
					m_pForm.LoadObject(strPath, false, -1, -1, 0, null);
				}
			}
			catch (Exception ex)
			{
				ExceptionService.Instance.HandleException(ex.Message, ex);
				this.UpdateImageList();
			}
		}

		/// <summary>
		/// Copies the selected item into the content root itself, not into a subfolder, under a
		/// numbered name if the file name is taken.
		/// </summary>
		private void menuItemAddImageToContent_Click(object sender, EventArgs e)
		{
			try
			{
				GalleryItem item = lbxImages.GetSelectedGalleryItem();
				if (item != null)
				{
					string destFile = System.IO.Path.GetFileName(item.ImagePath);
					string filePath = GlobalSettings.GetMyContentDirectory() + "\\" + destFile;
					if (System.IO.File.Exists(filePath))
					{
						GenerateNewOutputName(
							item.ImagePath,
							filePath);
					}
					else
					{
						EldeVel.Model.Utility.CopyFileWithProgress(item.ImagePath, filePath, Locale.FileCopy, false);
					}
				}
			}
			catch (Exception ex)
			{
				ExceptionService.Instance.HandleException(ex.Message, ex);
			}
		}
		#endregion Event Handlers

		#region Common Actions

		/// <summary>
		/// Does nothing when the selected folder belongs to the gallery. Serialized objects on the
		/// clipboard are deserialized and saved as a new item file when the folder is inside the
		/// content tree, and file lists are handed to the loaded gallery; the list is reloaded and
		/// its last item selected after either path.
		/// </summary>
		private void PasteImage()
		{
			if (GetRootNode(this.treeViewFolders.SelectedNode).Tag.ToString()
				!= this.m_GalleryDirectory)
			{
				System.Windows.Forms.IDataObject iData = Clipboard.GetDataObject();
				if (iData == null)
				{
					return;
				}

				if (iData.GetDataPresent("PNSObjects30"))
				{
					MemoryStream mStream = (MemoryStream)iData.GetData("PNSObjects30");
					if (mStream != null)
					{
						string strTemp = CommonConfiguration.EBConfigManager
							.Instance().GetProperties().TempDirectory;
						List<ObjectWithProperties> arrayList =
							ArrayListDeserializer.Deserialize(strTemp, mStream, this.m_Controller.GetDocument());

						Selection newObjArray = new Selection();
						foreach (ObjectWithProperties item in arrayList)
						{
							newObjArray.Add(item);
						}

						string strHome = GlobalSettings.GetMyContentDirectory();
						TreeNode node = this.treeViewFolders.SelectedNode;
						if (node != null)
						{
							string navHome = (string)node.Tag;
							if (navHome.IndexOf(strHome) == 0 && strHome.Length > 0)
							{
								string destFile = GeneratePEBGalleryFileName((string)node.Tag);
								this.CreatePEBGalleryImageFromSelection(destFile, newObjArray);
							}

							this.AddFilesToList(navHome);
							this.lbxImages.SelectLastItem();
						}
					}
				}
				else if (iData.GetDataPresent(DataFormats.FileDrop))
				{
					// Before pasting files, the main window's size and position are stored in the
					// configuration as "width,height,x,y", for example "1024,768,10,20".
					string s = string.Format("{0},{1},{2},{3}", m_pForm.Width, m_pForm.Height, m_pForm.Location.X, m_pForm.Location.Y);
					var props = CommonConfiguration.EBConfigManager.Instance().GetProperties();
					props.Layout = s;
					CommonConfiguration.EBConfigManager.Instance().SetProperties(props);

					gal.PasteFromClipboard();
					if (treeViewFolders.SelectedNode != null)
					{
						string path = treeViewFolders.SelectedNode.Tag as string;

						if (path != null)
						{
							AddFilesToList(path);
							lbxImages.SelectLastItem();
						}
					}
				}
			}
		}

		/// <summary>
		/// Puts the selected item on the clipboard through the loaded gallery, then updates the
		/// Paste command's enabled state for the new clipboard contents.
		/// </summary>
		private void CopyImage()
		{
			try
			{
				GalleryItem item = lbxImages.GetSelectedGalleryItem();
				if (item != null)
				{
					gal.CopyToClipboard(item.GalleryImage);

					EldeVel.Model.SingletonRepository.ServiceManager.GetPersonManager().GetMousePerson().GuiCommandManager.EnableCommand(
						GuiCommandType.Paste,
						ClipboardProccesing.Instance.CanPasteFromClipboard(this.m_Controller.GetDocument()));
				}
			}
			catch (Exception ex)
			{
				ExceptionService.Instance.HandleException(ex.Message, ex);
			}
		}

		/// <summary>
		/// Deletes the selected item unless the folder is in the gallery; on success the same index
		/// is reselected, or the last item when the list has become shorter, and on failure the
		/// folder is reloaded and the previous index reselected.
		/// </summary>
		private void DeleteImage()
		{
			if (GetRootNode(treeViewFolders.SelectedNode).Tag.ToString()
				!= m_GalleryDirectory)
			{
				try
				{
					GalleryItem item = lbxImages.GetSelectedGalleryItem();
					if (item != null)
					{
						int i = lbxImages.SelectedImageIndex;
						if (this.gal.Delete(item.GalleryImage))
						{
							UpdateImageList();

							if (!this.lbxImages.TrySelectItem(i))
							{
								lbxImages.SelectLastItem();
							}
						}
						else
						{
							int sc = lbxImages.SelectedImageIndex;
							AddFilesToList((string)treeViewFolders.SelectedNode.Tag);
							this.lbxImages.TrySelectItem(sc);
						}
					}
				}
				catch (Exception ex)
				{
					ExceptionService.Instance.HandleException(ex.Message, ex);
				}
			}
		}

		/// <summary>
		/// Recursively deletes the selected folder unless it is a gallery folder or the content
		/// root; the loaded gallery is disposed and the folder's attributes flushed first. Denied
		/// access shows a message with the quoted path, and other I/O errors are reported and the
		/// list reloaded.
		/// </summary>
		private void Delete()
		{
			if (treeViewFolders.SelectedNode == null)
				return;
			string strPath = (string)treeViewFolders.SelectedNode.Tag;
			try
			{
				if (GetRootNode(treeViewFolders.SelectedNode).Tag.ToString() != m_GalleryDirectory)
				{
					if (strPath != this.m_MyContentDirectory)
					{
						gal.Dispose();
						EldeVel.Utility.FileUtilities.FlushDirAttributes(strPath);
						System.IO.Directory.Delete(strPath, true);

						treeViewFolders.Nodes.Remove(treeViewFolders.SelectedNode);
					}
				}
			}
			catch (System.UnauthorizedAccessException)
			{
				string msg = Locale.Nfolderaccessden.Replace("*FILE NAME*", string.Format("\"{0}\"", strPath));
				EldeVel.Utility.MessageBox.ShowOKError(msg);
			}
			catch (IOException ex)
			{
				ExceptionService.Instance.HandleException(ex.Message, ex);
				AddFilesToList(strPath);
			}
		}

		#endregion Common Actions

		#endregion Implementation
	}
}
