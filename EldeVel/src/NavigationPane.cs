/*
 * Runs a side pane that switches one shared view panel between a page thumbnail list, a gallery
 * and an attachments list. Each view button runs a GUI command, and the public Show methods do the
 * switching. When unpinned, the pane expands on hover and collapses to a narrow strip once the
 * pointer has stayed outside it for a timer tick; button and title texts give way to tooltips when
 * they stop fitting. The thumbnail list and the presenter are kept in step both ways: list events
 * change the presenter's page, zoom, scroll and page order, and the Update methods rebuild
 * thumbnails from the document. SetPresenter must come after the Load handler, which creates the
 * gallery and attachment panes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using EldeVel.Controller;
using EldeVel.GuiCommands;
using EldeVel.Localization;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Dialogs;
using EldeVel.Model.Drawn;
using EldeVel.Model.Interface;
using EldeVel.Model.Interface.Parameters;
using EldeVel.Model.Property;
using EldeVel.Utility;
using EldeVel.View;
using EldeVel.components;
using EldeVel.components.SidePanel.PagesList;
using EldeVel.Model;
using EldeVel.Configuration;

namespace EldeVel
{
	public class NavigationPane: UserControl, INavigationPane, IPointerActionListener
	{
		#region delegates
		public delegate void PageBack();
		public delegate void PageNext();
		public delegate void SetTool();
		public delegate void AddPage();
		public delegate void ClonePage(int insertIndex);
		public delegate void DeletePage(int deleteIndex);
		public delegate void ChangeFocus(int pageIndex);
		public delegate void GallerySelect();
		public delegate void PageSorterSelect();
		public delegate void AttachSelect();
		#endregion

		#region events
		/// <summary>
		/// Subscriptions go straight to labelTitle.SpinClick, the same event the constructor hooks
		/// for labelTitle_SpinClick, so outside handlers run alongside the pane's own pin toggling.
		/// </summary>
		public event LabelPin.PinStateDelegate	PinClick
		{
			add { labelTitle.SpinClick	+= value;}
			remove { labelTitle.SpinClick	-= value;}
		}


		private MouseEventHandler onLableMouseDown;

		/// <summary>
		/// The explicit accessors lock on this pane, so adding and removing handlers is serialized;
		/// labelTitle_MouseDown raises this one only for the left button and only off the pin icon.
		/// </summary>
		public event MouseEventHandler LableMouseDown
		{
			add {
				lock (this)
				{
					onLableMouseDown +=
						value;
				}
			}
			remove {
				lock (this)
				{
					onLableMouseDown -=
						value;
				}
			}
		}
		private MouseEventHandler onLableMouseUp;

		public event MouseEventHandler LableMouseUp
		{
			add {
				lock (this)
				{
					onLableMouseUp +=
						value;
				}
			}
			remove {
				lock (this)
				{
					onLableMouseUp -=
						value;
				}
			}
		}
		private MouseEventHandler onLableMouseMove;

		public event MouseEventHandler LableMouseMove
		{
			add {
				lock (this)
				{
					onLableMouseMove +=
						value;
				}
			}
			remove {
				lock (this)
				{
					onLableMouseMove -=
						value;
				}
			}
		}
		private GallerySelect onGallerySelected;

		/// <summary>
		/// Raised at the end of ShowGallery, after the gallery is visible and the title updated.
		/// </summary>
		public event GallerySelect GallerySelected
		{
			add {
				lock (this)
				{
					onGallerySelected +=
						value;
				}
			}
			remove {
				lock (this)
				{
					onGallerySelected -=
						value;
				}
			}
		}
		private PageSorterSelect onPageSorterSelected;

		public event PageSorterSelect PageSorterSelected
		{
			add {
				lock (this)
				{
					onPageSorterSelected +=
						value;
				}
			}
			remove {
				lock (this)
				{
					onPageSorterSelected -=
						value;
				}
			}
		}
		private AttachSelect onAttachSelected;

		public event AttachSelect AttachSelected
		{
			add {
				lock (this)
				{
					onAttachSelected +=
						value;
				}
			}
			remove {
				lock (this)
				{
					onAttachSelected -=
						value;
				}
			}
		}
		#endregion

		#region Properties
		/// <summary>
		/// While pinned, reading the width also records it as the expanded width; while unpinned
		/// the control may be collapsed, so the last recorded expanded width is returned instead.
		/// </summary>
		public int PaneWidth
		{
			get{
				if(Pinned)
				{
					m_BigWidth = this.Width; 
					return Width;
				}
				else
					return m_BigWidth;				
			}
			set{
				m_BigWidth = value;
			}
		}
		public bool IsActive
		{
			get{
				return m_bIsActive;
			}
			set{
				m_bIsActive = value;
			}
		}
		/// <summary>
		/// The widths are checked before the flag changes. On unpinning, the current width is saved
		/// as the expanded width so that a later MakePaneBig(true) can restore it.
		/// </summary>
		public bool Pinned{
			get{
				return m_bIsPinned;
			}
			set{
				if(!DesignMode)
				{
					CheckTitleWidth();
					CheckButtonsWidth();
					m_bIsPinned = value;
					labelTitle.ChangeImage(m_bIsPinned);
					if(!m_bIsPinned)
					{
						PaneWidth = Width;
					}
				}
			}
		}
		#endregion

		#region Private vars

		private IController m_CurPresenter;
		public readonly PageNavigatorPane	pagePane;
		/// <summary>
		/// Static, so every NavigationPane shares one attachments pane; only the first pane to load
		/// creates it and becomes its parent.
		/// </summary>
		public static AttachmentsPane attachPane;
		public GalleryPane galleryPane;

		private Panel viewPanel;
		private Button pageSorterBtn;
		private Button galleryBtn;
		private Button attachmentsBtn;
		private readonly ToolTip m_pageSorterBtnToolTip = new ToolTip();
		private readonly ToolTip m_galleryBtnToolTip = new ToolTip();
		private readonly ToolTip m_attachmentsBtnToolTip= new ToolTip();
		private readonly ToolTip m_cbxWindowsShiftDownToolTip= new ToolTip();
		private CheckBox cbxWindowsShiftDown;
		public System.Windows.Forms.Timer timer;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		protected bool m_ChangingZoom;
		protected int m_ZoomDistance = GlobalSettings.MarkerROI;
		protected int m_MenuDistance = GlobalSettings.MarkerROI;
		protected int m_MoveSensetivity = 3;
		protected Cursor m_Hand;
		protected Rectangle m_OldViewRectangle = new Rectangle(0,0,10,10);
		protected Point m_MouseDownPoint = new Point(0,0);
		protected PointF m_OldViewPoint = new PointF(0, 0);
		private ContextMenu PageListMenu;

		private LabelPin labelTitle;

		/// <summary>
		/// Holds the title while the label is blanked for lack of room, so ShowTitleText can put it
		/// back.
		/// </summary>
		string m_strTitleText = "";
		/// <summary>
		/// True while labelTitle shows its text; ShowTitleText and SetTitleText use it to decide
		/// between the label and m_strTitleText.
		/// </summary>
		bool m_bTitleShow = true;
		private bool m_bIsPinned = true;
		private bool m_bIsActive;
		private System.Windows.Forms.Panel panelAll;

		/// <summary>
		/// Form geometry captured when the window is shifted down, used by the restore branch of
		/// cbxWindowsShiftDown_Click.
		/// </summary>
		private int parentStartWidth;
		private int parentStartHeight;
		private int parentStartLocationX;
		private int parentStartLocationY;
		private FormWindowState parentStartState;
		/// <summary>
		/// True while the parent form is shrunk and shifted down; cleared on restore and whenever
		/// the form becomes maximized.
		/// </summary>
		private bool downMode = false;
		#endregion

		#region General

		public NavigationPane()
		{
			InitializeComponent();

			// Do not execute any code on desigm/time
			if (DesignMode)
				return;


			SetLocalization();

			pagePane = new PageNavigatorPane();
			pagePane.PageList.MouseLeave += PageList_MouseLeave;		
			pageSorterBtn.BackColor = Color.SandyBrown;
			// The page sorter is the starting view, so its button is highlighted and its text
			// becomes the initial title.
			m_strTitleText = labelTitle.Text= pageSorterBtn.Text;
			pagePane.PageList.PageDoubleClick +=	OnPageDoubleClick;
			pagePane.PageList.ActivePageChanged += OnActivePageChanged;
			pagePane.PageList.ViewRectangleChanged += OnViewRectangleChanged;
			pagePane.PageList.ViewRectangleMoved += OnViewRectangleMoved;
			pagePane.PageList.PageIndexChanged += OnPageListPageIndexChanged;

			labelTitle.MouseDown += labelTitle_MouseDown;
			labelTitle.MouseUp += labelTitle_MouseUp;
			labelTitle.MouseMove += labelTitle_MouseMove;
			labelTitle.SpinClick += labelTitle_SpinClick;
			// Collapsed width is the button image plus a quarter of it, plus twice the gap between
			// panelAll and viewPanel; with a 32 px image and the designer's 160/148 widths it is
			// 32 + 8 + 24 = 64.
			m_SmallWidth = galleryBtn.Image.Width + galleryBtn.Image.Width / 4 + (panelAll.Width - viewPanel.Width) * 2;
			// Initial expanded width, used until PaneWidth or Pinned records another.
			m_BigWidth = 192;
			Load += NavigationPane_Load;
		}

		static void OnPageDoubleClick(object sender, EventArgs e)
		{
			SetPageProperties();
		}

		private bool isLoaded = false;
		
		void NavigationPane_Load(object sender, EventArgs e)
		{
			// Guards against doing the setup twice, since a second pass would reparent pagePane
			// and its list again.
			if (isLoaded)
				return;

			// Do not execute any code on desigm/time
			if (DesignMode)
				return;

			#region AttachPane

			// Created only when no pane has created the static instance yet.
			if(attachPane == null)
			{
				attachPane = new AttachmentsPane();
				attachPane.Dock = DockStyle.Fill;
				attachPane.Location = Location;
				attachPane.Parent = viewPanel;
				attachPane.MouseLeave += galleryPane_MouseLeave;

			}
			#endregion

			#region GalleryPane
			if(galleryPane == null)
			{
				galleryPane = new GalleryPane();
				galleryPane.Parent		= viewPanel;
			}
			#endregion

			// The page list is docked inside pagePane, which is docked inside viewPanel, so the
			// list fills the visible area.
			pagePane.Parent = viewPanel;
			pagePane.Location = Location;
			pagePane.Dock = DockStyle.Fill;
			pagePane.PageList.Location = Location;
			pagePane.PageList.Dock = DockStyle.Fill;
			pagePane.PageList.Parent = pagePane;

			// The page sorter is the starting view; the other two panes start hidden.
			attachPane.Hide();
			galleryPane.Hide();
			RTLUtility.SetRightToLeft(viewPanel);

			pagePane.Show();
			isLoaded = true;
		}

		public void SetPresenter(IController	pController)
		{
			if (DesignMode)
				return;

			if (pController == null)
				return;

			// Only the first non-null presenter is accepted; later calls leave the existing wiring
			// alone.
			if(m_CurPresenter != null)
				return;

			m_CurPresenter = pController;
			// galleryPane and attachPane come from the Load handler, so this method depends on
			// Load having run.
			galleryPane.Controller = pController;
			MenuController.GetInstance().MenuControllerPresenter = pController;
			pagePane.PageList.DragEnter += PageList_DragEnter;

			attachPane.SetPresenter(m_CurPresenter);

			// The hand cursor comes from the active GraphicsView when there is one, otherwise the
			// standard hand cursor is used.
			if (m_CurPresenter.ActiveView != null)
			{
				if (m_CurPresenter.ActiveView is GraphicsView)
					m_Hand = (m_CurPresenter.ActiveView as GraphicsView).Hand;
				else
					m_Hand = Cursors.Hand;
			}
			else
			{
				m_Hand = Cursors.Hand;
			}
			// Registers this pane for pointer callbacks from the active view; OnPointerMove uses
			// them to start the collapse timer.
			m_CurPresenter.ActiveView.AddMouseListener(this);
		}

		/// <summary>
		/// All commands the pane runs come from the mouse person's command manager, reached through
		/// the singleton service manager.
		/// </summary>
		static IGuiCommandManager GetGuiManager()
		{
			return Model.SingletonRepository.ServiceManager.GetPersonManager().GetMousePerson().GuiCommandManager;
		}

		/// <summary>
		/// Builds the page list's right-click menu. Its Popup handler reads the current page from
		/// the presenter, so the menu must not open before SetPresenter.
		/// </summary>
		public void InitPageListMenu()
		{
			IGuiCommandManager commandManager = GetGuiManager();
			PageListMenu = new ContextMenu();

			// Create menu
			IconMenuItem newItem				= new IconMenuItem(Locale.RemoveAmps(Locale.AddNewPage), 0, true,commandManager.GetCommand(GuiCommandType.AddNewPage));
			MenuItem clearItem				= new IconMenuItem(Locale.RemoveAmps(Locale.ClearPage), 1, true, commandManager.GetCommand(GuiCommandType.ClearPage));
			MenuItem deleteBkItem			= new IconMenuItem(Locale.RemoveAmps(Locale.DeletePageBackground), 2, true, commandManager.GetCommand(GuiCommandType.DeleteBackground));
			MenuItem deleteItem				= new IconMenuItem(Locale.RemoveAmps(Locale.DeleteCurrentPage), 3, true, commandManager.GetCommand(GuiCommandType.DeletePage));
			MenuItem cloneItem				= new IconMenuItem(Locale.RemoveAmps(Locale.AddCopyPage), 4, true,commandManager.GetCommand(GuiCommandType.ViewPageAdd));
			MenuItem lineItem				= new MenuItem("-")	{Index = 5};
			MenuItem propsItem				= new IconMenuItem(Locale.RemoveAmps(Locale.PageProperties), 6, true, commandManager.GetCommand(GuiCommandType.PAGE_PROPERTIES));

			// The items are added in the same order as the indices 0–6 given to each constructor,
			// with the separator at 5.
			PageListMenu.MenuItems.AddRange(new[] { newItem, clearItem, deleteBkItem, deleteItem, cloneItem, lineItem, propsItem });
			// Popup enables or disables the Delete and Clear commands each time the menu opens.
			PageListMenu.Popup		+=	PageListMenu_Popup;

			propsItem.Text			= Locale.PageProperties;
			cloneItem.Text			= Locale.RemoveAmps(Locale.AddCopyPage);
			deleteItem.Text			= Locale.RemoveAmps(Locale.DeleteCurrentPage);
			clearItem.Text			= Locale.RemoveAmps(Locale.ClearPage);

			// A cloned bitmap is used so that flipping it for right-to-left layouts leaves the
			// shared resource untouched.
			newItem.Image			= (Image)Properties.Resources.addpage_sm.ToBitmap().Clone();
			RTLUtility.SetRightToLeft(newItem.Image);
			pagePane.PageList.ContextMenu = PageListMenu;
		}
		#endregion

		#region Clean up
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NavigationPane));
			this.viewPanel = new System.Windows.Forms.Panel();
			this.pageSorterBtn = new System.Windows.Forms.Button();
			this.galleryBtn = new System.Windows.Forms.Button();
			this.attachmentsBtn = new System.Windows.Forms.Button();
			this.cbxWindowsShiftDown = new System.Windows.Forms.CheckBox();
			this.panelAll = new System.Windows.Forms.Panel();
			this.labelTitle = new LabelPin();
			this.timer = new System.Windows.Forms.Timer(this.components);
			this.panelAll.SuspendLayout();
			this.SuspendLayout();
			// 
			// viewPanel
			// 
			this.viewPanel.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.viewPanel.AutoScroll = true;
			this.viewPanel.Location = new System.Drawing.Point(4, 36);
			this.viewPanel.Name = "viewPanel";
			this.viewPanel.Size = new System.Drawing.Size(148, 232);
			this.viewPanel.TabIndex = 1;
			this.viewPanel.MouseLeave += new System.EventHandler(this.All_MouseLeave);			
			this.viewPanel.MouseHover += new System.EventHandler(this.All_MouseHover);			
			// 
			// pageSorterBtn
			// 
			this.pageSorterBtn.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.pageSorterBtn.Image = ((System.Drawing.Image)(Properties.Resources.pagesorter));
			this.pageSorterBtn.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.pageSorterBtn.Location = new System.Drawing.Point(4, 272);
			this.pageSorterBtn.Name = "pageSorterBtn";
			this.pageSorterBtn.Size = new System.Drawing.Size(148, 32);
			this.pageSorterBtn.TabIndex = 2;
			this.pageSorterBtn.Text = "Page Sorter";
			this.pageSorterBtn.MouseLeave += new System.EventHandler(this.All_MouseLeave);			
			this.pageSorterBtn.Click += new System.EventHandler(this.pageSorterBtn_Click);
			this.pageSorterBtn.MouseHover += new System.EventHandler(this.All_MouseHover);			
			// 
			// galleryBtn
			// 
			this.galleryBtn.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.galleryBtn.Image = ((System.Drawing.Image)(Properties.Resources.gallery));
			this.galleryBtn.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.galleryBtn.Location = new System.Drawing.Point(4, 304);
			this.galleryBtn.Name = "galleryBtn";
			this.galleryBtn.Size = new System.Drawing.Size(148, 32);
			this.galleryBtn.TabIndex = 3;
			this.galleryBtn.Text = "Gallery";
			this.galleryBtn.MouseLeave += new System.EventHandler(this.All_MouseLeave);			
			this.galleryBtn.Click += new System.EventHandler(this.galleryBtn_Click);
			this.galleryBtn.MouseHover += new System.EventHandler(this.All_MouseHover);			
			// 
			// attachmentsBtn
			// 
			this.attachmentsBtn.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.attachmentsBtn.Image = ((System.Drawing.Image)(Properties.Resources.attachments));
			this.attachmentsBtn.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.attachmentsBtn.Location = new System.Drawing.Point(4, 336);
			this.attachmentsBtn.Name = "attachmentsBtn";
			this.attachmentsBtn.Size = new System.Drawing.Size(148, 32);
			this.attachmentsBtn.TabIndex = 4;
			this.attachmentsBtn.Text = "Attachments";
			this.attachmentsBtn.MouseLeave += new System.EventHandler(this.All_MouseLeave);			
			this.attachmentsBtn.Click += new System.EventHandler(this.attachmentsBtn_Click);
			this.attachmentsBtn.MouseHover += new System.EventHandler(this.All_MouseHover);			
			// 
			// cbxWindowsShiftDown
			// 
			this.cbxWindowsShiftDown.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.cbxWindowsShiftDown.Appearance = System.Windows.Forms.Appearance.Button;
			this.cbxWindowsShiftDown.BackColor = System.Drawing.Color.CornflowerBlue;
			this.cbxWindowsShiftDown.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cbxWindowsShiftDown.ForeColor = System.Drawing.Color.DimGray;
			this.cbxWindowsShiftDown.Image = ((System.Drawing.Image)(Properties.Resources.ShiftDown));
			this.cbxWindowsShiftDown.Location = new System.Drawing.Point(4, 388);
			this.cbxWindowsShiftDown.Name = "cbxWindowsShiftDown";
			this.cbxWindowsShiftDown.Size = new System.Drawing.Size(148, 32);
			this.cbxWindowsShiftDown.TabIndex = 5;
			this.cbxWindowsShiftDown.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.cbxWindowsShiftDown.UseVisualStyleBackColor = false;
			this.cbxWindowsShiftDown.MouseLeave += new System.EventHandler(this.All_MouseLeave);			
			this.cbxWindowsShiftDown.Click += new System.EventHandler(this.cbxWindowsShiftDown_Click);
			this.cbxWindowsShiftDown.MouseHover += new System.EventHandler(this.All_MouseHover);			
			// 
			// panelAll
			// 
			this.panelAll.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelAll.Controls.Add(this.cbxWindowsShiftDown);
			this.panelAll.Controls.Add(this.pageSorterBtn);
			this.panelAll.Controls.Add(this.galleryBtn);
			this.panelAll.Controls.Add(this.attachmentsBtn);
			this.panelAll.Controls.Add(this.viewPanel);
			this.panelAll.Controls.Add(this.labelTitle);
			this.panelAll.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelAll.Location = new System.Drawing.Point(0, 0);
			this.panelAll.Name = "panelAll";
			this.panelAll.Size = new System.Drawing.Size(160, 440);
			this.panelAll.TabIndex = 6;
			panelAll.MouseLeave += new System.EventHandler(this.All_MouseLeave);
			panelAll.MouseHover += new System.EventHandler(this.All_MouseHover);			
			// 
			// labelTitle
			// 
			this.labelTitle.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.labelTitle.BackColor = System.Drawing.Color.CornflowerBlue;
			this.labelTitle.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte) (204)));
			this.labelTitle.ForeColor = System.Drawing.Color.White;
			this.labelTitle.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.labelTitle.ImageNotPin = ((System.Drawing.Image)(resources.GetObject("labelTitle.ImageNotPin")));
			this.labelTitle.ImagePin = ((System.Drawing.Image)(resources.GetObject("labelTitle.ImagePin")));
			this.labelTitle.Location = new System.Drawing.Point(4, 0);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(148, 32);
			this.labelTitle.TabIndex = 0;
			this.labelTitle.Text = "labelTitle";
			this.labelTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			labelTitle.MouseLeave += new System.EventHandler(this.All_MouseLeave);			
			labelTitle.MouseHover += new System.EventHandler(this.All_MouseHover);		

			// 
			// timer
			// 
			this.timer.Interval = 1000;
			this.timer.Tick += new System.EventHandler(this.timer_Tick);
			// 
			// NavigationPane
			// 
			this.Controls.Add(this.panelAll);
			this.Name = "NavigationPane";
			this.Size = new System.Drawing.Size(160, 440);
			this.SizeChanged += new System.EventHandler(this.NavigationPane_SizeChanged);			
			this.panelAll.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#endregion
		/// <summary>
		/// The tooltips set here are cleared again by ShowButtonsText(true) while the texts are
		/// visible; CheckButtonsWidth brings them back once the texts are hidden.
		/// </summary>
		private void SetLocalization()
		{
			m_cbxWindowsShiftDownToolTip.SetToolTip(cbxWindowsShiftDown, Locale.WindowsShiftDown);
			
			m_pageSorterBtnToolTip.SetToolTip(pageSorterBtn, Locale.spPageSorter);
			m_galleryBtnToolTip.SetToolTip(galleryBtn, Locale.RemoveAmps(Locale.Gallery));
			m_attachmentsBtnToolTip.SetToolTip(attachmentsBtn, Locale.RemoveAmps(Locale.Attachments));
			ShowButtonsText(true);
		}

		/// <summary>
		/// Hidden button texts are replaced by tooltips and visible texts drop them, so each button
		/// always has exactly one label.
		/// </summary>
		private void ShowButtonsText(bool bShow)
		{
			if(!DesignMode)
			{
				if(bShow)
				{
					attachmentsBtn.Text = Locale.RemoveAmps(Locale.Attachments);
					galleryBtn.Text = Locale.RemoveAmps(Locale.Gallery);
					pageSorterBtn.Text = Locale.spPageSorter;

					m_pageSorterBtnToolTip.SetToolTip(pageSorterBtn, "");
					m_galleryBtnToolTip.SetToolTip(galleryBtn, "");
					m_attachmentsBtnToolTip.SetToolTip(attachmentsBtn, "");
				}
				else
				{
					attachmentsBtn.Text = "";
					galleryBtn.Text = "";
					pageSorterBtn.Text = "";

					m_pageSorterBtnToolTip.SetToolTip(pageSorterBtn, Locale.spPageSorter);
					m_galleryBtnToolTip.SetToolTip(galleryBtn, Locale.RemoveAmps(Locale.Gallery));
					m_attachmentsBtnToolTip.SetToolTip(attachmentsBtn, Locale.RemoveAmps(Locale.Attachments));
				}
				// An image alone is centred and an image next to text sits on the left.
				pageSorterBtn.ImageAlign = pageSorterBtn.Text.Length > 0 ? ContentAlignment.MiddleLeft : ContentAlignment.MiddleCenter;
				galleryBtn.ImageAlign = galleryBtn.Text.Length > 0 ? ContentAlignment.MiddleLeft : ContentAlignment.MiddleCenter; ;
				attachmentsBtn.ImageAlign = attachmentsBtn.Text.Length > 0 ? ContentAlignment.MiddleLeft : ContentAlignment.MiddleCenter; ;
			}
		}

		private void ShowTitleText(bool bShow)
		{

			if(bShow)
			{
				// The flag keeps repeated hides from overwriting the stored title with the empty
				// text already shown.
				if(!m_bTitleShow)
				{
					labelTitle.Text = m_strTitleText;
					m_bTitleShow = true;
				}
			}
			else
			{
				if(m_bTitleShow)
				{
					m_strTitleText = labelTitle.Text;
					labelTitle.Text = "";
					m_bTitleShow =false;
				}
			}
		}

		public void LableCapture(bool doit)
		{
			labelTitle.Capture = doit;
		}

		private void labelTitle_MouseDown(object sender, MouseEventArgs e)
		{
			// Left presses on the pin icon are left to the pin toggle and are not forwarded as
			// drag presses.
			if(e.Button == System.Windows.Forms.MouseButtons.Left)
				if(!labelTitle.IsPointOnPinIcon(e.Location))
				{
					if(onLableMouseDown != null)
						onLableMouseDown(this, e);
				}
		}

		private void labelTitle_MouseMove(object sender, MouseEventArgs e)
		{
			if(onLableMouseMove != null)
				onLableMouseMove(this, e);
		}

		private void labelTitle_MouseUp(object sender, MouseEventArgs e)
		{
			if(onLableMouseUp != null)
				onLableMouseUp(this, e);
		}

		private void labelTitle_SpinClick(object sender, bool bPinned)
		{
			// An unpinned pane may be collapsed, so it is expanded before pinning changes.
			if(!Pinned)
			{
				MakePaneBig(true);
			}
			// The new state is the opposite of the state the label reports.
			Pinned = !bPinned;
		}

		public int ChangePinPosition
		{
			set{labelTitle.ChangePinPossition = value;}
		}

		private void timer_Tick(Object sender, System.EventArgs e)
		{
			// The flag is true when the pointer lies outside panelAll. The timer then stops and an
			// unpinned pane collapses; otherwise the timer keeps ticking every 1000 ms.
			bool bIsMouseOutside = !panelAll.ClientRectangle.Contains(panelAll.PointToClient(Control.MousePosition));
			if(bIsMouseOutside)
			{
				timer.Enabled = false;
				{
					if(!Pinned)
						MakePaneBig(false);
				}
			}
		}

		private void pageSorterBtn_Click(object sender, EventArgs e)
		{
			IGuiCommandManager commandManager = GetGuiManager();
			commandManager.GetCommand(GuiCommandType.PageSorterActivated).Execute();
		}

		/// <summary>
		/// Highlights its button, shows only pagePane, retitles the pane and raises
		/// PageSorterSelected; the gallery and attachments versions follow the same steps.
		/// </summary>
		public void ShowPageSorter()
		{
			pageSorterBtn.BackColor = Color.SandyBrown;
			galleryBtn.BackColor		= SystemColors.Control;
			attachmentsBtn.BackColor = SystemColors.Control;
			pagePane.Show();
			galleryPane.Hide();
			attachPane.Hide();
			SetTitleText(Locale.spPageSorter);
			 pageSorterBtn.Focus();
			if(onPageSorterSelected != null)
				onPageSorterSelected();
			IsActive = true;
		}

		public void OnPageAdding()
		{
			//Create new
			AbstractPropertySet propertySet = new AbstractPropertySet
			{ 
				{PropertyTypes.BackColor, new ColorPropertyValue(Color.FromArgb(255, 255, 255))}
			};
			// The new page has a white background and an empty caption.
			Page newPage = new Page(propertySet) { Caption = string.Empty };

			// The clone, tied to the presenter's document, goes into the model; the original only
			// supplies the caption for the list item.
			Page pageModel = newPage.Clone();
			pageModel.Document = m_CurPresenter.GetDocument();

			//Create item and set page preview
			ImageItem item;
			// The preview is taken for the index the new page will have, namely the current item
			// count, and scaled to the list's preview size before the full image is disposed.
			using (Image previewImage = GetPagePreview(pagePane.PageList.Items.Count))
				item = new ImageItem(newPage.Caption, previewImage.GetThumbnailImage(PageListView.PreviewSize.Width,
				                                                                     PageListView.PreviewSize.Height,
				                                                                     null, System.IntPtr.Zero));

			pagePane.PageList.AddPageItem(item);
			
			// The page is appended after the last page; the list and the presenter are then both
			// pointed at that last page.
			m_CurPresenter.AddPage(pageModel, m_CurPresenter.GetPagesCount());
			pagePane.PageList.ActivePageIndex = pagePane.PageList.Items.Count - 1;
			m_CurPresenter.SetCurrentPage(m_CurPresenter.GetPagesCount() - 1);
			// In right-to-left layouts the view is flagged to fix its scroll position before
			// drawing.
			if(Locale.IsRightToLeft)
			{
				m_CurPresenter.ActiveView.NeedToPreScrollPosition = true;
			}
		}
		
		private void OnActivePageChanged(object sender, PageListViewEventArgs args)
		{
			if (args == null)
				return;

			// A negative index means no page is active, so no page change is issued.
			if (args.ActivePage >= 0)
			{
				GetGuiManager().GetCommand(GuiCommandType.ChangePage).Execute(args.ActivePage);
				
				if(Locale.IsRightToLeft)
				{
					m_CurPresenter.ActiveView.NeedToPreScrollPosition = true;
				}
			}
		}

		private void OnViewRectangleChanged(object sender, PageListViewEventArgs args)
		{
			if (args == null)
				return;

			float curZoom = (float)(m_CurPresenter.GetZoom() / 100.0);
			RectangleF oldRect = args.OldViewRectangle;
			// The zoom scales by the inverse change in the list's view rectangle width. For
			// example, at zoom 100 (1.0), a rectangle narrowing from 200 to 100 gives a multiplier
			// of 2 and a new zoom of 2.0.
			float multiplier = oldRect.Width / args.ViewRectangle.Width;

			float newZoom = curZoom * multiplier;
			var minZoom = (float) (m_CurPresenter.GetMinZoom() / 100.0);
			var maxZoom = (float) (m_CurPresenter.GetMaxZoom() / 100.0);

			// The new factor goes with the presenter's minimum and maximum to MathHelper.InRange
			// and is converted back to percent with truncation, so 1.499 becomes 149.
			var smartNewZoom = MathHelper.InRange(minZoom, maxZoom, newZoom);
			m_CurPresenter.SetZoom((int)(smartNewZoom * 100.0));
			
			SetViewPoint(args);

			if(Locale.IsRightToLeft)
			{
				m_CurPresenter.ActiveView.NeedToPreScrollPosition = true;
			}
		}

		private void OnViewRectangleMoved(object sender, PageListViewEventArgs args)
		{
			if (args == null)
				return;
			
			SetViewPoint(args);
			// The moved rectangle is passed back to the list so that the active thumbnail redraws
			// with it.
			UpdateViewRectangle(args.ViewRectangle);
		}

		private void SetViewPoint(PageListViewEventArgs pageArgs)
		{
			// The view scrolls to the rectangle's centre; for (10, 20, 100, 50) that point is (60,
			// 45).
			PointF viewPoint = new PointF {
				X = pageArgs.ViewRectangle.X + (pageArgs.ViewRectangle.Width / 2), 
				Y = pageArgs.ViewRectangle.Y + (pageArgs.ViewRectangle.Height / 2)
			};
			m_CurPresenter.ActiveView.ScrollViewToPoint(viewPoint);
		}

		public void UpdateViewRectangle(RectangleF newRect)
		{
			pagePane.PageList.SetViewRectangle(newRect);
			pagePane.PageList.RedrawActivePage();
		}

		private void PageList_MouseLeave(object sender, EventArgs e)
		{
			All_MouseLeave(viewPanel, null);
		}

		/// <summary>
		/// When a zoom change is pending, the flag is cleared and the list rectangle is synced with
		/// the view's.
		/// </summary>
		private void PageList_DragEnter(object sender, DragEventArgs e)
		{
			if (m_ChangingZoom)
			{
				m_ChangingZoom = false;
				UpdateViewRectangle(m_CurPresenter.ActiveView.GetViewRectangle());
			}

		}

		/// <summary>
		/// A reorder made by dragging in the list is mirrored as a page move in the presenter.
		/// </summary>
		private void OnPageListPageIndexChanged(object sender, PageIndexChangedEventArgs args)
		{
			m_CurPresenter.MovePage(args.OldIndex,args.CurrentIndex);
		}

		private void PageListMenu_Popup(object sender, EventArgs e)
		{
			var pCommandManager = GetGuiManager();
			// Delete is disabled when only one page is left or when the active view is pinned.
			if (pagePane.PageList.Items.Count == 1)
				pCommandManager.EnableCommand(GuiCommandType.DeletePage, false);
			else if (m_CurPresenter.ActiveView.IsPinned)
				pCommandManager.EnableCommand(GuiCommandType.DeletePage, false);
			else pCommandManager.EnableCommand(GuiCommandType.DeletePage, true);

			var page = m_CurPresenter.GetCurrentPage();
			if (page.Count == 0)
			{
				pCommandManager.EnableCommand(GuiCommandType.ClearPage, false);
			}
			else
			{
				// Clear stays enabled if at least one object is unlocked; the loop returns at the
				// first such object, and an empty or fully locked page disables it.
				foreach (ObjectWithProperties obj in page)
				{
					if (obj.LockMode == LockMode.None)
					{
						pCommandManager.EnableCommand(GuiCommandType.ClearPage, true);
						return;
					}
				}
				pCommandManager.EnableCommand(GuiCommandType.ClearPage, false);
			}
		}

		private static void SetPageProperties()
		{
			IGuiCommandManager commandManager = GetGuiManager();
			commandManager.GetCommand(GuiCommandType.PAGE_PROPERTIES).Execute();
		}

		public void OnPageClone()
		{
			// The copy gets fresh IDs so it is not treated as the source page.
			var newPage = m_CurPresenter.GetCurrentPage().Clone(true, false);

			newPage.ID = Guid.NewGuid();
			newPage.IDClip = Guid.NewGuid();

			var allObjects = new List<ObjectWithProperties>();
			Model.Utility.GetUngroupedObjects(newPage, allObjects, true);
			// Every ungrouped media object in the copy has autostart switched off.
			foreach (ObjectWithProperties obj in allObjects)
			{
				if (obj is BaseMediaObject)
				{
					(obj as BaseMediaObject).MediaControl.AutoStart = false;
				}
			}

			// The copy is inserted right after the current page and becomes current.
			var insertIndex = m_CurPresenter.GetCurrentPageIndex() + 1;

			m_CurPresenter.AddPage(newPage, insertIndex);
			m_CurPresenter.SetCurrentPage(insertIndex);

			// The whole thumbnail list is rebuilt, because every index after the insertion point
			// shifts.
			FullUpdateNavigator(true);
		}

		private void galleryBtn_Click(object sender, EventArgs e)
		{
			IGuiCommandManager commandManager = GetGuiManager();
			commandManager.GetCommand(GuiCommandType.GlleryActivate).Execute();
		}

		public	void ShowGallery()
		{
			// The wait cursor stays up while the gallery pane is reparented, docked and shown, and
			// is reset to the arrow at the end.
			this.Cursor = Cursors.WaitCursor;
			galleryBtn.BackColor			= Color.SandyBrown;
			pageSorterBtn.BackColor		= SystemColors.Control;
			attachmentsBtn.BackColor = SystemColors.Control;

			galleryPane.Parent = viewPanel;
			galleryPane.MouseLeave += galleryPane_MouseLeave;
			galleryPane.Location	= Location;
			galleryPane.Dock		= DockStyle.Fill;

			galleryPane.Show();
			attachPane.Hide();
			pagePane.Hide();
			SetTitleText(Locale.Gallery);
			galleryBtn.Focus();

			if(onGallerySelected != null)
				onGallerySelected();
			IsActive = true;
			this.Cursor = Cursors.Arrow;
		}

		private void galleryPane_MouseLeave(object sender, EventArgs e)
		{
			All_MouseLeave(viewPanel, null);
		}
		#region Gallery Properties
		public bool NameInGalleryIsEditing
		{
			get{return galleryPane.NameEditing;}
		}
		public int SelectedPageIndex	{get{return pagePane.PageList.ActivePageIndex;} }

		#endregion

		private void attachmentsBtn_Click(object sender, EventArgs e)
		{
			IGuiCommandManager commandManager = GetGuiManager();
			commandManager.GetCommand(GuiCommandType.AttachmentsActivated).Execute();
		}

		public void ShowAttachments()
		{
			attachmentsBtn.BackColor			= Color.SandyBrown;
			galleryBtn.BackColor		= SystemColors.Control;
			pageSorterBtn.BackColor = SystemColors.Control;
			// The insert button width is checked before the pane is shown, because the pane may
			// have been resized while hidden.
			attachPane.CheckInsertButtonWidth();
			attachPane.Show();
			pagePane.Hide();
			galleryPane.Hide();
			SetTitleText(Locale.Attachments);
			attachmentsBtn.Focus();

			if (onAttachSelected != null)
				onAttachSelected();
			IsActive = true;
		}

		private void cbxWindowsShiftDown_Click(object sender, EventArgs e)
		{
			Form form = ParentForm;
			if(form != null)
			{
				// This branch restores the form, but only when it is shifted down and is either
				// not maximized or shrunk to the minimum size in both dimensions.
				if(downMode && (form.WindowState != FormWindowState.Maximized
					|| (form.Size.Width <= GlobalSettings.MinMainFormSize.Width && form.Size.Height <= GlobalSettings.MinMainFormSize.Height)))
				{
					int oldH = form.Height;
					form.Height = parentStartHeight;
					// The top edge moves up by the height regained, so the bottom edge stays where
					// it was.
					form.Location = new Point(form.Location.X, form.Location.Y - (parentStartHeight-oldH));
					form.WindowState = parentStartState;
					cbxWindowsShiftDown.Image = Properties.Resources.ShiftDown;
					downMode = !downMode;
				}
				else
				{
					// The current geometry is recorded so the restore branch can undo the shift.
					parentStartWidth = form.Size.Width;
					parentStartHeight = form.Size.Height;
					parentStartLocationX = form.Location.X;
					parentStartLocationY = form.Location.Y;
					parentStartState = form.WindowState;
					// A maximized form is set to normal first so that its size and location can be
					// changed.
					if(form.WindowState == FormWindowState.Maximized)
					{
						form.WindowState = FormWindowState.Normal;
						downMode = false;
					}
					// The form shrinks to 70% of its height and moves down by 30%, keeping the
					// bottom edge; height 1000 at Y 0 becomes height 700 at Y 300.
					Size newSize = new Size(parentStartWidth, Convert.ToInt32(Math.Round(parentStartHeight * 0.7)));
					if(newSize.Height >= GlobalSettings.MinMainFormSize.Height && newSize.Width >= GlobalSettings.MinMainFormSize.Width)
					{
						form.Size = new Size (parentStartWidth, Convert.ToInt32(Math.Round(parentStartHeight * 0.7)));
						form.Location = new Point(parentStartLocationX, parentStartLocationY + Convert.ToInt32(Math.Round(parentStartHeight * 0.3)));
					}
					else
					{
						// When 70% would go below the minimum, the form takes the minimum height
						// and moves down by the difference.
						form.Size = new Size(parentStartWidth, GlobalSettings.MinMainFormSize.Height);
						form.Location = new Point(parentStartLocationX, parentStartLocationY + (parentStartHeight - GlobalSettings.MinMainFormSize.Height));
						cbxWindowsShiftDown.Enabled = true;
					}

					// Shift-down mode starts only if there was height to give up; a form already
					// at the minimum stays out of it.
					if(parentStartHeight > GlobalSettings.MinMainFormSize.Height)
					{
						cbxWindowsShiftDown.Image = Properties.Resources.ShiftUp;
						downMode = !downMode;
					}
				}
			}
			// The checkbox looks like a button and is reset so it never stays pressed; the image
			// alone shows the mode.
			cbxWindowsShiftDown.Checked = false;
		}

		public void OnFormResize()
		{
			if(DesignMode)
				return;
			var form = ParentForm;
			if (form != null)
			{
				// Maximizing ends shift-down mode and resets the icon.
				if(form.WindowState == FormWindowState.Maximized)
				{
					downMode = false;
					cbxWindowsShiftDown.Image = Properties.Resources.ShiftDown;
				}
				// Outside shift-down mode the button is disabled while the form is no taller than
				// the minimum, since there is nothing to shrink.
				if (!downMode)
				{
					if (form.Size.Height <= GlobalSettings.MinMainFormSize.Height)
						cbxWindowsShiftDown.Enabled = false;
					else cbxWindowsShiftDown.Enabled = true;
				}
			}
		}

		private void NavigationPane_SizeChanged(object sender, EventArgs e)
		{
			if(!DesignMode)
			{
				CheckTitleWidth();
				CheckButtonsWidth();
			}
		}

		private void CheckButtonsWidth()
		{
			float maxWidth = 0;
			using (System.Drawing.Graphics g = CreateGraphics())
			{
				SizeF size = g.MeasureString(Locale.RemoveAmps(Locale.Gallery), galleryBtn.Font);
				if (maxWidth < size.Width)
					maxWidth = size.Width;
				size = g.MeasureString(Locale.RemoveAmps(Locale.Attachments), attachmentsBtn.Font);
				if (maxWidth < size.Width)
					maxWidth = size.Width;
				size = g.MeasureString(Locale.spPageSorter, pageSorterBtn.Font);
				if (maxWidth < size.Width)
					maxWidth = size.Width;			
			}

			// Texts are hidden if the widest label does not fit next to the image. For example,
			// with Width 160 and a 32 px image the limit is 93, so a 100 px label hides all three
			// texts.
			if(maxWidth == 0 || maxWidth > this.Width - galleryBtn.Image.Width - 35)//35 = проценты, поля и т.д.
				ShowButtonsText(false);
			else ShowButtonsText(true);

			// The attachments pane's insert button is rechecked only while that pane is visible.
			if(attachPane.Visible)
				attachPane.CheckInsertButtonWidth();
		}

		private void CheckTitleWidth()
		{
			using (System.Drawing.Graphics g = CreateGraphics())
			{
				SizeF size;
				// While the label is blank, the stored title is measured so it can reappear once
				// the pane is wide enough.
				if (m_bTitleShow)
					size = g.MeasureString(labelTitle.Text, labelTitle.Font);
				else
					size = g.MeasureString(m_strTitleText, labelTitle.Font);

				
				if (size.Width == 0 || size.Width > this.Width - 35)//35 = проценты, поля и т.д.
					ShowTitleText(false);
				else
					ShowTitleText(true);
			}
		}

		/// <summary>
		/// New text goes to the label or to the stored title, depending on visibility, and is then
		/// rechecked against the current width.
		/// </summary>
		private void SetTitleText(string strNewText)
		{
			if(!DesignMode)
			{
				if(m_bTitleShow)
					labelTitle.Text = Locale.RemoveAmps(strNewText);
				else
					m_strTitleText = Locale.RemoveAmps(strNewText);
				CheckTitleWidth();
			}
		}


		public void UpdateNavigator(int pageIndex, bool redrawPage, bool changeIndex)
		{
			// Attachments are refreshed whenever a redraw is requested, even for an index outside
			// the list.
			if(redrawPage)
			{	
				attachPane.UpdateAttachments();
			}
			// An index outside the list leaves the thumbnails and the selection untouched.
			if ((pageIndex >= 0) && (pageIndex < pagePane.PageList.Items.Count))
			{
				if (redrawPage)
				{
					RefreshPage(pageIndex);

				}

				if(changeIndex)
				pagePane.PageList.ActivePageIndex = pageIndex;
			}
		}

		/// <summary>
		/// Refreshes the attachments and then rebuilds every thumbnail from the document.
		/// </summary>
		public void FullUpdateNavigator(bool redrawPagePreview)
		{
			attachPane.UpdateAttachments();
			
			RefreshPagesList();
		}

		/// <summary> 
		/// Пересоздает PageList в соответствии с документом
		/// </summary>
		private void RefreshPagesList()
		{
			// Items are added between BeginUpdate and EndUpdate; the finally block runs EndUpdate
			// even when a preview throws.
			pagePane.PageList.BeginUpdate();
			try
			{
				pagePane.PageList.Clear();
				IList<Page> pages = m_CurPresenter.GetDocument().Pages;
				for (int i = 0; i < pages.Count; ++i)
				{
					Image previewImage = GetPagePreview(i);

					var imageItem = new ImageItem(pages[i].Caption, previewImage);
					// Thumbnails are mirrored horizontally for right-to-left layouts.
					if (imageItem.Image != null && Locale.IsRightToLeft)
						imageItem.Image.RotateFlip(RotateFlipType.RotateNoneFlipX);

					pagePane.PageList.AddPageItem(imageItem);
				}
			}
			finally
			{
				pagePane.PageList.EndUpdate();
			}

			// After the rebuild, the selection is taken from the presenter's current page.
			int currentIndex = m_CurPresenter.GetCurrentPageIndex();
			pagePane.PageList.ActivePageIndex = currentIndex;
		}

		/// <summary> 
		/// Перерисовывает указанную страницу и её объекты в соответствии с документом
		/// </summary>
		/// <param name="index">индекс страницы с 0</param>
		private void RefreshPage(int index)
		{
			// An index with no list item is ignored.
			ImageItem imageItem = pagePane.PageList.GetImageItem(index);
			if (imageItem == null)
				return;

			imageItem.Image = GetPagePreview(index);
			if (imageItem.Image != null && Locale.IsRightToLeft)
				imageItem.Image.RotateFlip(RotateFlipType.RotateNoneFlipX);

			imageItem.Caption = m_CurPresenter.GetPage(index).Caption;
			pagePane.PageList.RedrawPage(index);
		}

		/// <summary> 
		/// Создает изображение с уменьшенной копией указанной страницы
		/// </summary>
		/// <param name="index">индекс страницы</param>
		private System.Drawing.Image GetPagePreview(int index)
		{
			Size size = PageListView.PreviewSize;
			// The page is rendered at four times the preview size and then scaled down; a 100×75
			// preview is drawn at 400×300 first.
			Image previewImage = m_CurPresenter.GetThumbnailImage(index, size.Width*4, size.Height*4, true);
			
			return ImagesHelper.CreateThumbnailImage(previewImage,size.Width, size.Height);
		}

		#region Navigator visibility managing

		/// <summary>
		/// Hovering over any part of an unpinned pane expands it at once.
		/// </summary>
		void All_MouseHover(object sender, EventArgs e)
		{
			if (!Pinned)
			{
				MakePaneBig(true);
			}
		}

		private void All_MouseLeave(object sender, EventArgs e)
		{
			CheckMousePosition();
		}

		/// <summary>
		/// When the pointer is outside an unpinned pane, the timer starts if it is not already
		/// running; the collapse happens on a later tick only if the pointer is still outside.
		/// </summary>
		public void CheckMousePosition()
		{
			if (!Pinned)
			{
				bool bIsMouseOutside = !panelAll.ClientRectangle.Contains(panelAll.PointToClient(Control.MousePosition));
				if (bIsMouseOutside)
				{
					if (!timer.Enabled)
					{
						timer.Enabled = true;
						timer.Start();
					}
				}
			}
		}
		/// <summary>
		/// Expanded width, updated through PaneWidth and Pinned.
		/// </summary>
		int m_BigWidth;
		/// <summary>
		/// Collapsed width, fixed in the constructor from the button image and panel margins.
		/// </summary>
		readonly int m_SmallWidth;

		private void MakePaneBig(bool bBig)
		{
			// The runtime type name must match exactly, so the pane resizes only when hosted
			// directly in a plain Panel; any other parent leaves it unchanged.
			if(Parent.GetType().ToString() == "System.Windows.Forms.Panel")
			{
				Parent.SuspendLayout();
				SuspendLayout();
				// Outside full screen, the expanded width is capped at half the main form's width;
				// with 192 and a 300 px form it becomes 150.
				int iLayoutWidth = m_BigWidth;
				if (bBig && !FullScreenGuiCommand.IsfullScreen && iLayoutWidth > Program.MainForm.Width / 2)
				{
					iLayoutWidth = Program.MainForm.Width / 2;
				}
				// The parent panel is resized rather than this control; collapsing also hides the
				// view panel and leaves only the buttons.
				Parent.Width = bBig ? iLayoutWidth : m_SmallWidth;
				viewPanel.Visible = bBig;
				pageSorterBtn.ImageAlign = pageSorterBtn.Text.Length > 0 ? ContentAlignment.MiddleLeft : ContentAlignment.MiddleCenter;
				galleryBtn.ImageAlign = galleryBtn.Text.Length > 0 ? ContentAlignment.MiddleLeft : ContentAlignment.MiddleCenter;
				attachmentsBtn.ImageAlign = attachmentsBtn.Text.Length > 0 ? ContentAlignment.MiddleLeft : ContentAlignment.MiddleCenter;
				// Collapsing stops the timer so it does not keep ticking against a pane that is
				// already narrow.
				if(bBig == false)
				{
					timer.Stop();
				}
				ResumeLayout();
				Parent.ResumeLayout();
				Invalidate(true);
			}
		}
		#endregion
		#region IPointerActionListener Members

		public void OnPointerDown(PointerActionParameters pParameters){}

		public void OnPointerUp(PointerActionParameters pParameters){}

		/// <summary>
		/// Pointer moves over the active view run the outside check, so leaving the pane for the
		/// drawing view starts the collapse timer.
		/// </summary>
		public void OnPointerMove(PointerActionParameters pParameters)
		{
			CheckMousePosition();
		}

		public void OnDoubleClick()
		{
		}
	#endregion

	}
}
