/*
 * Shows a folder tree above a thumbnail list: the tree holds a My Content root read from
 * GlobalSettings and a gallery root read from a Gallery folder under the application base
 * directory. Every node's Tag holds that folder's full disk path. Selecting a node loads the
 * folder through AddFilesToList into the single ImageGallery kept in gal. Renames, moves, new
 * folders and deletes change the disk and the Tags together so later lookups stay in step. Drops
 * and pastes copy image files or, through CreatePEBGalleryImage, save drawing selections as .gitem
 * files with PNG thumbnails; they write only into folders under My Content, and folder edits are
 * refused under the gallery root.
 */
namespace EldeVel
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.IO;
	using System.Text.RegularExpressions;
	using System.Windows.Forms;

	using EldeVel.Configuration;
	using EldeVel.Localization;
	using EldeVel.View;
	using EldeVel.Utility;
	using EldeVel.components;
	using EldeVel.Model;
	using EldeVel.Model.Abstractions;
	using Group = EldeVel.Model.Drawn.Group;
	
	/// <summary>
	/// Tree and list share state: Tags drive every file operation, gal must match the listed
	/// folder, and m_LastSelectedNode with m_Droping carries the selection across a drag that
	/// changes it for feedback.
	/// </summary>
	public sealed class GalleryPane : UserControl
	{
		public delegate void SetLastTool();

		/// <summary>
		/// Raised with no arguments only by menuItemPasteImage_Click after a file paste; the event
		/// is invoked directly, so a subscriber must be attached before that menu item is used.
		/// </summary>
		public event SetLastTool ToolSetting;

		/// <summary>
		/// MoveSplitter places the splitter's bottom edge this many pixels above the parent's
		/// bottom edge, and GalleryPane_Resize uses the same value as its limit.
		/// </summary>
		private const int defendDistance = 63;
		private const int DropArea = 5;
		/// <summary>
		/// Both set by BuildTree and compared with root-node Tags, which is how the handlers tell
		/// the My Content tree from the gallery tree.
		/// </summary>
		private string myContentDirectory = "";
		private string galleryDirectory = "";
		private System.Windows.Forms.TreeView treeViewFolders;
		/// <summary>
		/// Node under the mouse at MouseDown; MouseMove starts a folder drag from it, and
		/// AfterSelect clears it.
		/// </summary>
		private System.Windows.Forms.TreeNode dropNode;
		/// <summary>
		/// Selection before a key press; KeyUp compares it with the current selection to decide
		/// whether the list must be reloaded.
		/// </summary>
		private TreeNode lastSelectedNode;
		private ImageList imageList;
		
		/// <summary>
		/// Set by menuItemNewFolder_Click once the new folder is created; AfterLabelEdit uses it to
		/// take the branch that moves the placeholder directory to the typed name, then clears it.
		/// </summary>
		private bool creating = false;
		//context menu
		private ContextMenu menuConfig;
		private ContextMenu menuThumbnail;
		private System.Windows.Forms.MenuItem menuItemNewFolder;
		private System.Windows.Forms.MenuItem menuItemCopy;
		private System.Windows.Forms.MenuItem menuItemPaste;
		private System.Windows.Forms.MenuItem menuItemDelete;
		private System.Windows.Forms.MenuItem menuItemRename;
		private System.Windows.Forms.MenuItem menuItemAddToContent;
		private System.ComponentModel.IContainer components;
		private EldeVel.Model.Interface.IController m_Controller;

		private bool nameEditing = false;
		/// <summary>
		/// True while a tree label edit is being committed or is in progress; AfterLabelEdit and
		/// BeforeLabelEdit set and clear it.
		/// </summary>
		public bool NameEditing
		{
			get
			{
				return nameEditing;
			}			
		}

		/// <summary>
		/// True while a drag is over the pane; DragOver uses it to scroll the tree upward, and
		/// every drop and drag-leave path resets it.
		/// </summary>
		private bool m_Droping = false;
		/// <summary>
		/// Selection saved when a drag enters; drag-over changes the selection to show the target,
		/// so leave and drop restore this node and compare against it to decide whether the visible
		/// list needs reloading.
		/// </summary>
		private TreeNode m_LastSelectedNode = null;
		private System.Windows.Forms.MenuItem menuItemInsertInEldeVel;
		
		/// <summary>
		/// Static main form; CreatePEBGalleryImage pauses and resumes its page media around the
		/// save, and the thumbnail menu inserts files into it and reads its size and location, so
		/// it must be assigned before those paths run.
		/// </summary>
		public static MainForm m_pForm;
	    
		/// <summary>
		/// Last recorded splitter position; splitter1_LocationChanged updates it and
		/// GalleryPane_Resize pulls the splitter back down when it sits above this point.
		/// </summary>
		private  System.Drawing.Point oldScrollLocation;	//Scroll's position before we change it 
		/// <summary>
		/// Gallery loaded for the folder shown in the list; AddFilesToList disposes and replaces
		/// it, and folder renames, moves and deletes dispose it before touching the disk.
		/// </summary>
		private EldeVel.components.ImageGallery gal = null;
		private System.Windows.Forms.Splitter splitter1;
		private ImageListBox lbxImages;
		/// <summary>
		/// Mouse position at MouseDown; MouseMove measures drag distance from here.
		/// </summary>
		private System.Drawing.Point dropPoint = new System.Drawing.Point(0, 0);
		private System.Windows.Forms.MenuItem menuItemCopyImage;
		private System.Windows.Forms.MenuItem menuItemPasteImage;
		private System.Windows.Forms.MenuItem menuItemDeleteImage;
		private System.Windows.Forms.MenuItem menuItemAddImageToContent;
		
		/// <summary>
		/// Document that WriteFileWithProgress saves; CreatePEBGalleryImage assigns it just before
		/// opening the progress dialog.
		/// </summary>
		public Document m_Doc;

		/// <summary>
		/// Must be set before pasting, before clicking in the tree and before saving gallery items,
		/// because those paths read the current document through it.
		/// </summary>
		public EldeVel.Model.Interface.IController Controller
		{
			set
			{
				m_Controller = value;
			}
		}

		public GalleryPane()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Localized menu texts are applied only at run time; the designer keeps the literal
			// texts set in InitializeComponent.
			if (!this.DesignMode)
			{
				SetLocalization();
			}
		}

		/// <summary>
		/// Case-insensitive substring test on the display path: FullPath joins node Text values,
		/// which are localized by RenameGalleryFolder, so a node such as Gallery\Backgrounds\Sky
		/// matches the localized backgrounds name at any depth.
		/// </summary>
		public bool IsBackgroundsFolderUsedNow()
		{
			TreeNode current = treeViewFolders.SelectedNode;
			return (current != null && current.FullPath.ToLower().Contains(Locale.Gallery_Backgrounds.ToLower()));
		}

		public TreeNode getLastSelectedNode()
		{
			return m_LastSelectedNode;
		}

		/// <summary>
		/// Called when a drag enters; records the selection to restore later and marks a drag as
		/// running.
		/// </summary>
		private void setLastSelectedNode()
		{
			m_LastSelectedNode = treeViewFolders.SelectedNode;
			m_Droping = true;
		}
		
		private void SetLocalization()
		{
			menuItemNewFolder.Text = Locale.Gnewfolder;
			menuItemCopy.Text = Locale.RemoveAmps(Locale.Copy);
			menuItemPaste.Text = Locale.RemoveAmps(Locale.Paste);
			menuItemDelete.Text = Locale.RemoveAmps(Locale.Delete);
			menuItemRename.Text = Locale.Grename;
			menuItemAddToContent.Text = Locale.Gaddcont;
			menuItemInsertInEldeVel.Text = Locale.Ginsertelite;

			menuItemCopyImage.Text = Locale.RemoveAmps(Locale.Copy);
			menuItemPasteImage.Text = Locale.RemoveAmps(Locale.Paste);
			menuItemDeleteImage.Text = Locale.RemoveAmps(Locale.Delete);
			menuItemAddImageToContent.Text = Locale.Gaddcont;
		}

		protected override void Dispose(bool disposing)
	    {
		    if (disposing && (components != null))
		    {
			    components.Dispose();
		    }
		    base.Dispose(disposing);
	    }

		/// <summary>
		/// My Content is added first, so Nodes[0] is always the My Content root, which
		/// menuItemAddToContent_Click relies on; the gallery root comes second.
		/// </summary>
		private void BuildTree()
		{
			treeViewFolders.Nodes.Clear();
			SetMyContent();

			galleryDirectory = GetGalleryDirectory();
			string path = galleryDirectory;

			TreeNode node = new TreeNode(Locale.RemoveAmps(Locale.Gallery));
			node.Tag = path;
			treeViewFolders.Nodes.Add(node);
			// Only top-level gallery folders are listed here; AddNodes recurses into each one to
			// fill the deeper levels.
			string[] headers = System.IO.Directory.GetDirectories(path);
			foreach (string header in headers)
			{
				// Substring strips the parent path and its separator, for example
				// C:\App\Gallery\animals becomes animals, which RenameGalleryFolder then turns
				// into its localized label while the Tag keeps the real path.
				TreeNode headerNode = new TreeNode(header.Substring(path.Length+1));
				headerNode.Text = RenameGalleryFolder(headerNode.Text);
				headerNode.Tag = header;
				AddNodes(headerNode);
				node.Nodes.Add(headerNode);
			}
			node.Expand();
			// Loads the gallery root, but selecting Nodes[0] right after raises AfterSelect, which
			// reloads the list with the My Content root.
			AddFilesToList(path);
			treeViewFolders.SelectedNode = treeViewFolders.Nodes[0];
		}

		/// <summary>
		/// The Gallery folder sits directly under BaseDirectory and is created when missing, so
		/// GetDirectories in BuildTree always has a folder to read.
		/// </summary>
		private static string GetGalleryDirectory()
		{
			string path = System.AppDomain.CurrentDomain.BaseDirectory + "Gallery";
			if (!System.IO.Directory.Exists(path))
			{
				System.IO.Directory.CreateDirectory(path);
			}
			return path;
		}

		/// <summary>
		/// Rebuilds the list from the gallery already in gal without reading the disk again,
		/// wrapping each image in a GalleryItem with a 64 by 64 thumbnail and its full file name.
		/// </summary>
		private void UpdateImageList()
		{
			lbxImages.Items.Clear();
			GalleryItem item;
			for( int i = 0; i < gal.m_nLenght; i++)
			{
				Image image = gal.m_pImages[i].GetThumbnailImage(64, 64);
				item = new GalleryItem("", image, gal.m_pImages[i]);
				item.ImagePath = gal.m_pImages[i].GetFileFullName();
				lbxImages.Items.Add(item);
			}
		}

		/// <summary>
		/// Builds the My Content root from the configured directory; first-level names are shown as
		/// stored, while AddNodes passes deeper names through RenameGalleryFolder.
		/// </summary>
		private void SetMyContent()
		{
			myContentDirectory	= GlobalSettings.GetMyContentDirectory();
			TreeNode myNode = new TreeNode(Locale.MyContent);
			myNode.Tag = myContentDirectory;
			treeViewFolders.Nodes.Add(myNode);
			string[] headers = System.IO.Directory.GetDirectories(myContentDirectory);
			foreach (string header in headers)
			{
				TreeNode headerNode = new TreeNode(header.Substring(myContentDirectory.Length+1));
				headerNode.Tag = header;
				AddNodes(headerNode);
				myNode.Nodes.Add(headerNode);
			}
		}

		/// <summary>
		/// Depth-first walk of the directory in the node's Tag, adding one child per subdirectory
		/// with its path in Tag and its display name mapped by RenameGalleryFolder.
		/// </summary>
		private static void AddNodes(TreeNode headerNode)
		{
			string[] headers = System.IO.Directory.GetDirectories(headerNode.Tag.ToString());
			foreach (string header in headers)
			{
				TreeNode headerStChild = new TreeNode(header.Substring(headerNode.Tag.ToString().Length+1));
				headerStChild.Text = RenameGalleryFolder(headerStChild.Text);
				headerStChild.ImageIndex = 0;
				headerStChild.Tag = header;
				AddNodes(headerStChild);
				headerNode.Nodes.Add(headerStChild);
			}
		}

		/// <summary>
		/// The list is cleared first and the previous gallery disposed before a new one is loaded
		/// for path; on an exception the handler reports it and the list keeps only the items added
		/// before the failure.
		/// </summary>
		private void AddFilesToList(string path)
		{
			lbxImages.Items.Clear();

			try
			{
				if (gal != null)
				{
					gal.Dispose();
				}
				gal = null;

				GalleryItem item;

				GalleryLoader galleryLoader = new GalleryLoader();
				gal = galleryLoader.LoadGallery(path);

				for( int i = 0; i < gal.m_nLenght; i++)
				{
					Image image = gal.m_pImages[i].GetThumbnailImage(64, 64);
					item = new GalleryItem("", image, gal.m_pImages[i]);
					item.ImagePath = gal.m_pImages[i].GetFileFullName();
					lbxImages.Items.Add(item);
				}
			}
			catch( Exception e)
			{
				EldeVel.Utility.ExceptionHandler.Instance.HandleException("TODO: change message here", e);
			}
		}

		/// <summary>
		/// Rewrites Tag for the node and all its descendants as newPath plus each child's folder
		/// name, taken from the last part of that child's current Tag.
		/// </summary>
		private static void RebuildMyContent(TreeNode node, string newPath)
		{
			node.Tag = newPath;
			string tempPath;
			foreach (TreeNode child in node.Nodes)
			{
				tempPath = newPath + "\\" + Path.GetFileName((string)child.Tag);
				RebuildMyContent(child, tempPath);
			}
		}

		/// <summary>
		/// Climbs Parent links to the top node; a null input returns null, so callers that read Tag
		/// need a non-null node.
		/// </summary>
		private static TreeNode GetRootNode(TreeNode node)
		{
			TreeNode topNode = node;
			while (topNode!=null && topNode.Parent!=null)
			{
				topNode = topNode.Parent;
			}
			return topNode;
		}

		/// <summary>
		/// Mirrors path into copyTo recursively, creating each subdirectory and a matching child
		/// node; folder names pass through RenameGalleryFolder, so copies carry localized names.
		/// </summary>
		private void CopyContent(TreeNode node, string path, string copyTo)
		{
			string[] dirs = Directory.GetDirectories(path);
			foreach (string dir in dirs)
			{
				string s = dir.Remove(0, path.Length+1);
				s = RenameGalleryFolder(s);
				string newDir = copyTo + Path.DirectorySeparatorChar + s;
				Directory.CreateDirectory(newDir);
				TreeNode newNode = new TreeNode(s);
				newNode.Tag = newDir;
				node.Nodes.Add(newNode);
				CopyContent(newNode, dir, newDir);
			}
			string[] files = Directory.GetFiles(path);
			foreach (string file in files)
			{
				try
				{
					// Removing the source prefix keeps the leading separator, so C:\G\a\x.png with
					// path C:\G\a gives \x.png, appended straight to copyTo.
					string otherPath = file.Remove(0, path.Length);
					// File.Copy without overwrite throws when the target exists; the exception is
					// reported and the loop moves on to the next file.
					File.Copy(file, copyTo + otherPath);
				}
				catch (Exception e)
				{
					EldeVel.Utility.ExceptionHandler.Instance.HandleException("TODO: change message here", e);
				}
			}
			// Runs at every recursion level and refreshes the list from the current gal, not from
			// the copied folder.
			UpdateImageList();
		}	

		/// <summary>
		/// Returns the first unused numbered item name in directory: if _1 and _2 exist, the result
		/// ends in EldeVel_GalleryItem_3.gitem.
		/// </summary>
		private static string GeneratePEBGalleryFileName(string directory)
		{
			string fileName = directory + "\\EldeVel_GalleryItem_1.gitem";
			int index = 1;
			while (File.Exists(fileName))
			{
				index ++;
				fileName = directory + "\\EldeVel_GalleryItem_" + index + ".gitem";
			}
			return fileName;
		}

		/// <summary>
		/// True when pattern is parent itself or any of its ancestors; DragOver uses it to refuse
		/// dropping a folder into its own subtree.
		/// </summary>
		private static bool SearchInParent(TreeNode parent, TreeNode pattern)
		{
			if (parent == pattern)
			{
				return true;
			}
			return (parent.Parent != null) && SearchInParent(parent.Parent, pattern);
		}

		/// <summary>
		/// Depth-first search of a directory tree for an exact, case-sensitive FullName match; the
		/// folder drop uses it to stop a folder being moved into one of its own descendants.
		/// </summary>
		private static bool Contains(IEnumerable<DirectoryInfo> path, string childpath)
		{
			foreach(DirectoryInfo item in path)
			{
				if(item.FullName.Equals(childpath))
				{
					return true;
				}
				else
				{
					if(Contains(item.GetDirectories(), childpath))
					{
						return true;
					}
				}                  
			}
			return false;
		}

		/// <summary>
		/// Finds a free name next to destFile and copies strCurrent there with a progress dialog:
		/// pic(2).png becomes pic(1).png, then pic(2).png and so on until one is free, while
		/// pic.png becomes pic(1).png, pic(2).png and onward.
		/// </summary>
		private static void GenerateNewOutputName(string strCurrent, string destFile)
		{
			Regex re = new Regex(@"\([\d]+\)", RegexOptions.IgnoreCase | RegexOptions.Singleline);

			string strPath = System.IO.Path.GetDirectoryName(destFile);
			string strNew;
			if (re.IsMatch(System.IO.Path.GetFileNameWithoutExtension(destFile)))
			{
				int i = 1;
				// The count argument 1 replaces only the first bracketed number in the name.
				string s = re.Replace(System.IO.Path.GetFileNameWithoutExtension(destFile), "(" + i + ")", 1);
				strNew = strPath + "\\" + s + System.IO.Path.GetExtension(destFile);
				while (File.Exists(strNew))
				{
					i++;
					s = re.Replace(System.IO.Path.GetFileNameWithoutExtension(destFile), "(" + i + ")", 1);
					strNew = strPath + "\\" + s + System.IO.Path.GetExtension(destFile);
				}
			}
			else
			{
				int i = 1;
				string s = System.IO.Path.GetFileNameWithoutExtension(destFile) + "(" + i + ")";
				strNew = strPath + "\\" + s + System.IO.Path.GetExtension(destFile);
				while (File.Exists(strNew))
				{
					i++;
					s = System.IO.Path.GetFileNameWithoutExtension(destFile) + "(" + i + ")";
					strNew = strPath + "\\" + s + System.IO.Path.GetExtension(destFile);
				}
			}
			Model.Utility.CopyFileWithProgress(strCurrent, strNew, Locale.FileCopy, false);
		}

		/// <summary>
		/// Copies src into dist recursively and creates dist if needed; clashing file names get the
		/// same bracketed-number scheme as GenerateNewOutputName, and other files are copied with
		/// overwrite on.
		/// </summary>
		public static void CopyFolder(string src, string dist)
		{
			if (!Directory.Exists(dist))
			{
				Directory.CreateDirectory(dist);
			}
			string[] files = Directory.GetFiles(src);
			foreach (string f in files)
			{
				FileInfo fi = new FileInfo(f);
				string stFile = dist + "\\" + fi.Name;
				if (File.Exists(stFile))
				{
					Regex re = new Regex(@"\([\d]+\)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
					if (re.IsMatch(Path.GetFileNameWithoutExtension(stFile)))
					{
						int i = 1;
						string s = re.Replace(Path.GetFileNameWithoutExtension(stFile), "(" + i + ")", 1);
						string newName = dist + "\\" + s + System.IO.Path.GetExtension(stFile);
						while (File.Exists(newName))
						{
							i++;
							s = re.Replace(Path.GetFileNameWithoutExtension(stFile), "(" + i + ")", 1);
							newName = dist + "\\" + s + System.IO.Path.GetExtension(stFile);

						}
						fi.CopyTo(newName, true);
					}
					else
					{
						int i = 1;
						string s = Path.GetFileNameWithoutExtension(stFile) + "(" + i + ")";
						string newName = dist + "\\" + s + Path.GetExtension(stFile);
						while (File.Exists(newName))
						{
							i++;
							s = Path.GetFileNameWithoutExtension(stFile) + "(" + i + ")";
							newName = dist + "\\" + s + Path.GetExtension(stFile);
						}
						fi.CopyTo(newName, true);
					}
				}
				else
				{
					fi.CopyTo(stFile, true);
				}
			}
			string[] dirs = Directory.GetDirectories(src);

			foreach (string dir in dirs)
			{
				DirectoryInfo curDir = new DirectoryInfo(dir);
				// Skips a subdirectory that is dist itself, so copying a folder into one of its
				// own children does not recurse into the copy being made.
				if (curDir.FullName == dist)
					continue;
				CopyFolder(curDir.FullName, dist+"\\"+curDir.Name);
			}
		}

		/// <summary>
		/// Rebuilds every descendant Tag from the parent's Tag and the child's folder name, used after a
		/// moved node receives its new path.
		/// </summary>
		private static void UpdateChildNodeTags(TreeNode parent)
		{
			foreach (TreeNode child in parent.Nodes)
			{
				child.Tag = parent.Tag + "\\" + Path.GetFileName((string)child.Tag);
				UpdateChildNodeTags(child);
			}
		}

		/// <summary>
		/// Maps known English gallery folder names, case-insensitively, to localized labels for
		/// display only; an unknown name comes back unchanged, and Tags keep the disk names.
		/// </summary>
		private static string RenameGalleryFolder(string stFolderName)
		{
			try
			{
				switch (stFolderName.ToLower())
				{
					case "animals":
						stFolderName = Locale.Gallery_Animal;
						break;
					case "animals-general":
						stFolderName = Locale.Gallery_Animal_general;
						break;
					case "minibeasts":
						stFolderName = Locale.Gallery_Minibeats;
						break;
					case "buildings":
						stFolderName = Locale.Gallery_Building;
						break;
					case "numbers and letters":
						stFolderName = Locale.Gallery_Character;
						break;
					case "equipment":
						stFolderName = Locale.Gallery_Equipment;
						break;
					case "figures":
						stFolderName = Locale.Gallery_Figure;
						break;
					case "food":
						stFolderName = Locale.Gallery_Food;
						break;
					case "maps":
						stFolderName = Locale.Gallery_Map;
						break;
					case "music":
						stFolderName = Locale.Gallery_Music;
						break;
					case "plants":
						stFolderName = Locale.Gallery_Plant;
						break;
					case "calendars and schedules":
						stFolderName = Locale.Gallery_Schedule;
						break;
					case "science":
						stFolderName = Locale.Gallery_Science;
						break;
					case "special occasions":
						stFolderName = Locale.Gallery_SpecialOccasion;
						break;
					case "sports":
						stFolderName = Locale.Gallery_Sport;
						break;
					case "stationery":
						stFolderName = Locale.Gallery_Stationary;
						break;
					case "transportation":
						stFolderName = Locale.Gallery_Transport;
						break;
					case "backgrounds":
						stFolderName = Locale.Gallery_Backgrounds;
						break;
					case "movies":
						stFolderName = Locale.Gallery_Movies;
						break;
					case "image with sounds":
						stFolderName = Locale.Gallery_Sounds;
						break;
					case "photos":
						stFolderName = Locale.Gallery_Photos;
						break;
				}
			}
			catch (Exception ex)
			{
				EldeVel.Utility.ExceptionHandler.Instance.HandleException("TODO: change message here", ex);
			}
			return stFolderName;
		}

		#region Create PEB Gallery
		
		/// <summary>
		/// Saves the objects in toGallerySelection as a .gitem document at fileName and writes
		/// fileName plus .tmb as a PNG thumbnail. Clones are laid out on a new page in tDoc,
		/// grouped when there is more than one, and moved to the origin. Attachments are copied
		/// into tDoc before the save runs in a progress dialog. Afterwards the page is rendered
		/// into the thumbnail, and tDoc is disposed once both steps have run. An empty selection
		/// does nothing.
		/// </summary>
		public void CreatePEBGalleryImage(string fileName, Document tDoc, Selection toGallerySelection)
		{
			if (toGallerySelection.Count > 0)
			{
				List<ObjectWithProperties> objects = new List<ObjectWithProperties>();
				foreach (ObjectWithProperties obj in toGallerySelection)
				{
					// Works on clones so moving, grouping and relinking below never change objects
					// in the open document.
					objects.Add(obj.Clone());
				}
				foreach (ObjectWithProperties obj in objects)
				{
					// A video or flash clone is replaced at its index by CloneWithControl. The
					// list being enumerated cannot be changed, so the swap goes into a new list
					// assigned to objects while the loop keeps walking the original.
					if (obj is Model.Drawn.Video || obj is Model.Drawn.Flash)
					{
						List<ObjectWithProperties> copy = new List<ObjectWithProperties>(objects);
						int index = copy.IndexOf(obj);
						if (obj is Model.Drawn.BaseMediaObject)
						{
							copy[index] = (ObjectWithProperties)((Model.Drawn.BaseMediaObject)obj).CloneWithControl();
						}
						objects = new List<ObjectWithProperties>(copy);
					}
					if (obj is Group)
					{
						// Groups get their nested video objects handled by
						// Model.Utility.ReplaceVideoByVideo.
						Model.Utility.ReplaceVideoByVideo(obj as Group);
					}
				}

				Page page = new Page();
				// Starting frame of 800 by 600; it is replaced below by the measured size of the
				// object.
				page.Frame = new AbstractRectangle(new PointF(0f, 0f), new PointF(800f, 600f));
				Selection selection = new Selection();
				foreach (ObjectWithProperties obj in objects)
				{
					page.Add(obj);
					selection.Add(obj);
				}
				tDoc.Pages.Add(page);

				ObjectWithProperties galleryObject;
				// One object is stored as it is; several are grouped by GroupSelectionCommand,
				// after which the group is read back as the page's first object.
				if (selection.Count == 1)
				{
					galleryObject = selection[0];
				}
				else
				{
					Model.Commands.GroupSelectionCommand groupCommand = new Model.Commands.GroupSelectionCommand(page, selection);
					groupCommand.Execute(0f, 0f, 0f, 0f);
					galleryObject = page[0] as Group;
				}

				float width = 0f;
				float height = 0f;
				if (galleryObject != null)
				{
					// Width and height add 16 to the bounds, which include line weight: bounds
					// from (10,20) to (110,70) give a 116 by 66 page frame and render size.
					AbstractRectangle bounds = Selection.GetBoundFor(galleryObject, galleryObject.TypeLineWeightWithBounds);
					width = bounds.Point2.X - bounds.Point1.X + 16f;
					height = bounds.Point2.Y - bounds.Point1.Y + 16f;
					page.Frame = new AbstractRectangle(new PointF(0f, 0f), new PointF(width, height));
					Model.Drawn.Line line = galleryObject as Model.Drawn.Line;
					if (line != null)
					{
						AbstractLine abstractLine = line.AbstractLine;
						if (abstractLine != null)
						{
							// A line is centered on the origin rather than positioned: endpoints
							// (0,0) and (100,40) have center (50,20) and become (-50,-20) and
							// (50,20).
							PointF center = new PointF((abstractLine.Point1.X + abstractLine.Point2.X) / 2f, (abstractLine.Point1.Y + abstractLine.Point2.Y) / 2f);
							abstractLine.Point1 = new PointF(abstractLine.Point1.X - center.X, abstractLine.Point1.Y - center.Y);
							abstractLine.Point2 = new PointF(abstractLine.Point2.X - center.X, abstractLine.Point2.Y - center.Y);
						}
					}
					else
					{
						galleryObject.Position = new PointF(0f, 0f);
					}
				}

				List<ObjectWithProperties> topObjects = new List<ObjectWithProperties>();
				List<ObjectWithProperties> allObjects = new List<ObjectWithProperties>();
				topObjects.Add(galleryObject);
				// Flattens groups into allObjects so the checks below see every leaf; a group is
				// added as well so its own transparency and link are checked too.
				Model.Utility.GetUngroupedObjects(topObjects, allObjects, true);
				if (galleryObject is Group)
				{
					allObjects.Add(galleryObject);
				}

				bool hasHighlighter = false;
				bool hasTransparency = false;
				foreach (ObjectWithProperties obj in allObjects)
				{
					if (obj is Model.Drawn.Highliter)
					{
						hasHighlighter = true;
					}
					Model.Property.AbstractPropertyValue propertyValue = obj.Properties[PropertyTypes.Transparency];
					// Any highlighter or any nonzero transparency switches the render path below.
					if (propertyValue != null && ((Model.Property.TransparencyPropertyValue)propertyValue).Transparency != 0f)
					{
						hasTransparency = true;
					}
					// A linked attachment is matched to the open document's attachments by source
					// hash, by path for link attachments, or by name for embedded ones; each match
					// is cloned into tDoc and the link is pointed at the copy, so with several
					// matches the last one wins.
					if (obj.Link.LinkObject is Attachment)
					{
						Attachment attachment = obj.Link.LinkObject as Attachment;
						foreach (Attachment docAttachment in m_Controller.GetDocument().Attachments)
						{
							if (docAttachment.Source != null && attachment.Source != null && docAttachment.Source.Hash == attachment.Source.Hash
								|| (docAttachment.AttachmentType == AttachmentType.Link && docAttachment.Path == attachment.Path
								|| docAttachment.AttachmentType == AttachmentType.Embedded && docAttachment.Name == attachment.Name))
							{
								Attachment attachmentCopy = docAttachment.Clone();
								tDoc.AddAttachment(attachmentCopy);
								obj.Link.LinkObject = attachmentCopy;
							}
						}
					}
				}

				// Current page media is stopped for the duration of the modal save and resumed
				// afterwards.
				m_pForm.StopCurPageMedia();
				m_Doc = tDoc;
				ProgressForm.ProgressCallBack callBack = new ProgressForm.ProgressCallBack(WriteFileWithProgress);
				// WriteFileWithProgress reads the file name from slot 0 and stores the save result
				// in slot 1.
				object[] args = new object[] { fileName, 0 };
				ProgressForm progressForm = new ProgressForm(callBack, args);
				progressForm.SetWmShowHideDelegate(m_Controller.GetwmHideShowDelegate());
				progressForm.FormTitle = Locale.Ntitleerror;
				progressForm.JobName.Text = Locale.RemoveAmps(Locale.FileCopy);
				progressForm.ShowDialog();
				m_pForm.ResumeCurPageMedia();

				try
				{
					// Shading is removed from the gallery object before it is rendered.
					PEBGalleryImage.UnShadeAllShadedObjects(galleryObject);
					GraphicsView view = new GraphicsView();
					Image image;
					// Pages with highlighters or transparency go through ToImageEx; the rest use
					// ToTransparentBitmap, both at the measured width and height.
					if (hasHighlighter || hasTransparency)
					{
						image = view.Engine.ToImageEx(view, page, (int)width, (int)height, (int)width, (int)height, false);
					}
					else
					{
						image = view.Engine.ToTransparentBitmap(view, page, (int)width, (int)height, (int)width, (int)height);
					}

					Image thumbnail;
					// An image smaller than 64 in both directions is centered on a transparent 64
					// by 64 bitmap without scaling: a 40 by 20 image is drawn at (12,22).
					if (image.Width < 64 && image.Height < 64)
					{
						thumbnail = new Bitmap(64, 64);
						System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(thumbnail);
						graphics.Clear(Color.Transparent);
						graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
						graphics.DrawImage(image, (64f - image.Width) / 2f, (64f - image.Height) / 2f, (float)image.Width, (float)image.Height);
						graphics.Dispose();
						image.Dispose();
					}
					else
					{
						Bitmap largeImage = new Bitmap(640, 640);
						System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(largeImage);
						graphics.Clear(Color.Transparent);
						float scale;
						// The longer side is scaled to 640 on a square canvas and centered: an 800
						// by 400 image gets scale 0.8 and is drawn 640 by 320 at y 160, then the
						// canvas is shrunk to 64 by 64.
						if (image.Height >= image.Width)
						{
							scale = 640f / image.Height;
						}
						else
						{
							scale = 640f / image.Width;
						}
						graphics.DrawImage(image, (640f - image.Width * scale) / 2f, (640f - image.Height * scale) / 2f, image.Width * scale, image.Height * scale);
						graphics.Dispose();
						image.Dispose();

						thumbnail = new Bitmap(64, 64);
						graphics = System.Drawing.Graphics.FromImage(thumbnail);
						graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
						graphics.DrawImage(largeImage, 0, 0, 64, 64);
						graphics.Dispose();
						largeImage.Dispose();
					}

					// The thumbnail name keeps the full item name, so
					// EldeVel_GalleryItem_3.gitem gets EldeVel_GalleryItem_3.gitem.tmb.
					string thumbnailFile = Path.GetDirectoryName(fileName) + "\\" + Path.GetFileName(fileName) + ".tmb";
					thumbnail.Save(thumbnailFile, System.Drawing.Imaging.ImageFormat.Png);
					thumbnail.Dispose();
					// Copies the item's last-write time onto the thumbnail so both files carry the
					// same timestamp.
					File.SetLastWriteTime(thumbnailFile, File.GetLastWriteTime(fileName));
				}
				catch (Exception ex)
				{
					EldeVel.Utility.ExceptionHandler.Instance.HandleException("TODO: change message here", ex);
				}
				// Runs whether or not thumbnail creation failed, releasing the temporary document.
				tDoc.Dispose();
			}
		}

		/// <summary>
		/// Progress callback run by ProgressForm: saves m_Doc as a PEB document to the path in
		/// args[0] and stores the save result in args[1]; the returned value is always null.
		/// </summary>
		public object WriteFileWithProgress(IProgressForm pForm, object args)
		{
			pForm.UpdateAll();
			object[] _args = (object[])args;
			DocumentLoadSave.DocumentSave.DocumentSaveArgs _TempArgs = null;
			_TempArgs = new DocumentLoadSave.DocumentSave.DocumentSaveArgs(m_Doc, (string)_args[0], false);
			_args[1] = DocumentLoadSave.Utility.SaveDocument(DocumentLoadSave.DocumentType.PEB, _TempArgs, pForm);
			return null;
		}

		/// <summary>
		/// A group with no items counts as empty; otherwise the loop returns on its first item,
		/// recursing when that item is itself a group and returning false for anything else.
		/// </summary>
		public static bool IsEmptyGroup(Group group)
		{
			if (group.Count == 0)
			{
				return true;
			}
			foreach (ObjectWithProperties item in group)
			{
				if (item is Group)
				{
					return IsEmptyGroup((Group)item);
				}
				else
				{
					return false;
				}
			}
			return false; //NEVER
		}

		#endregion

		/// <summary>
		/// LocationChanged is detached during the move so oldScrollLocation is not overwritten;
		/// with a parent 576 high and a 15 px splitter, both the tree height and the splitter top
		/// become 576 - 63 - 15 = 498.
		/// </summary>
		private void MoveSplitter(System.Windows.Forms.Control ctrl)
		{
			splitter1.LocationChanged -= new System.EventHandler(splitter1_LocationChanged);
			treeViewFolders.Height = ctrl.Height - defendDistance - splitter1.Height;
			splitter1.Location = new System.Drawing.Point(splitter1.Location.X, ctrl.Height - defendDistance - splitter1.Height);
			splitter1.LocationChanged += new System.EventHandler(splitter1_LocationChanged);
		}	

		/// <summary>
		/// Puts back the selection saved when the drag entered and ends the drag state.
		/// </summary>
		private void galleryDragLeave()
		{
			treeViewFolders.SelectedNode = m_LastSelectedNode;
			m_Droping = false;
		}	

		/// <summary>
		/// The tree and splitter dock to the top and the thumbnail list fills the rest; splitter
		/// MinSize and MinExtra keep the tree and the list at least 64 px each, and every tree,
		/// list and menu handler below is wired here.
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
			this.menuItemAddImageToContent = new System.Windows.Forms.MenuItem();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.lbxImages = new ImageListBox();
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
        this.menuItemAddImageToContent});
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
			// menuItemAddImageToContent
			// 
			this.menuItemAddImageToContent.Index = 4;
			this.menuItemAddImageToContent.Text = "Add to My Content";
			this.menuItemAddImageToContent.Click += new System.EventHandler(this.menuItemAddImageToContent_Click);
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
			this.lbxImages.AllowDrop = true;
			this.lbxImages.BackColor = System.Drawing.SystemColors.ControlDark;
			this.lbxImages.CanDragDrop = true;
			this.lbxImages.ContextMenu = this.menuThumbnail;
			this.lbxImages.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lbxImages.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
			this.lbxImages.EraseBackground = true;
			this.lbxImages.ImageWidth = 32;
			this.lbxImages.ItemHeight = 64;
			this.lbxImages.LikeHasText = false;
			this.lbxImages.Location = new System.Drawing.Point(0, 271);
			this.lbxImages.MinimumSize = new System.Drawing.Size(0, 43);
			this.lbxImages.Name = "lbxImages";
			this.lbxImages.ShowIndexes = false;
			this.lbxImages.ShowMenuIcon = false;
			this.lbxImages.Size = new System.Drawing.Size(224, 305);
			this.lbxImages.TabIndex = 2;
			this.lbxImages.UseOffset = false;
			this.lbxImages.UseViewRectangle = false;
			this.lbxImages.ViewRectangle = new System.Drawing.Rectangle(0, 0, 64, 64);
			this.lbxImages.DragOver += new System.Windows.Forms.DragEventHandler(this.lbxImages_DragOver);
			this.lbxImages.DragDrop += new System.Windows.Forms.DragEventHandler(this.lbxImages_DragDrop);
			this.lbxImages.DragEnter += new System.Windows.Forms.DragEventHandler(this.lbxImages_DragEnter);
			this.lbxImages.DragLeave += new System.EventHandler(this.lbxImages_DragLeave);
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

		/// <summary>
		/// Each selection change reloads the list from the node's Tag and clears the drag-start and
		/// key-tracking nodes.
		/// </summary>
		private void treeViewFolders_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			treeViewFolders.SelectedNode = e.Node;
			AddFilesToList((string)treeViewFolders.SelectedNode.Tag);
			dropNode = null;
			lastSelectedNode = null;
		}


		/// <summary>
		/// The tree is built at load time rather than in the constructor, and never inside the
		/// designer.
		/// </summary>
		private void GalleryPane_Load(object sender, System.EventArgs e)
		{
		    if (!this.DesignMode)
			{
			    BuildTree();
			}
		}

		/// <summary>
		/// When docked into a parent, the tree gets half the parent's height minus half the
		/// splitter, the list is placed under the splitter, and the splitter position is recorded
		/// before its LocationChanged handler is attached.
		/// </summary>
		protected override void OnParentChanged(System.EventArgs e)
		{
			if (Parent != null)
			{
				this.treeViewFolders.Size = new System.Drawing.Size(this.treeViewFolders.Width, this.Parent.Height/2 - this.splitter1.Height/2);
				
				this.splitter1.Location	= new System.Drawing.Point(this.splitter1.Location.X,this.Parent.Height);
				this.lbxImages.Location = new System.Drawing.Point(this.lbxImages.Location.X, this.splitter1.Location.Y + this.splitter1.Height);
				this.lbxImages.Size  = new System.Drawing.Size(this.lbxImages.Width, this.Parent.Height - lbxImages.Location.Y);
				oldScrollLocation = this.splitter1.Location;
				this.splitter1.LocationChanged += new System.EventHandler(this.splitter1_LocationChanged);
			}
			
			base.OnParentChanged (e);
		}
		
		/// <summary>
		/// Commits a label edit on disk. A new folder, flagged by creating, has its placeholder
		/// directory moved to the typed name; an existing folder is renamed and the Tags of its
		/// subtree are rewritten. A duplicate name among the siblings cancels the edit and reopens
		/// it. File paths on the clipboard that point into the old folder are then rebased. An
		/// empty label cancels; a null label, given when editing ends without a change, only clears
		/// the flags.
		/// </summary>
		private void treeViewFolders_AfterLabelEdit(object sender, System.Windows.Forms.NodeLabelEditEventArgs e)
		{
			if (e.Label != null && e.Label != "")
			{
				this.nameEditing = true;
				try
				{
					TreeNode selNode = this.treeViewFolders.SelectedNode;
					string newDir;
					string oldDir = (string)selNode.Tag;
						if (this.creating)
						{
							//check for name equality on the same level
							foreach (TreeNode node in selNode.Nodes)
							{
								// While creating, the selection is still the parent folder, so the
								// duplicate check runs over its children, which include the new
								// node.
								if (node.Text == e.Label)
								{
									e.CancelEdit = true;
									e.Node.BeginEdit();
									return;
								}
							}
							
							//change the name in tag
							newDir = selNode.Tag + "\\" + e.Label;

							//rename
							try
							{
								System.IO.Directory.Move(e.Node.Tag.ToString(), newDir);
							}
							catch(Exception ex)
							{
								EldeVel.Utility.ExceptionHandler.Instance.HandleException("TODO: change message here", ex);
								this.creating = false;
								this.nameEditing = false;
								e.CancelEdit = true;
								return;
							}

							e.Node.Tag = newDir;
							e.Node.Text = e.Label;
							this.creating = false;
						}
						else
						{
							//check for name equality on the same level
							foreach (TreeNode node in selNode.Parent.Nodes)
							{
								if (node.Text == e.Label)
								{
									e.CancelEdit = true;
									e.Node.BeginEdit();
									return;
								}
							}
							
							//change the name in tag
							newDir = selNode.Parent.Tag + "\\" + e.Label;

							//rename
							if (this.gal != null)
							{
								this.gal.Dispose();
							}
							this.gal = null;
							try
							{
								System.IO.Directory.Move(selNode.Tag.ToString(), newDir);
							}
							catch(Exception ex)
							{
								EldeVel.Utility.ExceptionHandler.Instance.HandleException("TODO: change message here", ex);
								this.AddFilesToList(oldDir);
								this.creating = false;
								this.nameEditing = false;
								e.CancelEdit = true;
								return;
							}

							selNode.Tag =  newDir;
							// Sets Tags for the renamed node and every descendant from the new
							// path and each child's folder name.
							RebuildMyContent(selNode, newDir);
						}

				this.nameEditing = false;
				treeViewFolders.SelectedNode = e.Node;
				this.AddFilesToList(newDir);

				//Fix for drag & drop
				IDataObject iData = Clipboard.GetDataObject();
				if (iData != null)
				{
					string[] v = (string[])iData.GetData(DataFormats.FileDrop);
					if (v != null)
					{
						string[] files = new string[v.Length];
						for (int i = 0; i < v.Length; i++)
						{
							// Rebases each clipboard path whose folder is oldDir or lies below it: with
							// oldDir C:\My\A and newDir C:\My\B, C:\My\A\x.png becomes
							// C:\My\B\x.png, and C:\My\A\sub\x.png keeps its \sub part and becomes
							// C:\My\B\sub\x.png.
							if(Path.GetDirectoryName(v[i]).ToLower() == oldDir.ToLower() || Path.GetDirectoryName(v[i]).ToLower().StartsWith(oldDir.ToLower() + "\\"))
							{
								files[i] = newDir + (oldDir.Length < Path.GetDirectoryName(v[i]).Length ? Path.GetDirectoryName(v[i].Remove(0, oldDir.Length)) : string.Empty) + "\\" + Path.GetFileName(v[i]);
							}
							else
							{
								files[i] = v[i];
							}
						}
						if (files.Length > 0)
						{
							DataObject dataNew = new DataObject();
							dataNew.SetData(DataFormats.FileDrop, files);
							// The new data object also carries a boolean under the "From gallary"
							// format next to the rebased file list.
							dataNew.SetData("From gallary", true);
							Clipboard.SetDataObject(dataNew);
						}
					}
				}
				}
				catch(Exception exc)
				{
					EldeVel.Utility.ExceptionHandler.Instance.HandleException("TODO: change message here", exc);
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
		/// Selects the node under the cursor and sets both context menus to match it. Under the
		/// gallery root only copy and add-to-content are on, with add-to-content off for the root
		/// itself. Under My Content, folder edits are on except delete and rename on the root, and
		/// paste follows the clipboard contents.
		/// </summary>
		private void treeViewFolders_Click(object sender, System.EventArgs e)
		{
			try
			{
				TreeNode node = this.treeViewFolders.GetNodeAt(treeViewFolders.PointToClient(Cursor.Position));
				this.treeViewFolders.SelectedNode = node;
				
				if (GetRootNode(treeViewFolders.SelectedNode).Tag.ToString() == galleryDirectory)
				{
					menuItemCopyImage.Enabled = true;
					menuItemDelete.Enabled = false;
					menuItemNewFolder.Enabled = false;
					menuItemRename.Enabled = false;
					menuItemAddToContent.Enabled = true;
					menuItemAddImageToContent.Enabled = true;
					menuItemDeleteImage.Enabled = false;
					menuItemPasteImage.Enabled = false;
					menuItemPaste.Enabled = false;
					
					menuItemAddToContent.Visible = true;
					if (treeViewFolders.SelectedNode.Tag.ToString() == galleryDirectory)
					{
						menuItemAddToContent.Enabled = false;
					}
				}
				else
				{
					menuItemCopyImage.Enabled = true;
					menuItemDelete.Enabled = true;
					menuItemNewFolder.Enabled = true;
					menuItemRename.Enabled = true;
					menuItemAddToContent.Enabled = false;
					menuItemAddImageToContent.Enabled = false;
					menuItemDeleteImage.Enabled = true;
	
					menuItemAddToContent.Visible = false;
					if (treeViewFolders.SelectedNode.Tag.ToString() == myContentDirectory)
					{
						menuItemDelete.Enabled = false;
						menuItemRename.Enabled = false;
					}

					//Enabling Paste menu item
					IDataObject iData = Clipboard.GetDataObject();
					if (iData != null)
					{
						// Objects in the PNSObjects30 clipboard format enable paste when
						// ClipboardProccesing says they can be pasted into the current document.
						if (iData.GetDataPresent("PNSObjects30"))
						{
							menuItemPaste.Enabled = ClipboardProccesing.Instance.CanPasteFromClipboard(this.m_Controller.GetDocument());
						}
						else if (iData.GetDataPresent(DataFormats.FileDrop))
						{
							// A file list is pasteable only if every entry passes
							// GlobalSettings.CheckImage or has a .gitem extension; one other file
							// disables both paste items.
							bool _bFlag = true;
							string[] v = (string[])iData.GetData(DataFormats.FileDrop);
							foreach (string k in v)
							{
								if (!GlobalSettings.CheckImage(k) && Path.GetExtension(k).ToLower() != ".gitem")
								{
									_bFlag = false;
									break;
								}
							}
							if (_bFlag)
							{
								menuItemPaste.Enabled = ClipboardProccesing.Instance.CanPasteFromClipboard(this.m_Controller.GetDocument());
								menuItemPasteImage.Enabled = menuItemPaste.Enabled;
							}
							else
							{
								menuItemPaste.Enabled = false;
								menuItemPasteImage.Enabled = false;
							}
						}
						else
						{
							menuItemPaste.Enabled = false;
							menuItemPasteImage.Enabled = false;
						}
					}
				}
			}
			catch(Exception expc)
			{
				EldeVel.Utility.ExceptionHandler.Instance.HandleException("TODO: change message here", expc);
			}
		}

		/// <summary>
		/// Gallery folders allow copy, add-to-content and insert only when the list has items,
		/// never delete or paste. My Content folders tie copy, delete and insert to a selected
		/// thumbnail and set paste from the same clipboard rules as treeViewFolders_Click.
		/// </summary>
		private void menuThumbnail_Popup(object sender, System.EventArgs e)
		{
			if (treeViewFolders.SelectedNode == null || GetRootNode(treeViewFolders.SelectedNode).Tag.ToString() == galleryDirectory)
			{
				if (lbxImages.Items.Count == 0)
				{
					menuItemCopyImage.Enabled = false;
					menuItemAddImageToContent.Enabled = false;
					menuItemDeleteImage.Enabled = false;
					menuItemPasteImage.Enabled = false;
					menuItemInsertInEldeVel.Enabled = false;
					return;
				}
				else
				{
					menuItemCopyImage.Enabled = true;
					menuItemAddImageToContent.Enabled = true;
					menuItemDeleteImage.Enabled = false;
					menuItemPasteImage.Enabled = false;
					menuItemInsertInEldeVel.Enabled = true;
					return;
				}
			}
			if (lbxImages.SelectedIndex == -1)
			{
				menuItemCopyImage.Enabled = false;
				menuItemDeleteImage.Enabled = false;
				menuItemInsertInEldeVel.Enabled = false;
			}
			else
			{
				menuItemCopyImage.Enabled = true;
				menuItemDeleteImage.Enabled = true;
				menuItemInsertInEldeVel.Enabled = true;
			}
			
			menuItemAddImageToContent.Enabled = false;
			
			IDataObject iData = Clipboard.GetDataObject();
			if (iData != null)
			{
				if (iData.GetDataPresent("PNSObjects30"))
				{
					menuItemPasteImage.Enabled = ClipboardProccesing.Instance.CanPasteFromClipboard(this.m_Controller.GetDocument());

				}
				else if (iData.GetDataPresent(DataFormats.FileDrop))
				{
					bool _bFlag = true;
					string[] stringImages = (string[])iData.GetData(DataFormats.FileDrop);
					foreach (string s in stringImages)
					{
						if (!GlobalSettings.CheckImage(s) && Path.GetExtension(s).ToLower() != ".gitem")
						{
							_bFlag = false;
							break;
						}
					}
					if (_bFlag)
					{
						menuItemPasteImage.Enabled = ClipboardProccesing.Instance.CanPasteFromClipboard(this.m_Controller.GetDocument());
					}
					else
					{
						menuItemPasteImage.Enabled = false;
					}
				}
				else
				{
					menuItemPasteImage.Enabled = false;
				}
			}
		}

		private void treeViewFolders_MouseLeave(object sender, System.EventArgs e)
		{
			// The pane's own MouseLeave is raised only when the cursor has left the whole pane, so
			// moving from the tree into the thumbnail list does not raise it.
			if (!this.ClientRectangle.Contains(this.PointToClient(Control.MousePosition)))
			{
				this.OnMouseLeave( e);
			}
		}

		/// <summary>
		/// Labels under the gallery root and the My Content root label itself cannot be edited;
		/// anything else marks a label edit as underway.
		/// </summary>
		private void treeViewFolders_BeforeLabelEdit(object sender, System.Windows.Forms.NodeLabelEditEventArgs e)
		{
			if(GetRootNode(e.Node).Tag.ToString() == galleryDirectory || e.Node.Tag.ToString() == myContentDirectory )
			{
				e.CancelEdit = true;
			}
			else
			{
				this.nameEditing = true;
			}
		}

		/// <summary>
		/// Classifies the drag payload, in order: a thumbnail or a drawing selection to copy, a
		/// tree folder to move, or files from outside to copy; any other payload leaves the drag
		/// state off and no effect is set.
		/// </summary>
		private void treeViewFolders_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			GalleryItem item = e.Data.GetData(typeof(GalleryItem).ToString(), true) as GalleryItem;
			
			TreeNode node = e.Data.GetData(typeof(TreeNode).ToString(), true) as TreeNode;
			
			Selection selection = e.Data.GetData(typeof(Selection).ToString(), true) as Selection;
			
			if (item != null)
			{
				setLastSelectedNode();
				e.Effect = DragDropEffects.Copy;
			}
			else if (node != null)
			{
				setLastSelectedNode();
				e.Effect = DragDropEffects.Move;
			}
			else if (selection != null)
			{
					setLastSelectedNode();
					e.Effect = DragDropEffects.Copy;
			}
			else if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				setLastSelectedNode();
				e.Effect = DragDropEffects.Copy;
			}
			else
			{
				m_Droping = false;
			}
		}

		/// <summary>
		/// Gives Copy only when the node's Tag starts with the My Content path, for example C:\My\A
		/// under C:\My; a null node or an empty My Content path gives None, and the node can be
		/// selected to show the drop target.
		/// </summary>
		private DragDropEffects getDragDropEffectFromNode(TreeNode node, bool needToSelectNode)
		{
			if (node != null)
			{
				if (needToSelectNode)
				{
					treeViewFolders.SelectedNode = node;
				}
				string strMyContentDirectory = GlobalSettings.GetMyContentDirectory();
				string strParentNodePath = (string)node.Tag;
				if (strParentNodePath.IndexOf(strMyContentDirectory) == 0 && strMyContentDirectory.Length > 0)
				{
					return DragDropEffects.Copy;
				}
				else
				{
					return DragDropEffects.None;
				}
			}
			else
			{
				return DragDropEffects.None;
			}
		}

		/// <summary>
		/// Converts the screen point to tree coordinates, selects the hovered node as feedback and
		/// returns its copy effect.
		/// </summary>
		private DragDropEffects getDragDropEffects(int x, int y)
		{
			m_Droping = true;
			Point p = treeViewFolders.PointToClient( new Point( x, y ) );
			TreeNode node = treeViewFolders.GetNodeAt( p );
			return getDragDropEffectFromNode(node, true);
		}

		private void treeViewFolders_DragLeave(object sender, System.EventArgs e)
		{
			galleryDragLeave();
		}

		/// <summary>
		/// Sets the drag effect for the hovered node and selects it as feedback. A folder may move
		/// only into a My Content folder that is not itself, not its current parent and not inside
		/// its own subtree, and the My Content root cannot be moved. Files are accepted only when
		/// every one has an extension and passes GlobalSettings.CheckImage.
		/// </summary>
		private void treeViewFolders_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
			GalleryItem item = e.Data.GetData(typeof(GalleryItem).ToString(), true) as GalleryItem;
			
			TreeNode node = e.Data.GetData(typeof(TreeNode).ToString(), true) as TreeNode;
			
			Selection selection = e.Data.GetData(typeof(Selection).ToString(), true) as Selection;
			
			if (item != null)
			{
				e.Effect = getDragDropEffects(e.X, e.Y);
			}
			else if (node != null)
			{
				Point p = treeViewFolders.PointToClient(new Point(e.X, e.Y));
				TreeNode nd = treeViewFolders.GetNodeAt(p);
				e.Effect = DragDropEffects.None;
				if (nd != null)
				{
					try
					{
						treeViewFolders.SelectedNode = nd;
						string strMyContentDirectory = GlobalSettings.GetMyContentDirectory();
						string strParentNodePath = (string)nd.Tag;
						if (strParentNodePath.IndexOf(strMyContentDirectory) == 0 && strMyContentDirectory.Length > 0)
						{
							if (!((string)node.Tag).Equals(strParentNodePath) && 
								!((string)node.Tag).Equals(strMyContentDirectory))
							{
								DirectoryInfo dir = new DirectoryInfo((string)node.Tag);
								if (!dir.Parent.FullName.Equals(strParentNodePath) &&
									 !SearchInParent(nd, node))
								{
									e.Effect = DragDropEffects.Move;
								}
							}
						}
					}
					catch(Exception ex)
					{
						EldeVel.Utility.ExceptionHandler.Instance.HandleException("TODO: change message here", ex);
					}
				}
				else
				{
					e.Effect = DragDropEffects.None;
				}
			}
			else if (selection != null)
			{
				e.Effect = getDragDropEffects(e.X, e.Y);
			}
			else if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				string[] stringImages = (string[])e.Data.GetData(DataFormats.FileDrop);
				bool noExtensionFiles = true;
				bool notImageFiles = true;
				try
				{
					foreach (string s in stringImages)
					{
						if (Path.GetExtension(s).Length <= 0)
						{
							noExtensionFiles = false;
						}
					}
				}
				catch(Exception ex)
				{
					EldeVel.Utility.ExceptionHandler.Instance.HandleException("TODO: change message here", ex);
				}
				
				foreach (string s in stringImages)
				{
					if (!GlobalSettings.CheckImage(s))
					{
						notImageFiles = false;
					}
				}
				if (!noExtensionFiles || !notImageFiles)
				{
					e.Effect  = DragDropEffects.None;
				}
				else
				{
					e.Effect = getDragDropEffects(e.X, e.Y);
				}
			}
			else
			{
				m_Droping = false;
				e.Effect = DragDropEffects.None;
			}

			Point mouse = treeViewFolders.PointToClient(new Point(e.X, e.Y));
			TreeNode overNode = treeViewFolders.GetNodeAt(mouse);
			// Hovering over the top visible node during a drag selects the node above it, which
			// scrolls the tree so higher folders can be reached.
			if (overNode == treeViewFolders.TopNode && m_Droping && treeViewFolders.TopNode.PrevVisibleNode != null)
			{
				treeViewFolders.SelectedNode = treeViewFolders.TopNode.PrevVisibleNode;
			}
		}

		/// <summary>
		/// Carries out the drop. A thumbnail is copied into the target My Content folder unless it
		/// is already in that folder. A drawing selection is saved there as a new numbered .gitem.
		/// A folder is moved under the target. Image files from outside My Content are copied in. A
		/// file-name clash gets a bracketed number, and the selection from drag entry is restored
		/// afterwards.
		/// </summary>
		private void treeViewFolders_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			GalleryItem item = e.Data.GetData(typeof(GalleryItem).ToString(), true) as GalleryItem;
			TreeNode node = e.Data.GetData(typeof(TreeNode).ToString(), true) as TreeNode;
			Selection selection = e.Data.GetData(typeof(Selection).ToString(), true) as Selection;

			if (item != null)
			{
				Point p = treeViewFolders.PointToClient(new Point(e.X, e.Y));
				TreeNode nd = treeViewFolders.GetNodeAt(p);
				if (nd != null)
				{
					try
					{
						string strMyContentDirectory = GlobalSettings.GetMyContentDirectory();
						string strParentNodePath = (string)nd.Tag;
						if (strParentNodePath.IndexOf(strMyContentDirectory) == 0 && strMyContentDirectory.Length > 0)
						{
							string strNew = (string)nd.Tag + "\\" + Path.GetFileName(item.ImagePath);
							string  strOld = Path.GetDirectoryName(item.ImagePath);
							string  strNew1 =  Path.GetDirectoryName(strNew); 
							if ( strOld != strNew1 )
							{

								if (File.Exists(strNew))
								{
									GenerateNewOutputName(item.ImagePath, strNew);
								}
								else
								{
									Model.Utility.CopyFileWithProgress(item.ImagePath, strNew, Locale.FileCopy, false);
								}
							}
						}
						// The list is reloaded only when the target is the folder that was
						// selected when the drag entered, because only then is its content on
						// screen.
						if (nd == this.m_LastSelectedNode)
						{
							AddFilesToList(strParentNodePath);
						}
					}
					catch(Exception ex)
					{
						EldeVel.Utility.ExceptionHandler.Instance.HandleException("TODO: change message here", ex);
					}
				}
				treeViewFolders.SelectedNode = m_LastSelectedNode;
			}
			else
			{
				if (selection != null)
				{
					string strMyContentDirectory = GlobalSettings.GetMyContentDirectory();
					Point p = treeViewFolders.PointToClient(new Point(e.X, e.Y));
					TreeNode nd = treeViewFolders.GetNodeAt(p);
					if (nd != null)
					{
						string strParentNodePath = (string)nd.Tag;
						if (strParentNodePath.IndexOf(strMyContentDirectory) == 0 && strMyContentDirectory.Length > 0)
						{
							// Same numbering as GeneratePEBGalleryFileName: the first
							// EldeVel_GalleryItem_n.gitem not yet in the target folder.
							string fileName = (string)nd.Tag + "\\" + "EldeVel_GalleryItem_1.gitem";
							int index = 1;	
							while (File.Exists(fileName))
							{
								index ++;
								fileName = (string)nd.Tag + "\\" + "EldeVel_GalleryItem_" + index + ".gitem";
							}
							Document doc = new Document();
							CreatePEBGalleryImage(fileName, doc, selection);
						}
						if (m_LastSelectedNode.Tag != null && m_LastSelectedNode.Tag is string)
						{
							AddFilesToList((string)m_LastSelectedNode.Tag);
						}
					}
					treeViewFolders.SelectedNode = m_LastSelectedNode;
				}
				else
				{
					if (node != null)
					{
						Point p = treeViewFolders.PointToClient(new Point(e.X, e.Y));
						TreeNode drp = treeViewFolders.GetNodeAt(p);
						if (drp != null)
						{
							try
							{
								string strMyContentDirectory = GlobalSettings.GetMyContentDirectory();
								string strParentNodePath = (string)drp.Tag;
								DirectoryInfo fullPath = new DirectoryInfo((string)node.Tag);
								DirectoryInfo[] dirs = fullPath.GetDirectories();
								// Refuses a target that is one of the dragged folder's own
								// descendants.
								if (!Contains(dirs, strParentNodePath))
								{
									if (strParentNodePath.IndexOf(strMyContentDirectory) == 0 && strMyContentDirectory.Length > 0)
									{
										if (!((string)node.Tag).Equals(strParentNodePath) && 
											!((string)node.Tag).Equals(strMyContentDirectory))
										{
											DirectoryInfo dir = new DirectoryInfo((string)node.Tag);
											string newPath = strParentNodePath + "\\" + dir.Name;
											try
											{
												if (gal != null)
												{
													gal.Dispose();
												}
												gal = null;
												// On a successful move the node is re-parented under
												// the drop target, its subtree Tags are rebuilt, and
												// it is selected with its files listed.
												System.IO.Directory.Move((string)node.Tag, newPath);
												node.Tag = newPath;
												node.Remove();
												drp.Nodes.Add(node);
												UpdateChildNodeTags(node);
												treeViewFolders.SelectedNode = node;
												AddFilesToList(newPath);
												m_Droping = false;
											}
											catch(Exception ex)
											{
												EldeVel.Utility.ExceptionHandler.Instance.HandleException("TODO: change message here", ex);
												try
												{
													// If the move fails, the folder is copied to the new
													// place and the source is deleted; the target's
													// children are then rebuilt from disk.
													CopyFolder((string)node.Tag, newPath);
													System.IO.Directory.Delete((string)node.Tag, true);
												}
												catch(Exception exp)
												{
													EldeVel.Utility.ExceptionHandler.Instance.HandleException("TODO: change message here", exp);
												}
												drp.Nodes.Clear();
												AddNodes(drp);
												if (!Directory.Exists((string)node.Tag))
												{
													node.Remove();
													foreach (TreeNode child in drp.Nodes)
													{
														if ((string)child.Tag == newPath)
														{
															node = child;
														}
													}
												}
												AddFilesToList(newPath);
												AddFilesToList((string)node.Tag);
												m_Droping = false;
												treeViewFolders.SelectedNode = node;
											}
										}
									}
								}
							}
							catch(Exception ex)
							{
								EldeVel.Utility.ExceptionHandler.Instance.HandleException("TODO: change message here", ex);
							}
						}
					}
					else if (e.Data.GetDataPresent(DataFormats.FileDrop))
					{
						string[] stringImages = (string[])e.Data.GetData(DataFormats.FileDrop);

						bool noExtensionFiles = true;
						bool notImageFiles = true;
						try
						{
							foreach (string s in stringImages)
							{
								if (Path.GetExtension(s).Length <= 0)
								{
									noExtensionFiles = false;
								}
							}
						}
						catch(Exception ex)
						{
							EldeVel.Utility.ExceptionHandler.Instance.HandleException("TODO: change message here", ex);
						}
				
						foreach (string s in stringImages)
						{
							if (!GlobalSettings.CheckImage(s))
							{
								notImageFiles = false;
							}
						}
						if (noExtensionFiles)
						{
							if (notImageFiles)
							{
								m_Droping = true;
								Point mouse = treeViewFolders.PointToClient(new Point(e.X, e.Y));
								TreeNode parentNode = treeViewFolders.GetNodeAt(mouse);
								if (parentNode != null)
								{
									string strParent = (string)parentNode.Tag;
									foreach (string image in stringImages)
									{
										try
										{
											string strNew = strParent + "\\" + Path.GetFileName(image);
											// Files whose folder path contains the My Content path
											// are skipped, so dragging within My Content never
											// duplicates them.
											if (Path.GetDirectoryName(image).Contains(myContentDirectory) == false)
											{
												if (File.Exists(strNew))
												{
													GenerateNewOutputName(image, strNew);
												}
												else
												{
													System.IO.File.Copy(image, strNew, true);
												}
												if (parentNode == m_LastSelectedNode)
												{
													this.AddFilesToList(strParent);
												}
											}
										}
										catch(Exception ex)
										{
											EldeVel.Utility.ExceptionHandler.Instance.HandleException("TODO: change message here", ex);
										}
									}
								}
							}
						}

						treeViewFolders.SelectedNode = m_LastSelectedNode;
					}
				}
			}
			// Every drop ends the drag state, whichever payload arrived.
			m_Droping = false;
		}

		/// <summary>
		/// A click in the tree marks the navigation pane three parents up as active, then records
		/// the old selection and the node and point under the mouse for a possible drag.
		/// </summary>
		private void treeViewFolders_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (this.Parent.Parent.Parent is NavigationPane)
			{
				((NavigationPane)this.Parent.Parent.Parent).IsActive = true;
			}
			lastSelectedNode = treeViewFolders.SelectedNode;
			dropNode = (this.treeViewFolders.GetNodeAt(e.X, e.Y));
			if (dropNode != null)
			{
				this.dropPoint.X = e.X;
				this.dropPoint.Y = e.Y;
			}
		}

		private void treeViewFolders_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
			// A drag starts once the left button has moved at least 5 px from the MouseDown point:
			// a move of (3,4) gives exactly 5 and starts it.
			if ((dropNode != null) && (Math.Sqrt((e.X - dropPoint.X)*(e.X - dropPoint.X) + (e.Y - dropPoint.Y)*(e.Y - dropPoint.Y)) >= 5))
				{
					string strMyContentDirectory = GlobalSettings.GetMyContentDirectory();
					string strParentNodePath = (string)dropNode.Tag;
					// Only folders below the My Content root can be dragged; the root itself and
					// gallery folders cannot.
					if (strParentNodePath.IndexOf(strMyContentDirectory) == 0 && strMyContentDirectory.Length > 0)
					{
						if (!strMyContentDirectory.Equals(strParentNodePath))
						{
							treeViewFolders.DoDragDrop(dropNode, DragDropEffects.Move);
						}
					}
				}
			}
		}		
		
		/// <summary>
		/// Records the selection when a supported payload enters the list; the effect stays None
		/// here and DragOver sets the real one.
		/// </summary>
		private void lbxImages_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			Selection selection = e.Data.GetData(typeof(Selection).ToString(), true) as Selection;
			
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				setLastSelectedNode();
			}
			else if (selection != null)
			{
					setLastSelectedNode();
			}
			else if (e.Data.GetDataPresent("EldeVel.GalleryItem"))
			{
				setLastSelectedNode();
			}
			else
			{
				m_Droping = false;
			}
			e.Effect = DragDropEffects.None;
		}

		private void lbxImages_DragLeave(object sender, System.EventArgs e)
		{
			this.galleryDragLeave();
		}
		
		/// <summary>
		/// Files can be dropped on the list only if every one has an extension and passes
		/// CheckImage, the payload is not a thumbnail from the list, and the folder selected in the
		/// tree lies under My Content; drawing selections follow the same folder rule.
		/// </summary>
		private void lbxImages_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
			Selection selection = e.Data.GetData(typeof(Selection).ToString(), true) as Selection;
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				
				if (e.Data.GetDataPresent(DataFormats.FileDrop))
				{
					string[] stringImages = (string[])e.Data.GetData(DataFormats.FileDrop);
					bool noExtensionFiles = true;
					bool notImageFiles = true;
					GalleryItem item = e.Data.GetData(typeof(GalleryItem).ToString(), true) as GalleryItem;
					try
					{
						foreach (string s in stringImages)
						{
							if (Path.GetExtension(s).Length <= 0)
							{
								noExtensionFiles = false;
							}
						}
					}
					catch(Exception)
					{
					}
				
					foreach (string s in stringImages)
					{
						if (!GlobalSettings.CheckImage(s))
						{
							notImageFiles = false;
						}
					}
					if (!noExtensionFiles || !notImageFiles || item != null)
					{
						e.Effect = DragDropEffects.None;
					}
					else
					{
						m_Droping = true;
						TreeNode node = treeViewFolders.SelectedNode;
						if (node != null)
						{
							string strMyContentDirectory = GlobalSettings.GetMyContentDirectory();
							string strParentNodePath = (string)node.Tag;
							if (strParentNodePath.IndexOf(strMyContentDirectory) == 0 && strMyContentDirectory.Length > 0)
							{
								e.Effect = DragDropEffects.Copy;
							}
							else
							{
								e.Effect = DragDropEffects.None;
							}
						}
						else
						{
							e.Effect = DragDropEffects.None;
						}
					}
					return;
				}
			}
			else
			{
				if (selection != null)
				{
					m_Droping = true;
					TreeNode node = treeViewFolders.SelectedNode;
					e.Effect = getDragDropEffectFromNode(node, false);
				}
				else
				{
					m_Droping = false;
					e.Effect = DragDropEffects.None;
				}
			}
		}
		
		/// <summary>
		/// Same drop work as the tree, but the target is always the folder selected in the tree:
		/// outside images are copied in with bracketed renaming on clashes, and a drawing selection
		/// is saved as a new numbered .gitem.
		/// </summary>
		private void lbxImages_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			Selection selection = e.Data.GetData(typeof(Selection).ToString(), true) as Selection;
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				string[] stringImages = (string[])e.Data.GetData(DataFormats.FileDrop);
				bool noExtensionFiles = true;
				bool notImageFiles = true;
				try
				{
					foreach (string s in stringImages)
					{
						if (Path.GetExtension(s).Length <= 0)
						{
							noExtensionFiles = false;
						}
					}
				}
				catch(Exception exc)
				{
					EldeVel.Utility.ExceptionHandler.Instance.HandleException("TODO: change message here", exc);
				}
				
				foreach (string s in stringImages)
				{
					if (!GlobalSettings.CheckImage(s))
					{
						notImageFiles = false;
					}
				}
				if (noExtensionFiles)
				{
					if (notImageFiles)
					{
						m_Droping = true;
						TreeNode node = treeViewFolders.SelectedNode;
						if (node != null)
						{
							string strParent = (string)node.Tag;
							foreach (string image in stringImages)
							{
								try
								{
									string strNew = strParent + "\\" + Path.GetFileName(image);
									if (Path.GetDirectoryName(image).Contains(myContentDirectory) == false)
									{
										if (File.Exists(strNew))
										{
											GenerateNewOutputName(image, strNew);
										}
										else
										{
											System.IO.File.Copy(image, strNew, true);
										}
										if (node == m_LastSelectedNode)
										{
											this.AddFilesToList(strParent);
										}
									}
								}
								catch(Exception ex)
								{
									EldeVel.Utility.ExceptionHandler.Instance.HandleException("TODO: change message here", ex);
								}
							}

						}
					}
				}
			}
			else if (selection != null)
			{
				m_Droping = true;
				string strMyContentDirectory = GlobalSettings.GetMyContentDirectory();
				TreeNode node = treeViewFolders.SelectedNode;
				if (node != null)
				{
					string strParentNodePath = (string)node.Tag;
					if (strParentNodePath.IndexOf(strMyContentDirectory) == 0 && strMyContentDirectory.Length > 0)
					{
						string fileName = (string)node.Tag + "\\" + "EldeVel_GalleryItem_1.gitem";
						int index = 1;	
						while (File.Exists(fileName))
						{
							index ++;
							fileName = (string)node.Tag + "\\" + "EldeVel_GalleryItem_" + index + ".gitem";
						}
						Document doc = new Document();
						CreatePEBGalleryImage(fileName, doc, selection);
					}
					if (node == m_LastSelectedNode)
					{
						this.AddFilesToList(strParentNodePath);
					}
				}
				
			}
			treeViewFolders.SelectedNode = m_LastSelectedNode;
			m_Droping = false;
		}
		
		
		/// <summary>
		/// Selection is recorded on key down so KeyUp can tell whether keyboard navigation changed
		/// it.
		/// </summary>
		private void treeViewFolders_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			lastSelectedNode = treeViewFolders.SelectedNode;
		}

		private void treeViewFolders_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			try
			{
				// The list is reloaded only when the selection differs from the one seen at key
				// down; the tracked node is cleared either way.
				if (lastSelectedNode != null)
				{
					if(lastSelectedNode != treeViewFolders.SelectedNode)
					{
						AddFilesToList((string)treeViewFolders.SelectedNode.Tag);
					}
				}
			}
			catch(Exception ex)
			{
				EldeVel.Utility.ExceptionHandler.Instance.HandleException("TODO: change message here", ex);
			}
			lastSelectedNode = null;
		}

		/// <summary>
		/// Keeps the splitter's bottom edge at most defendDistance above the parent's bottom: if it
		/// has come lower, it is pulled up to that limit, and if there is room but it sits above
		/// its last recorded spot, it is moved back down to the limit.
		/// </summary>
		private void GalleryPane_Resize(object sender, System.EventArgs e)
		{
			if (Parent != null)
			{
				if (Parent.Height - defendDistance <= splitter1.Location.Y + splitter1.Height)
				{
					MoveSplitter(Parent);
				}

				if ((Parent.Height - defendDistance > splitter1.Location.Y + splitter1.Height))
				{
					if (splitter1.Location.Y < this.oldScrollLocation.Y)
					{
						MoveSplitter(Parent);
					}
				}
			}
		}
				
		/// <summary>
		/// Records each splitter move and repaints the pane and all its children.
		/// </summary>
		private void splitter1_LocationChanged(object sender, System.EventArgs e)
		{
			oldScrollLocation = splitter1.Location;
			this.Invalidate(true);
		}

		/// <summary>
		/// Creates a folder under the selected My Content folder, expands the path up to the My
		/// Content root, and starts editing its name; creating makes AfterLabelEdit move the
		/// directory to the typed name.
		/// </summary>
		private void menuItemNewFolder_Click(object sender, System.EventArgs e)
		{
			if (GetRootNode(treeViewFolders.SelectedNode).Tag.ToString() != galleryDirectory)
			{  
				TreeNode node = new TreeNode(Locale.Gnewfolder);
				node.Tag = treeViewFolders.SelectedNode.Tag + "\\" + node.Text;
				treeViewFolders.SelectedNode.Nodes.Add(node);
					
				TreeNode parentNode = node;
				while(parentNode.Tag.ToString() != myContentDirectory)
				{
					parentNode.Parent.Expand();
					parentNode = parentNode.Parent;
				}
				
				// Create the directory.
				try
				{
					Boolean flag = Directory.Exists(node.Tag.ToString());
					// An existing name gets the first free number: if New Folder and New Folder 1
					// exist, the folder becomes New Folder 2, and the node's Text and Tag follow.
					if (flag == true)
					{
						int i = 1;
						while( Directory.Exists(node.Tag + " " + i)) 
							i++;
						Directory.CreateDirectory(node.Tag + " " + i);
						node.Text = node.Text + " " + i;
						node.Tag = treeViewFolders.SelectedNode.Tag + "\\" + node.Text;
					}
					else
					{
						Directory.CreateDirectory(node.Tag.ToString());

					}
				}
				catch(PathTooLongException)
				{
					// A path that is too long removes the new node again and skips editing.
					treeViewFolders.SelectedNode.Nodes.Remove(node);
					return;
				}
				treeViewFolders.SelectedNode.Nodes[0].Expand();
				node.BeginEdit();
				creating = true;
			}
		}
		
		private void menuItemCopy_Click(object sender, System.EventArgs e)
		{

		}

		/// <summary>
		/// Deletes the selected My Content folder and everything in it; the gallery and the My
		/// Content root cannot be deleted, and gal is disposed before the disk delete.
		/// </summary>
		private void menuItemDelete_Click(object sender, System.EventArgs e)
		{
			try
			{
			if (GetRootNode(treeViewFolders.SelectedNode).Tag.ToString() != galleryDirectory && treeViewFolders.SelectedNode.Tag.ToString() != myContentDirectory)
			{
				gal.Dispose();
				System.IO.Directory.Delete(treeViewFolders.SelectedNode.Tag.ToString(), true);
				treeViewFolders.Nodes.Remove(treeViewFolders.SelectedNode);
				this.AddFilesToList(treeViewFolders.SelectedNode.Tag.ToString());
			}
			}
			catch(IOException ex)
			{
				EldeVel.Utility.ExceptionHandler.Instance.HandleException("TODO: change message here", ex);
				this.AddFilesToList(treeViewFolders.SelectedNode.Tag.ToString());
				return;
			}
			catch(UnauthorizedAccessException ex)
			{
				EldeVel.Utility.ExceptionHandler.Instance.HandleException("TODO: change message here", ex);
				this.AddFilesToList(treeViewFolders.SelectedNode.Tag.ToString());
				return;
			}
		}

		/// <summary>
		/// Starts a label edit for folders outside the gallery root; BeforeLabelEdit also blocks
		/// the My Content root.
		/// </summary>
		private void menuItemRename_Click(object sender, System.EventArgs e)
		{
			if (GetRootNode(treeViewFolders.SelectedNode).Tag.ToString() != galleryDirectory)
			{
				TreeNode node = treeViewFolders.SelectedNode;
				if (GetRootNode(node).Tag.ToString() != galleryDirectory)
				{
					treeViewFolders.SelectedNode.BeginEdit();
				}
			}
		}

		/// <summary>
		/// Copies the selected gallery folder into a My Content folder with the same display name,
		/// building its nodes through CopyContent; the node is added under Nodes[0] only when no
		/// child there has that name, and on any error the tree is rebuilt from disk.
		/// </summary>
		private void menuItemAddToContent_Click(object sender, System.EventArgs e)
		{
			try
			{
				TreeNode headerNode = treeViewFolders.SelectedNode;
				string headerText = headerNode.Text;
				Directory.CreateDirectory(GlobalSettings.GetMyContentDirectory() + Path.DirectorySeparatorChar + headerText);
				TreeNode node = new TreeNode(headerText);
				
				CopyContent(node, headerNode.Tag.ToString(), GlobalSettings.GetMyContentDirectory() + Path.DirectorySeparatorChar + headerText);
				node.Tag	= GlobalSettings.GetMyContentDirectory() + Path.DirectorySeparatorChar + headerText;
				
				bool copyflag = false;
				IEnumerator enumerator = treeViewFolders.Nodes[0].Nodes.GetEnumerator();
				while(enumerator.MoveNext())
				{
					if (((TreeNode) enumerator.Current).Text == headerText)
					{
						copyflag = true;
						break;
					}
				}					
				if (copyflag == false)
					treeViewFolders.Nodes[0].Nodes.Add(node);
			}
			catch(Exception ex)
			{
				EldeVel.Utility.ExceptionHandler.Instance.HandleException("TODO: change message here", ex);
				BuildTree();
			}
		}

		private void menuItemPaste_Click(object sender, System.EventArgs e)
		{
			if (GetRootNode(treeViewFolders.SelectedNode).Tag.ToString() != galleryDirectory)
			{
				IDataObject iData = Clipboard.GetDataObject();
				if (iData != null)
				{
					// Clipboard objects are deserialized against the current document and saved as
					// a new .gitem in the selected folder, but only when that folder is under My
					// Content.
					if (iData.GetDataPresent("PNSObjects30"))
					{
						MemoryStream ms = (MemoryStream)iData.GetData("PNSObjects30");
						List<ObjectWithProperties> items = DocumentLoadSave.DocumentLoad.Clipboard.ArrayListDeserializer.Deserialize(GlobalSettings.TempDirectory, ms, this.m_Controller.GetDocument());

						Selection sel = new Selection();
						Document doc = new Document();
						foreach (ObjectWithProperties item in items)
						{
							sel.Add(item);
						}

						string strMyContentDirectory = GlobalSettings.GetMyContentDirectory();
						TreeNode node = treeViewFolders.SelectedNode;
						if (node != null)
						{
							string strParentNodePath = (string)node.Tag;
							if (strParentNodePath.IndexOf(strMyContentDirectory) == 0 && strMyContentDirectory.Length > 0)
							{
								string fileName = GeneratePEBGalleryFileName((string)node.Tag);
								CreatePEBGalleryImage(fileName, doc, sel);
							}
							this.AddFilesToList(strParentNodePath);
						}
					}
					else if (iData.GetDataPresent(DataFormats.FileDrop))
					{
						try
						{
							// A clipboard file list is handed to gal.Paste, and the selected
							// folder is then reloaded from disk.
							gal.Paste();
							if (treeViewFolders.SelectedNode != null)
							{
								string vm = treeViewFolders.SelectedNode.Tag as string;
								if (vm != null)
								{
									this.AddFilesToList(vm);
								}
							}
						}
						catch(Exception ex)
						{
							EldeVel.Utility.ExceptionHandler.Instance.HandleException("TODO: change message here", ex);
						}

					}
				}
			}
		}

		#region Context menu for thumbnail
		
		/// <summary>
		/// The selected thumbnail is offered to the main form as a background first; if
		/// LoadBackgroundImage returns false it is inserted as an object, and on failure the list
		/// is rebuilt from gal.
		/// </summary>
		private void menuItemInsertInEldeVel_Click(object sender, System.EventArgs e)
		{
			try
			{
				GalleryItem item = (GalleryItem)lbxImages.Items[lbxImages.SelectedIndex];
				string fileName = item.GalleryImage.GetFileFullName();
				
				if (m_pForm.LoadBackgroundImage(fileName) == false)
				{
					m_pForm.LoadObject(fileName, false, -1, -1, 0, null);
				}
			}
			catch(Exception ex)
			{
				EldeVel.Utility.ExceptionHandler.Instance.HandleException("TODO: change message here", ex);
				this.UpdateImageList();				
			}
		}


		private void menuItemPasteImage_Click(object sender, System.EventArgs e)
		{
			IDataObject iData = Clipboard.GetDataObject();

			if (iData != null)
			{
				if (iData.GetDataPresent("PNSObjects30"))
				{
					MemoryStream ms = (MemoryStream)iData.GetData("PNSObjects30");
					List<ObjectWithProperties> items = DocumentLoadSave.DocumentLoad.Clipboard.ArrayListDeserializer.Deserialize(GlobalSettings.TempDirectory, ms, this.m_Controller.GetDocument());

					Selection sel = new Selection();
					Document doc = new Document();
					foreach (ObjectWithProperties item in items)
					{
						sel.Add(item);
					}

					string strMyContentDirectory = GlobalSettings.GetMyContentDirectory();
					TreeNode node = treeViewFolders.SelectedNode;
					if (node != null)
					{
						string strParentNodePath = (string)node.Tag;
						if (strParentNodePath.IndexOf(strMyContentDirectory) == 0 && strMyContentDirectory.Length > 0)
						{
							string fileName = GeneratePEBGalleryFileName((string)node.Tag);
							CreatePEBGalleryImage(fileName, doc, sel);
						}
						this.AddFilesToList(strParentNodePath);
					}
				}
				else if (iData.GetDataPresent(DataFormats.FileDrop))
				{

					// Stores the main form's width, height, x and y as "w,h,x,y" in
					// GlobalSettings.Layout, for example "1024,768,0,0", before gal.Paste runs.
					string _s = "{0},{1},{2},{3}";
					string layout = string.Format(_s, m_pForm.Width, m_pForm.Height, m_pForm.Location.X, m_pForm.Location.Y);
					GlobalSettings.Layout = layout;
					gal.Paste();

					if (treeViewFolders.SelectedNode != null)
					{
						string vm = treeViewFolders.SelectedNode.Tag as string;
						if (vm != null)
						{
							this.AddFilesToList(vm);
						}
					}
					this.ToolSetting();
				}
			}
		}

		/// <summary>
		/// Copies the selected thumbnail's image through gal, then updates the application-wide
		/// Paste command from what ClipboardProccesing says can now be pasted.
		/// </summary>
		private void menuItemCopyImage_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (lbxImages.Items[lbxImages.SelectedIndex] != null && lbxImages.Items[lbxImages.SelectedIndex] is GalleryItem)
				{
					GalleryItem item = (GalleryItem)lbxImages.Items[lbxImages.SelectedIndex];
					gal.Copy(item.GalleryImage);
					
					EldeVel.GuiCommands.EldeVelCommandManager.EBGuiCommandManager.Instance.EnableCommand(CommonGuiCommands.GuiCommandManager.CommandNames.EditPaste, ClipboardProccesing.Instance.CanPasteFromClipboard(this.m_Controller.GetDocument()));
				}
			}
			catch(Exception ex)
			{
				EldeVel.Utility.ExceptionHandler.Instance.HandleException("TODO: change message here", ex);
			}

		}

		private void menuItemDeleteImage_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (lbxImages.SelectedIndex != -1)
				{
					if (lbxImages.Items[lbxImages.SelectedIndex] != null && lbxImages.Items[lbxImages.SelectedIndex] is GalleryItem)
					{
						GalleryItem item = (GalleryItem)lbxImages.Items[lbxImages.SelectedIndex];

						// A result of 0 from gal.Delete rebuilds the list from the gallery in
						// memory; any other result reloads the selected folder from disk.
						if (gal.Delete(item.GalleryImage) == 0)
						{
							this.UpdateImageList();
						}
						else
						{
							this.AddFilesToList(treeViewFolders.SelectedNode.Tag.ToString());
						}
					}
				}
			}
			catch(Exception ex)
			{
				EldeVel.Utility.ExceptionHandler.Instance.HandleException("TODO: change message here", ex);
			}

		}

		/// <summary>
		/// Copies the selected thumbnail's file into the My Content root itself, not a subfolder; a
		/// name clash gets the next bracketed number through GenerateNewOutputName.
		/// </summary>
		private void menuItemAddImageToContent_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (lbxImages.SelectedIndex != -1)
				{
					if (lbxImages.Items[lbxImages.SelectedIndex] != null && lbxImages.Items[lbxImages.SelectedIndex] is GalleryItem)
					{
						GalleryItem galItem = (GalleryItem)lbxImages.Items[lbxImages.SelectedIndex];
						GalleryItem item = galItem as GalleryItem;
						if (item != null)
						{	
							string _sFileName = Path.GetFileName(item.ImagePath);
						
							string _sOutput = EldeVel.Configuration.GlobalSettings.GetMyContentDirectory() + @"\" + _sFileName;

							if (File.Exists(_sOutput) == true)
							{
								GenerateNewOutputName(item.ImagePath, _sOutput);
							}
							else
							{
								Model.Utility.CopyFileWithProgress(item.ImagePath, _sOutput, Locale.FileCopy, false);
							}
						}
					}
				}
			}
			catch(Exception ex)
			{
				EldeVel.Utility.ExceptionHandler.Instance.HandleException("TODO: change message here", ex);
			}

		}
		#endregion
	}
}
