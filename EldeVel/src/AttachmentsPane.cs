/*
 * Shows the attachments of the controller's current Document as rows in a details list view, and
 * lets the user insert, delete, cut, copy, paste, reorder by dragging and open them. Every edit
 * goes through m_Controller.GetDocument() and is followed by FireModelChanged, while
 * UpdateAttachments rebuilds the rows from document.Attachments when they differ. Clipboard
 * exchange uses a FlyObject stored under the "FlyObject" data format, carrying each item's name,
 * display name, type and path. Event handlers are attached once in the Load handler, and the menu
 * handlers use m_Controller without a null check, so SetPresenter has to be called before the user
 * can act.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using EldeVel.Controller;
using EldeVel.Controller.Actions;
using EldeVel.Graphics;
using EldeVel.Model;
using CommonConfiguration;
using EldeVel.Model.Commands;
using EldeVel.Model.Interface;
using EldeVel.Model.Settings;
using EldeVel.Localization;
using EldeVel.Utility;
using EldeVel.View;
using Attachment=EldeVel.Model.Attachment;
using MessageBox=EldeVel.Utility.MessageBox;

namespace EldeVel
{
	/// <summary>
	/// AttachmentsPane - control for attachments list manipulations
	/// </summary>
	public class AttachmentsPane : System.Windows.Forms.UserControl
	{
        #region Controles
        private System.Windows.Forms.ColumnHeader columnName;
		private System.Windows.Forms.Button InsertAttButton;
        /// <summary>
        /// Carries the localized Insert label only while the button's own text is hidden;
        /// ShowInsertButtonText keeps exactly one of the two filled.
        /// </summary>
        private readonly ToolTip m_InsertAttButtonToolTip;
		private System.Windows.Forms.ContextMenu InsertContextMenu;
		private System.Windows.Forms.MenuItem menuItemInsertFileCopy;
		private System.Windows.Forms.MenuItem menuItemInsertHyperlink;
		private System.Windows.Forms.MenuItem menuItemInsertShortCut;
		/// <summary>
		/// Each row is an AttachmentItem wrapping one Attachment, and row order is expected to
		/// match document.Attachments, which the drag-drop reordering relies on.
		/// </summary>
		private System.Windows.Forms.ListView AttachmentView;
		private System.Windows.Forms.ContextMenu AttachmentViewMenu;
		private System.Windows.Forms.MenuItem menuItemDeleteAttachment;
		private System.Windows.Forms.MenuItem menuItemCut;
		private System.Windows.Forms.MenuItem menuItemCopy;
		private System.Windows.Forms.MenuItem menuItemPaste;
		private System.Windows.Forms.ColumnHeader columnNote;
		private System.ComponentModel.Container components;
		#endregion

		// Reference to the Mainform, used for repainting etc.
		public MainForm m_pForm;
		/// <summary>
		/// Filled only by Cut, with the BLOB attachments it removed; cleared at the start of each
		/// Cut and by every successful clipboard write in Copy.
		/// </summary>
		readonly List<Attachment> cuttedObjects;
        /// <summary>
        /// Stays null until SetPresenter; UpdateAttachments checks for null, but the other handlers
        /// dereference it directly.
        /// </summary>
        protected IController m_Controller;
        private System.Windows.Forms.SplitContainer splitContainer1;
		/// <summary>
		/// Constructor
		/// </summary>
		public AttachmentsPane()
		{
			// Must run before SetLocalization, which writes to the controls created here.
			InitializeComponent();
			if (!DesignMode)
			{
				RTLUtility.SetRightToLeft(this);

                // Created before SetLocalization because that method sets this tooltip's text.
                m_InsertAttButtonToolTip = new ToolTip();
                cuttedObjects = new List<Attachment>();
                SetLocalization();
                m_Controller = null;
            }
		}

		/// <summary>
		///	Setting presenter
		/// </summary>
		public void SetPresenter(IController pController)
		{
			// Only stores the controller; the list is not refreshed until UpdateAttachments is
			// called.
			m_Controller = pController;
		}

		/// <summary>
		///	Update attachments
		/// </summary>
		public void UpdateAttachments()
		{
			// With no controller or no document, the rows are left exactly as they are.
			if(m_Controller != null)
			{
				Document document = m_Controller.GetDocument();
				if(null != document)
				{
					// Check if we need to update the View
					bool updateAttachs = false;
					// A count mismatch alone is enough to force a rebuild.
					if (document.Attachments.Count != AttachmentView.Items.Count)
					{
						updateAttachs = true;
					}
					else
					{
                        // With equal counts, a rebuild happens only if some row's attachment is no
                        // longer in the document; a pure reordering, such as view [B,A] against
                        // document [A,B], passes this check unchanged.
                        foreach (AttachmentItem item in AttachmentView.Items)
						{
                            if (!document.Attachments.Contains(item.Attachment))
							{
								updateAttachs = true;
								break;
							}
						}
					}
					if (updateAttachs)
					{
						// BeginUpdate suppresses repainting during the rebuild; the finally block
						// makes sure EndUpdate runs even if creating a row throws.
						AttachmentView.BeginUpdate();
                        try
					    {
                            // Rows are recreated from scratch in document order, so the view order
                            // again matches the model.
                            AttachmentView.Items.Clear();
						    foreach (Attachment att in document.Attachments)
						    {
                                AttachmentView.Items.Add(new AttachmentItem(att));
						    }
						}
						finally
						{
							AttachmentView.EndUpdate();
						}
					}
				}
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) 
			{
				components.Dispose();
			}
			
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() 
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AttachmentsPane));
			this.AttachmentView = new System.Windows.Forms.ListView();
			this.columnName = new System.Windows.Forms.ColumnHeader();
			this.columnNote = new System.Windows.Forms.ColumnHeader();
			this.AttachmentViewMenu = new System.Windows.Forms.ContextMenu();
			this.menuItemCut = new System.Windows.Forms.MenuItem();
			this.menuItemCopy = new System.Windows.Forms.MenuItem();
			this.menuItemPaste = new System.Windows.Forms.MenuItem();
			this.menuItemDeleteAttachment = new System.Windows.Forms.MenuItem();
			this.InsertAttButton = new System.Windows.Forms.Button();
			this.InsertContextMenu = new System.Windows.Forms.ContextMenu();
			this.menuItemInsertFileCopy = new System.Windows.Forms.MenuItem();
			this.menuItemInsertHyperlink = new System.Windows.Forms.MenuItem();
			this.menuItemInsertShortCut = new System.Windows.Forms.MenuItem();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // AttachmentView
            // 
            this.AttachmentView.AllowDrop = true;
            this.AttachmentView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnName,
            this.columnNote});
            this.AttachmentView.ContextMenu = this.AttachmentViewMenu;
            this.AttachmentView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.AttachmentView.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.AttachmentView.FullRowSelect = true;
            this.AttachmentView.GridLines = true;
            this.AttachmentView.HideSelection = false;
            this.AttachmentView.Location = new System.Drawing.Point(0, 0);
            this.AttachmentView.Name = "AttachmentView";
            this.AttachmentView.Size = new System.Drawing.Size(744, 405);
            this.AttachmentView.TabIndex = 0;
            this.AttachmentView.UseCompatibleStateImageBehavior = false;
            this.AttachmentView.View = System.Windows.Forms.View.Details;
            // 
            // columnName
            // 
            this.columnName.Text = "Name";
            this.columnName.Width = 142;
            // 
            // columnNote
            // 
            this.columnNote.Text = "Note";
            this.columnNote.Width = 1070;
            // 
            // AttachmentViewMenu
            // 
            this.AttachmentViewMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemCut,
            this.menuItemCopy,
            this.menuItemPaste,
            this.menuItemDeleteAttachment});
            // 
            // menuItemCut
            // 
            this.menuItemCut.Index = 0;
            this.menuItemCut.Text = "Cut";
            // 
            // menuItemCopy
            // 
            this.menuItemCopy.Index = 1;
            this.menuItemCopy.Text = "Copy";
            // 
            // menuItemPaste
            // 
            this.menuItemPaste.Index = 2;
            this.menuItemPaste.Text = "Paste";
            // 
            // menuItemDeleteAttachment
            // 
            this.menuItemDeleteAttachment.Index = 3;
            this.menuItemDeleteAttachment.Text = "Delete";
            // 
            // InsertAttButton
            // 
            this.InsertAttButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.InsertAttButton.Image = ((System.Drawing.Image)(resources.GetObject("InsertAttButton.Image")));
            this.InsertAttButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.InsertAttButton.Location = new System.Drawing.Point(3, 4);
            this.InsertAttButton.Name = "InsertAttButton";
            this.InsertAttButton.Size = new System.Drawing.Size(88, 30);
            this.InsertAttButton.TabIndex = 1;
            this.InsertAttButton.Text = "Insert";
            // 
            // InsertContextMenu
            // 
            this.InsertContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemInsertFileCopy,
            this.menuItemInsertHyperlink,
            this.menuItemInsertShortCut});
            // 
            // menuItemInsertFileCopy
            // 
            this.menuItemInsertFileCopy.Index = 0;
            this.menuItemInsertFileCopy.Text = "Insert Copy of file";
            // 
            // menuItemInsertHyperlink
            // 
            this.menuItemInsertHyperlink.Index = 1;
            this.menuItemInsertHyperlink.Text = "Insert Hyperlink";
            // 
            // menuItemInsertShortCut
            // 
            this.menuItemInsertShortCut.Index = 2;
            this.menuItemInsertShortCut.Text = "Insert ShortCut to file";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.AttachmentView);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.InsertAttButton);
            this.splitContainer1.Size = new System.Drawing.Size(744, 446);
            this.splitContainer1.SplitterDistance = 405;
            this.splitContainer1.TabIndex = 2;
            // 
            // AttachmentsPane
            // 
            this.Controls.Add(this.splitContainer1);
            this.Name = "AttachmentsPane";
            this.Size = new System.Drawing.Size(744, 446);
            this.Load += new System.EventHandler(this.AttachmentsPane_Load);
            this.Resize += new System.EventHandler(this.AttachmentView_Resize);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		#region private methods

        private void SetLocalization()
        {
            // Columns[0] and Columns[1] are columnName and columnNote, in the order they were
            // added; most texts pass through Locale.RemoveAmps, while the Note column and the
            // three insert items use the raw strings.
            AttachmentView.Columns[0].Text = Locale.RemoveAmps(Locale.Name);
            AttachmentView.Columns[1].Text = Locale.Note;
            InsertAttButton.Text =  Locale.RemoveAmps(Locale.Insert);
            menuItemDeleteAttachment.Text = Locale.RemoveAmps(Locale.Delete);
            menuItemInsertFileCopy.Text = Locale.InsertFileCopy;
            menuItemInsertHyperlink.Text = Locale.InsertHyperlink;
            menuItemInsertShortCut.Text =  Locale.InsertShortcut;
            menuItemCut.Text = Locale.RemoveAmps(Locale.Cut);
            menuItemCopy.Text = Locale.RemoveAmps(Locale.Copy);
            menuItemPaste.Text = Locale.RemoveAmps(Locale.Paste);
            // Starts with the label both on the button and in the tooltip; CheckInsertButtonWidth
            // later decides which of the two keeps it.
            m_InsertAttButtonToolTip.SetToolTip(InsertAttButton, Locale.RemoveAmps(Locale.Insert));
        }

        private void InsertAttButton_Click(object sender, System.EventArgs e)
		{
		    // Right-to-left handling is applied to the menu each time before it is shown.
		    RTLUtility.SetRightToLeft(InsertContextMenu);
			// The point (0, button height) is the button's bottom-left corner in its own
			// coordinates, so the menu opens just below it.
			InsertContextMenu.Show(InsertAttButton, new System.Drawing.Point(0, InsertAttButton.Size.Height));
        }

	    /// <summary>
	    /// Insert button width
	    /// </summary>
	    public void CheckInsertButtonWidth()
	    {
	        // Caps the button at 88 pixels, or at the pane width when the pane is narrower; for
	        // example a 60 pixel pane gives a 60 pixel button.
	        InsertAttButton.Width = Width < 88 ? Width : 88;

	        SizeF size;
	        using (System.Drawing.Graphics g = CreateGraphics())
	        {
                // Measures the label in the button's own font, so the fit test below matches what
                // would actually be drawn.
                size = g.MeasureString(Locale.RemoveAmps(Locale.Insert), InsertAttButton.Font);
	        }

	        // The text fits only within the width left after the image and a 20 pixel margin; an
	        // 88 pixel button with a 24 pixel image leaves 44 pixels, so a 50 pixel label hides
	        // the text and moves it to the tooltip.
	        if (size.Width > InsertAttButton.Width - InsertAttButton.Image.Width - 20)
	        {
	            ShowInsertButtonText(false);
	        }
	        else
	        {
	            ShowInsertButtonText(true);
	        }
	    }

	    private void ShowInsertButtonText(bool bShow)
	    {
	        if (bShow)
	        {
                InsertAttButton.Text = Locale.RemoveAmps(Locale.Insert);
	            m_InsertAttButtonToolTip.SetToolTip(InsertAttButton, "");
	        }
	        else
	        {
	            InsertAttButton.Text = "";
                m_InsertAttButtonToolTip.SetToolTip(InsertAttButton, Locale.RemoveAmps(Locale.Insert));
	        }
	    }

	    private void menuItemInsertFileCopy_Click(object sender, System.EventArgs e)
		{
			// Lets the user pick exactly one existing file, with a single all-files filter.
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.CheckFileExists = true;
			dlg.Multiselect	= false;
			dlg.ShowReadOnly = false;
            dlg.Title = Locale.InsertFileCopy;
            dlg.Filter = Locale.Ttypeall + "|*.*";
			// Starts in the last folder remembered in the configuration, falling back to the
			// application directory when that setting is null or empty.
			IEBProperties properties = EBConfigManager.Instance().GetProperties();
            dlg.InitialDirectory = properties.AttachDirectory;
            if (string.IsNullOrEmpty(dlg.InitialDirectory))
            {
                dlg.InitialDirectory = Configuration.GlobalSettings.GetEldevelDirectory();
            }

		    // Page media is paused while the modal dialog is open; the finally block resumes it
		    // even if adding the file throws.
		    m_Controller.StopCurPageMedia();
		    try
		    {
			    if (dlg.ShowDialog() == DialogResult.OK)
				{
	                // Remembers the chosen file's folder so the next insert dialog opens there.
	                properties.AttachDirectory = Path.GetDirectoryName(dlg.FileName);
					EBConfigManager.Instance().SetProperties(properties);

					// The document receives only the path; unlike the shortcut insert, no
					// duplicate check is made here.
					m_Controller.GetDocument().AddAttachment(dlg.FileName);
					UpdateAttachments();
					m_Controller.FireModelChanged(null);
				}
		    }
		    finally
		    {
			    m_Controller.ResumeCurPageMedia();
		    }
        }

		private void menuItemInsertHyperlink_Click(object sender, System.EventArgs e)
		{
			// Only one URL input form exists at a time; a second request brings the open one to
			// the front instead.
			InputURL input = TopMostFormManager.Instance.GetActiveFromType<InputURL>();
			if (input != null)
			{
				input.Activate();
				return;
			}

			input = new InputURL();
			TopMostFormManager.Instance.RegisterForm(input);
			// Media is paused against this form's handle, and the Closing handler resumes it with
			// the same handle.
			m_Controller.StopCurPageMedia(input.Handle);

            // The form is shown modelessly, so the result is handled on Closing; media resumes
            // whatever the result, and insertion happens only on OK.
            input.Closing += (o, args) =>
            {
                m_Controller.ResumeCurPageMedia(input.Handle);
                if (input.DialogResult == DialogResult.OK)
                {
                    InsertHyperlink(input);
                }
            };

			input.Show();
		}

         private void InsertHyperlink(InputURL input)
		{
			if (input.URL != "" && input.URL != "http://")
			{
				// For Url attachments, Name holds the address and DisplayName holds the label
				// shown for it.
				Attachment attachment = new Attachment();
				attachment.Name = input.URL;
				attachment.DisplayName = input.DisplayName;

				attachment.AttachmentType = AttachmentType.Url;
				m_Controller.GetDocument().AddAttachment(attachment);
				m_Controller.FireModelChanged(null);
                UpdateAttachments();
			}
		}

		private void menuItemInsertShortCut_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.CheckFileExists = true;
			dlg.Multiselect	= false;
			dlg.Title = Locale.InsertShortcut;
            dlg.Filter = Locale.Ttypeall + "|*.*";
            IEBProperties properties = EBConfigManager.Instance().GetProperties();
            dlg.InitialDirectory = properties.AttachDirectory;
			// Same folder memory as the file-copy insert, here falling back only when the stored
			// folder is an empty string.
			if (dlg.InitialDirectory == "")
            {
			    dlg.InitialDirectory = Configuration.GlobalSettings.GetEldevelDirectory();
			}

		    m_Controller.StopCurPageMedia();
		    if (dlg.ShowDialog() == DialogResult.OK)
			{
                properties.AttachDirectory = Path.GetDirectoryName(dlg.FileName);
				EBConfigManager.Instance().SetProperties(properties);
                // Duplicates are detected by full path against existing LocalFile rows, with a
                // warning shown to the user.
                if (!AttachNameExist(dlg.FileName, true))
				{
					// Keeps the text after the last backslash, so "C:\docs\a.pdf" becomes the name
					// "a.pdf" while Path keeps the full path.
					string filename = dlg.FileName.Remove(0,dlg.FileName.LastIndexOf('\\')+1);
					string pathname = dlg.FileName;

					Attachment attachment = new Attachment();
					attachment.Name = filename;
					attachment.Path = pathname;
					attachment.AttachmentType = AttachmentType.LocalFile;

					m_Controller.GetDocument().AddAttachment(attachment);
					m_Controller.FireModelChanged(null);
	                UpdateAttachments();
				}
			}

		    m_Controller.ResumeCurPageMedia();
        }

		//Checking if attachment shortcut to file with name == name already exist.
		private bool AttachNameExist(string name, bool bShowWarning)
		{
			// Compares against the view's rows rather than the document, so the rows should be
			// current; the key is DisplayName for Url rows (Name when DisplayName is empty), Path
			// for LocalFile rows and Name for all others, using exact string equality, and the
			// first match returns true.
			for(int i = 0 ; i < AttachmentView.Items.Count; i++)
			{
                AttachmentItem anItem = AttachmentView.Items[i] as AttachmentItem;
				string objName;
				if (anItem.Attachment.AttachmentType == AttachmentType.Url)
				{
					if (anItem.Attachment.DisplayName == "")
					{
						objName = anItem.Attachment.Name;
					}
					else
					{
						objName = anItem.Attachment.DisplayName;
					}
				}
				else if (anItem.Attachment.AttachmentType == AttachmentType.LocalFile)
				{
					objName = anItem.Attachment.Path;
				}
				else
				{
					objName = anItem.Attachment.Name;
				}
                if (objName == name)
                {
                    if (bShowWarning)
                    {
                        MessageBox.ShowOKError(Locale.SuchNameAlreadyExist);
                    }
                    return true;
                }
			}
			return false;
		}

		private void menuItemDeleteAttachment_Click(object sender, System.EventArgs e)
		{
			Document document = m_Controller.GetDocument();
			if(null != document)
			{
				bool updateAttachs = false;
                // Each selected attachment is removed only after its links are handled; declining
                // the prompt ends the loop, while an exception on one item is reported and the
                // loop moves on to the next.
                foreach (AttachmentItem anItem in AttachmentView.SelectedItems)
				{
                    try
                    {
                        if (!DeleteLinksToAttachment(anItem.Attachment))
                        {
                            break;
                        }

                        document.RemoveAttachment(anItem.Attachment);
                        // The row is removed directly here instead of through UpdateAttachments.
                        AttachmentView.Items.Remove(anItem);
                        updateAttachs = true;
                    }
                    catch (Exception ex)
                    {
                        ExceptionService.Instance.HandleException("TODO: change message here", ex);
                    }
                }
			    if (updateAttachs)
				{
					// The navigator and active view are refreshed once after all removals; m_pForm
					// must have been set by the owner.
					m_pForm.Navigator.FullUpdateNavigator(true);
					m_Controller.ActiveView.UpdateView();
					m_Controller.FireModelChanged(null);
				}
			}
		}

		/// <summary>
		/// Returns true when the attachment has no links or the user agreed and its links were
		/// deleted, and false only when the user declined.
		/// </summary>
		private bool DeleteLinksToAttachment(Attachment attachment)
		{
			Document document = m_Controller.GetDocument();
			if (document.HasLinksToAttachment(attachment))
			{
                if (MessageBox.ShowYesNoWarning(Locale.WDeleteAttachment) != DialogResult.Yes)
				{
					return false;
				}
				document.DeleteLinksToAttachment(attachment);
			}
			return true;
		}

		private void menuItemCut_Click(object sender, System.EventArgs e)
		{
			// The whole selection is put on the clipboard before anything is removed, so a paste
			// can recreate it.
			Copy();
			Document document = m_Controller.GetDocument();
			if(null != document)
			{
				bool updateAttachs = false;

				cuttedObjects.Clear();
                foreach (AttachmentItem anItem in AttachmentView.SelectedItems)
				{
					if (anItem != null)
					{
                        // Declining the link-removal prompt stops the loop at once. Selected items not
                        // yet handled stay in the document.
                        if (!DeleteLinksToAttachment(anItem.Attachment))
                        {
                            break;
                        }

						document.RemoveAttachment(anItem.Attachment);
 						// Only BLOB attachments are remembered in cuttedObjects.
 						if (anItem.Attachment.AttachmentType == AttachmentType.BLOB)
						{
							cuttedObjects.Add(anItem.Attachment);
						}
						// The rows are rebuilt after each removal.
						UpdateAttachments();
						updateAttachs = true;
					}
				}
				if (updateAttachs)
				{
					m_pForm.Navigator.FullUpdateNavigator(true);
					m_Controller.ActiveView.UpdateView();
					m_Controller.FireModelChanged(null);
				}
			}
		}

		private void menuItemCopy_Click(object sender, System.EventArgs e)
		{
			Copy();
		}

		private void Copy()
		{
            DataObject flyDataObject = new DataObject();
			FlyObject flyObject = new FlyObject();
			// One FlyObjectItem is built per selected row, in selection order.
			for(int i = 0; i < AttachmentView.SelectedItems.Count; i++)
			{
				AttachmentItem anItem = (AttachmentItem)AttachmentView.SelectedItems[i];
				FlyObjectItem item = new FlyObjectItem();
				item.Name = anItem.Attachment.Name;
				item.DisplayName = anItem.Attachment.DisplayName;
				item.Type = anItem.Attachment.AttachmentType;
				// BLOB items carry their BLOB source name as Path; the other types carry
				// Attachment.Path.
				if(anItem.Attachment.AttachmentType == AttachmentType.BLOB)
				{
				    item.Path = anItem.Attachment.Source.GetBLOBName();
				}
				else
				{
				    item.Path = anItem.Attachment.Path;
				}
				flyObject.Add(item);
			}

			// "FlyObject" is the data format name that Paste and the context-menu Popup look for.
			flyDataObject.SetData("FlyObject", flyObject);
			try
			{
				// If writing to the clipboard fails, the error goes to ExceptionService and
				// cuttedObjects is left unchanged.
				Clipboard.SetDataObject(flyDataObject);
				cuttedObjects.Clear();
			}
			catch (Exception ex)
			{
                ExceptionService.Instance.HandleException("Message", ex);
			}
		}

		private void menuItemPaste_Click(object sender, System.EventArgs e)
		{
			IDataObject dataObject = Clipboard.GetDataObject();
			FlyObject flyObject = dataObject.GetData("FlyObject") as FlyObject;
			if (flyObject != null)
			{
				try
				{
					// A fresh Document is fetched for each item, and each type is rebuilt into a
					// new Attachment.
					for (int i = 0 ; i < flyObject.Count; i++)
					{
						Attachment attach;
						FlyObjectItem item = (FlyObjectItem)flyObject[i];
						Document document = m_Controller.GetDocument();
						switch(item.Type)
						{
							case AttachmentType.BLOB:
								{
								    // Appends "_copy" before the extension until no row matches,
								    // so "a.pdf" becomes "a_copy.pdf" and then "a_copy_copy.pdf";
								    // UpdateAttachments after each BLOB add keeps the rows current
								    // for the next check.
								    while (AttachNameExist(item.Name, false))
								    {
								        item.Name = Path.GetFileNameWithoutExtension(item.Name) +
								                    "_copy" + Path.GetExtension(item.Name);
                                    }
                                    // A new BLOB source is obtained from the copied BLOB name
                                    // stored in item.Path.
                                    attach = new Attachment(BLOBSourceManager.GetBlobSource(item.Path, true));
									attach.Name = Path.GetFileName(item.Name);
                                    // The display name is the part of the BLOB name after its last
                                    // backslash.
                                    attach.DisplayName = attach.Source.GetBLOBName().Remove(0, attach.Source.GetBLOBName().LastIndexOf('\\') + 1);
									attach.AttachmentType = AttachmentType.BLOB;
									document.AddAttachment(attach);
									UpdateAttachments();
									m_Controller.FireModelChanged(null);
								}
								break;
							case AttachmentType.LocalFile:
                                // A LocalFile whose path is already listed is skipped with a
                                // warning, and the loop continues with the next item.
                                if (this.AttachNameExist(item.Path, true))
								{
									continue;
								}
								attach = new Attachment();
								attach.Name = item.Name;
								attach.Path = item.Path;
								attach.AttachmentType = AttachmentType.LocalFile;
								document.AddAttachment(attach);
								m_Controller.FireModelChanged(null);
								break;
							// Url items are added without a duplicate check.
							case AttachmentType.Url:
								attach = new Attachment();
								attach.Name = item.Name;
								attach.DisplayName = item.DisplayName;
								attach.AttachmentType = AttachmentType.Url;
								document.AddAttachment(attach);
								m_Controller.FireModelChanged(null);
								break;
						}
					}
				}
				catch(Exception ex)
				{
                    ExceptionService.Instance.HandleException("TODO: change message here", ex);
				}
				UpdateAttachments();
			}
		}

		private void AttachmentViewMenu_Popup(object sender, System.EventArgs e)
		{
            // Delete, copy and cut are enabled only when at least one row is selected.
            if (AttachmentView.SelectedItems.Count > 0)
			{
				menuItemDeleteAttachment.Enabled = true;
				menuItemCopy.Enabled = true;
				menuItemCut.Enabled = true;
			}
			else
			{
				menuItemDeleteAttachment.Enabled = false;
				menuItemCopy.Enabled = false;
				menuItemCut.Enabled = false;
			}
			IDataObject dataObject = Clipboard.GetDataObject();
			// Paste is enabled only when the clipboard holds the "FlyObject" format.
			menuItemPaste.Enabled = dataObject.GetDataPresent("FlyObject");
		}

		private void AttachmentView_AfterLabelEdit(object sender,  LabelEditEventArgs e)
		{
            AttachmentItem selectedItem = AttachmentView.Items[e.Item] as AttachmentItem;
			if(null != selectedItem)
			{
				// Writes the edited label to both the attachment's Name and the row text, so model
				// and view agree.
				selectedItem.Attachment.Name = e.Label;
				selectedItem.Text = e.Label;
			}
		}

		private void AttachmentView_ItemDrag(object sender, ItemDragEventArgs e)
		{
			// The dragged row itself becomes the drag data, which DragOver and DragDrop read back
			// by its type name.
			DoDragDrop(e.Item, DragDropEffects.All);
		}

		private void AttachmentView_DoubleClick(object sender, System.EventArgs e)
		{
            AttachmentItem selectedItem = AttachmentView.SelectedItems[0] as AttachmentItem;
			if(null == selectedItem || selectedItem.Attachment == null)
			{
				return;
			}
			switch(selectedItem.Attachment.AttachmentType)
			{
				case AttachmentType.BLOB:
					try
					{
                        // Marks the BLOB's file read-only before opening it; a failure to set the
                        // attribute is reported, but opening still goes ahead.
                        string strName = selectedItem.Attachment.Source.GetBLOBName();
                        FileAttributes fileAttributes = File.GetAttributes(strName);
                        if ((fileAttributes & FileAttributes.ReadOnly) == 0)
                        {
                            try
                            {
                                File.SetAttributes(strName, fileAttributes | FileAttributes.ReadOnly);
                            }
                            catch (Exception ex)
                            {
                                ExceptionService.Instance.HandleException("Cannot set ReadOnly attribute.", ex);
                            }
                        }

                        // UseShellExecute opens the file with its associated application, and
                        // ErrorDialog lets the system report a launch failure.
                        Process.Start(new ProcessStartInfo
                        {
                            ErrorDialog = true,
                            FileName = selectedItem.Attachment.Source.GetBLOBName(),
                            UseShellExecute = true
                        });
					}
					catch(Exception ex)
					{
                        ExceptionService.Instance.HandleException("TODO: change message here", ex);
                        // Any failure in this branch is shown to the user as a file-not-found
                        // message naming the attachment.
                        MessageBox.ShowOKError(string.Format("{0} {1}", Locale.LinkedFileIsNotFound, selectedItem.Attachment.Name));
					}
					break;
				case AttachmentType.LocalFile:
					try
					{
						// A missing file is reported and nothing is launched.
						if (!File.Exists(selectedItem.Attachment.Path))
						{
                            MessageBox.ShowOKError(string.Format("{0} {1}", Locale.LinkedFileIsNotFound, selectedItem.Attachment.Path));
							return;
						}
                        Process.Start(new ProcessStartInfo
                        {
                            ErrorDialog = true,
                            FileName = selectedItem.Attachment.Path,
                            UseShellExecute = true
                        });
                    }
					catch(Exception ex)
                  	{
                        ExceptionService.Instance.HandleException("TODO: change message here", ex);
                        MessageBox.ShowOKError(string.Format("{0} {1}", Locale.LinkedFileIsNotFound, selectedItem.Attachment.Path));
                  	}
					break;
				case AttachmentType.Url:
					try
					{
						Uri uri;
						// Only addresses that TryGetWebUri accepts are opened, using their
						// absolute form.
						if (!TryGetWebUri(selectedItem.Attachment.Name, out uri))
						{
							ShowInvalidUrlError(selectedItem.Attachment.Name);
							return;
						}
						Process.Start(uri.AbsoluteUri);
					}
					catch(Exception ex)
					{
                        ExceptionService.Instance.HandleException("TODO: change message here", ex);
                        ShowInvalidUrlError(selectedItem.Attachment.Name);
					}
					break;
			}
		}

		private static bool TryGetWebUri(string name, out Uri uri)
		{
			if (string.IsNullOrEmpty(name))
			{
				uri = null;
				return false;
			}
			if (!Uri.TryCreate(name, UriKind.Absolute, out uri) &&
			    !Uri.TryCreate("http://" + name, UriKind.Absolute, out uri))
			{
				return false;
			}
			// Only http, https, ftp and mailto schemes are accepted; text that parses as a file
			// URI, such as "c:\a", is rejected.
			return uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps ||
			       uri.Scheme == Uri.UriSchemeFtp || uri.Scheme == Uri.UriSchemeMailto;
		}

		private static void ShowInvalidUrlError(string name)
		{
			// Both the message and the offending text go through RTLUtility.StringReplaceLRM and
			// are shown on two lines.
			string msg = RTLUtility.StringReplaceLRM(Locale.Ninvalidurl);
			string fileName = RTLUtility.StringReplaceLRM(name);
			MessageBox.ShowOKError(string.Format("{0}\n{1}", msg, fileName));
		}

		private void AttachmentView_DragOver(object sender, DragEventArgs e)
		{
            // The drop effect is set only when the dragged data is an AttachmentItem; for any
            // other data Effect is left untouched.
            AttachmentItem amItem = e.Data.GetData(typeof(AttachmentItem).ToString(), true) as AttachmentItem;
            if (null != amItem)
			{
                e.Effect = DragDropEffects.All;
			}
		}

		private void AttachmentView_DragDrop(object sender, DragEventArgs e)
		{
            AttachmentItem amItem = e.Data.GetData(typeof(AttachmentItem).ToString(), true) as AttachmentItem;
            if (null != amItem)
			{
				e.Effect = DragDropEffects.All;
				// The drop point arrives in screen coordinates and is converted to list
				// coordinates to find the row under the cursor.
				Point positionInBox = AttachmentView.PointToClient(new Point(e.X,e.Y));
                ListViewItem insertItem = AttachmentView.GetItemAt(positionInBox.X, positionInBox.Y);
                int insertIndex = AttachmentView.Items.IndexOf(insertItem);
                int movingIndex = AttachmentView.Items.IndexOf(amItem);

                // Dropping on empty space gives a null row and index -1, so nothing moves.
                if (movingIndex != insertIndex && insertIndex != -1)
				{
					Document document = m_Controller.GetDocument();
					// update view
                    AttachmentView.Items.RemoveAt(movingIndex);
                    AttachmentView.Items.Insert(insertIndex, amItem);
					// update model
					List<Attachment> attachments = new List<Attachment>(document.Attachments);
					attachments.RemoveAt( movingIndex );
                    attachments.Insert(insertIndex, amItem.Attachment);

					// The reordered copy replaces the document's list as a whole.
					document.Attachments = new List<Attachment>(attachments);

					m_Controller.FireModelChanged(null);
				}
			}
		}

		#endregion

        private void AttachmentView_Resize(object sender, EventArgs e)
		{
			AttachmentView.Scrollable = false;
			// Splits the pane width 60/40 with 4 pixels taken from the note column; a 500 pixel
			// pane gives 300 and 196.
			columnName.Width = (int)(Width*0.6);
			columnNote.Width = (int)(Width*0.4) - 4;
			AttachmentView.Scrollable = true;
		}

		private void AttachmentView_MouseLeave(object sender, EventArgs e)
		{
			// Raises the pane's own MouseLeave only when the cursor has left the whole pane, not
			// when it merely moves from the list onto the Insert button.
			if(!ClientRectangle.Contains(PointToClient(Control.MousePosition)))
				OnMouseLeave(e);
        }

        #region Navigation Pane Current Cursor Bug Frix
        private void AttachmentView_Click(object sender, EventArgs e)
        {
            // The pane three levels above this control is marked active when it is a
            // NavigationPane.
            if (Parent.Parent.Parent is NavigationPane)
            {
                ((NavigationPane)Parent.Parent.Parent).IsActive = true;
            }
        }
        #endregion //Navigation Pane Current Cursor Bug Frix

        public ListView.SelectedListViewItemCollection SelectedItems
        {
            // Exposes the list's live selection collection, not a snapshot.
            get { return AttachmentView.SelectedItems; }
        }

        bool isLoaded = false;
        private void AttachmentsPane_Load(object sender, EventArgs e)
        {
            // Guards against subscribing every handler a second time if Load is raised again.
            if (isLoaded) return;

            AttachmentView.AfterLabelEdit += AttachmentView_AfterLabelEdit;
            AttachmentView.DoubleClick += AttachmentView_DoubleClick;
            AttachmentView.DragDrop += AttachmentView_DragDrop;
            AttachmentView.ItemDrag += AttachmentView_ItemDrag;
            AttachmentView.DragOver += AttachmentView_DragOver;
            AttachmentView.MouseLeave += AttachmentView_MouseLeave;
            AttachmentView.Click += AttachmentView_Click;
            AttachmentViewMenu.Popup += AttachmentViewMenu_Popup;
            menuItemCopy.Click += menuItemCopy_Click;
            menuItemCut.Click += menuItemCut_Click;
            menuItemPaste.Click += menuItemPaste_Click;
            menuItemInsertShortCut.Click += menuItemInsertShortCut_Click;
            menuItemInsertHyperlink.Click += menuItemInsertHyperlink_Click;
            menuItemInsertFileCopy.Click += menuItemInsertFileCopy_Click;
            InsertAttButton.Click += InsertAttButton_Click;
            menuItemDeleteAttachment.Click += menuItemDeleteAttachment_Click;
            isLoaded = true;
        }
    }
}
