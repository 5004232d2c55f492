/*
 * Owner-drawn list box that shows ImageItem thumbnails with captions, a selection frame, an
 * optional menu marker, an optional view rectangle and optional 1-based index numbers, each
 * centred on the control's width. Mouse handling shares state across events. OnMouseDown records
 * the drag source index or a pending menu request. OnMouseMove starts the drag. OnDragOver draws
 * an insertion line and scrolls. OnDragDrop moves the item and raises PageExchanged. OnMouseUp
 * clears the drag state, counts releases against a double-click timer to raise
 * PagePropertiesCalled, and opens the ContextMenu. Selection changes scroll the selected item into
 * view through Win32 scroll messages.
 */
using System;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;
using System.Drawing;

using System.Runtime.InteropServices;

using System.Drawing.Drawing2D;

using EldeVel.Model;
using EldeVel.Model.Dialogs;

using EldeVel.Utility;
using EldeVel.Localization;
using EldeVel.Configuration; 

using Win32Interop;

using EldeVel.View.Interface; 

namespace EldeVel
{
	public class ImageListBox : ListBox
	{
		/// <summary>
		/// Created in InitializeComponent and disposed in Dispose.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Radius in pixels around the marker centre; a press and release whose straight-line
		/// distance from that centre is at most this value count as a menu click.
		/// </summary>
		protected int MENUREGION = GlobalSettings.MarkerROI;
		/// <summary>
		/// Set by OnMouseDown when the press lands in the marker region; OnMouseUp consumes it and
		/// opens the menu at m_menuPt only if the release is also in the region.
		/// </summary>
		protected bool m_WantShowMenu = false;
		protected Point m_menuPt = new Point();
		public delegate void CallPageProperties();
		/// <summary>
		/// Raised by OnMouseUp on a second release before the timer ticks, with the same index
		/// still selected.
		/// </summary>
		private CallPageProperties m_onDoubleClickEventHandler;
		public event CallPageProperties PagePropertiesCalled
		{
			add
			{
				m_onDoubleClickEventHandler += new CallPageProperties(value);
			}
			remove
			{
				m_onDoubleClickEventHandler -= new CallPageProperties(value);
			}
		}

		public delegate void ExchangePage(int oldIndex,int newIndex);
		/// <summary>
		/// Raised by OnDragDrop with the drag source index and the drop index after the item has
		/// been moved.
		/// </summary>
		private ExchangePage m_ExchangePageEventHandler;
		public event ExchangePage PageExchanged
		{
			add
			{
				m_ExchangePageEventHandler += new ExchangePage(value);
			}
			remove
			{
				m_ExchangePageEventHandler -= new ExchangePage(value);
			}
		}

		private int m_DrawXOffset = GlobalSettings.PageOffsetX;
		private int m_DrawYOffset = GlobalSettings.PageOffsetY;
		#region menu function
		/// <summary>
		/// Last index seen by ImageListBox_SelectedIndexChanged; the SelectedIndex getter compares
		/// against it.
		/// </summary>
		private int m_CurSelectedIndex = -1;
		/// <summary>
		/// Number of mouse releases in the current double-click window. It is reset by the timer
		/// tick, by a completed double click and by any selection change.
		/// </summary>
		private int counter;
		/// <summary>
		/// Its interval is the system double-click time, so a tick ends the window in which a
		/// second release counts.
		/// </summary>
		private System.Windows.Forms.Timer dbclickTimer;
		#endregion
		/// <summary>
		/// Used only to place the menu marker and the index number relative to the item centre, not
		/// to size the drawn image.
		/// </summary>
		protected int m_ImageWidth = 32;
		protected bool m_Drag = false;
		//add drag function
		protected int m_DragBeginIntex = -1;

		/// <summary>
		/// Index selected at the first release; a second release counts as a double click only if
		/// the selection is still this index.
		/// </summary>
		protected int m_DBClickIndex = -1;
		protected int m_DropIndex = -1;

		protected bool m_ShowMenuIcon = false;
		protected Image m_MenuMarker = null;
		protected bool m_LikeHasText = false;
		protected bool m_ShowIndexes = false;

		protected Rectangle m_Rectangle;
		protected bool m_useViewRectangle = false;
		protected bool m_CanDragDrop = false;
		protected bool m_EraseBack = false;

		/// <summary>
		/// Item where the last insertion line was drawn and whether it was on its top edge, so
		/// UpdateInsertionLine can paint over it before drawing the next.
		/// </summary>
		private int m_nOldDragIndex = -1;
		private bool m_bOldLineTop = true;

		protected bool m_UseOffset = false;

		/// <summary>
		/// Sets variable-height owner drawing with double-buffered user painting, so OnPaint draws
		/// every item through OnDrawItem.
		/// </summary>
		public ImageListBox()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			//set value
			ItemHeight=64;
			// Default 64 by 64 view rectangle at the image origin; it stays hidden until
			// UseViewRectangle is set.
			ViewRectangle = new Rectangle(0, 0, 64, 64);
			UseViewRectangle = false;

			// OwnerDrawVariable makes the list ask OnMeasureItem for each item's size.
			this.DrawMode= DrawMode.OwnerDrawVariable;
			this.BackColor = SystemColors.Control;
			this.AllowDrop =true;
			this.CanDragDrop = false;
			this.m_ShowIndexes = false;
			this.m_UseOffset = false;
			Items.Clear();				
			ShowMenuIcon = true;
			this.EraseBackground = true;

			#region set init variable

			try
			{
				// The marker icon is loaded from an embedded resource located through Document's
				// namespace. If the load fails, m_MenuMarker stays null and OnDrawItem draws a
				// gradient box and arrow instead.
				m_MenuMarker = new Bitmap(typeof(Document), "dialogs.images.menumarker.ico");

			}
			catch (Exception ex)
			{
				ExceptionHandler.Instance.HandleException("TODO: change message here", ex);
				m_MenuMarker = null;
			}

			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.UserPaint, true);
			
			dbclickTimer = new Timer();
			dbclickTimer.Interval=SystemInformation.DoubleClickTime;
			dbclickTimer.Tick += new EventHandler(dbclickTimer_Tick); 

			// Subscribed after the timer exists, because the handler resets counter and scrolls.
			this.SelectedIndexChanged+=new EventHandler(ImageListBox_SelectedIndexChanged);
			#endregion
		}

		protected  override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			// Items are centred on the control's Width, so a resize must repaint everything.
			this.Refresh();
		}

		/// <summary>
		/// Height is the image height plus 4 plus three caption-line heights; width is the wider of
		/// caption and image. The cast binds before the multiplication: a 96 px image with a 13.6
		/// px line gives 96 + 4 + 13 * 3 = 139. An invalid index or an ImageItem without an image
		/// keeps 32 by 32; an undefined pixel format or a non-ImageItem uses ItemHeight by 32.
		/// </summary>
		protected override void OnMeasureItem(MeasureItemEventArgs e)
		{
			base.OnMeasureItem(e);
			//calusate height/width
			e.ItemHeight = 32;
			e.ItemWidth = 32;
			if( (e.Index>=0) && (Items.Count>0) )
			{
				if( Items[e.Index] is ImageItem )
				{
					var item = (ImageItem)Items[e.Index];
					if(item.Image != null)
					{
						if(item.Image.PixelFormat != System.Drawing.Imaging.PixelFormat.Undefined)
						{
							string caption = item.Caption;
							// With LikeHasText, an empty caption is measured as a single space, so
							// it reserves the same text height as a short caption.
							if(caption == "" && this.LikeHasText) caption = " ";
							//measure text for drawing
							System.Drawing.SizeF SizeText = e.Graphics.MeasureString(caption, this.Font);
							e.ItemHeight = item.Image.Height + 4 + (int)SizeText.Height*3;

							if( (int)SizeText.Width > item.Image.Width ) 
							{								
								e.ItemWidth = (int)SizeText.Width;
							}
							else
							{
								e.ItemWidth = item.Image.Width;
							}
						}
						else
						{
							e.ItemHeight = ItemHeight;
							e.ItemWidth=32;
						}
					}
				}
				else
				{
					e.ItemHeight = ItemHeight;
					e.ItemWidth=32;
				}
			}
		}

		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
			base.OnPaintBackground(pevent);
		}
		
		/// <summary>
		/// Draws every item that meets the clip rectangle, passing Selected only for SelectedIndex,
		/// so at most one item is drawn as selected.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			for(int i=0; i<this.Items.Count; i++)
			{
				Rectangle rc = GetItemRectangle(i);

				if (!rc.IntersectsWith(e.ClipRectangle))
					continue;

				if( this.SelectedIndex==i ) 
				{
					DrawItemEventArgs dr = new DrawItemEventArgs(e.Graphics,Font,rc,i, DrawItemState.Selected );
					this.OnDrawItem(dr);
				}
				else
				{
					DrawItemEventArgs dr = new DrawItemEventArgs(e.Graphics,Font,rc,i, DrawItemState.None );
					this.OnDrawItem(dr);
				}
			}
		}

		/// <summary>
		/// Returns the caption unchanged if it fits in bound.Width - 30. Otherwise it grows a
		/// prefix one character at a time, followed by "...", until the measured width reaches that
		/// limit or the caption runs out. For a bound 130 wide the limit is 100, and the loop stops
		/// at the first candidate at least 100 wide, so the result can slightly exceed the limit.
		/// </summary>
		private string getDrawingString(string itemString, System.Drawing.Graphics g,Rectangle bound)
		{
			int length = (int)g.MeasureString(itemString, Font).Width;
			var drawingString = "...";
			if (length > bound.Width - 30)
			{
				var i = 0;
				while (g.MeasureString(drawingString, Font).Width < bound.Width - 30 && i < itemString.Length)
				{
					drawingString = itemString.Substring(0, i) + "...";
					++i;
				}
				return drawingString;
			}
			return itemString;
		}

		/// <summary>
		/// Returns a one-line rectangle 2 px below the image, whose left edge is the item centre
		/// minus half the text width, so the text appears centred.
		/// </summary>
		private Rectangle getDrawStringRectangle(string drawingString, System.Drawing.Graphics g, Rectangle bound, int imageHeight, int itemCenterPointX)
		{
			var height = (int)g.MeasureString(drawingString, Font).Height;
			var width = bound.Width-bound.Left-10;
			var pointTotalWidth = (int)(g.MeasureString(drawingString, Font).Width / 2);
			var pointX = itemCenterPointX - pointTotalWidth;
			var pointY = bound.Y + imageHeight + 2;
			return new Rectangle(pointX, pointY, width, height);
		}

		/// <summary>
		/// When UseOffset is set, the item rectangle is moved and shrunk by the page offsets.
		/// Images are centred on the control's Width rather than the item's. A selected item gets a
		/// blue frame, the optional view rectangle, the marker and its caption. Others get a
		/// background fill, a white backing under the image and the caption.
		/// </summary>
		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			Rectangle rc = e.Bounds;
			Rectangle rcItem = new Rectangle(rc.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
			if ( this.m_UseOffset == true )
			{
				rcItem.X += GlobalSettings.PageOffsetX;
				rcItem.Y += GlobalSettings.PageOffsetY;
				rcItem.Width -= GlobalSettings.PageOffsetX;
				rcItem.Height -= GlobalSettings.PageOffsetY;
			}

			if( e.Index>=0 )
			{
				if( ( Items.Count>0 ) && Items[e.Index] is ImageItem )
				{
					ImageItem img = (ImageItem)Items[e.Index];
					Graphics g = e.Graphics;

					SizeF SizeText = e.Graphics.MeasureString(img.Caption, Font, 1000, new System.Drawing.StringFormat());
						
					if( ( e.State & DrawItemState.Selected ) > 0 ) //selected
					{
						int menuIconX = rcItem.X + (Width/2) + (m_ImageWidth/2);
						if(img.Image != null)
						{
							// Centres the image in double arithmetic before rounding; with Width
							// 200 and a 96 px image it is drawn at X + 52.
							int imageDrawX =Convert.ToInt32(rcItem.X + Convert.ToDouble(Width)/2 - (Convert.ToDouble(img.Image.Width)/2));

							if(this.m_EraseBack==true) 
							{
								g.FillRectangle(Brushes.White, imageDrawX, rcItem.Y+2, img.Image.Width, img.Image.Height);
							}

							using (Pen pen = new Pen(Color.FromArgb(255, 49, 106, 197), 3.0f))
							{
								// The frame sits 2 px left of and 1 px above the image, so the 3
								// px pen surrounds it.
								g.DrawRectangle(pen, imageDrawX - 2, rcItem.Y + 1, img.Image.Width + 2, img.Image.Height + 1);
							}
							g.DrawImage(img.Image, imageDrawX, rcItem.Y + 2, img.Image.Width, img.Image.Height);

							if (this.UseViewRectangle == true)
							{
								g.DrawRectangle(Pens.SandyBrown, imageDrawX + ViewRectangle.X, rcItem.Y + 2 + ViewRectangle.Y, ViewRectangle.Width, ViewRectangle.Height);
								// A 6 by 6 dot centred on the view rectangle's bottom-right
								// corner.
								g.FillEllipse(Brushes.SandyBrown, imageDrawX + ViewRectangle.X + ViewRectangle.Width - 3, rcItem.Y + 2 + ViewRectangle.Y + ViewRectangle.Height - 3, 6, 6);
							}

							if (ShowMenuIcon)
							{
								if (m_MenuMarker != null)
								{
									// The marker is placed right of centre by half of m_ImageWidth
									// plus the configured offsets. OnMouseDown and OnMouseUp
									// hit-test with the same formula, so both must change
									// together.
									g.DrawImageUnscaled(m_MenuMarker, menuIconX + GlobalSettings.MenuIconOffsetX, rcItem.Y + GlobalSettings.MenuIconOffsetY);
								}
								else
								{
									// The substitute's outline uses the image's own width, while
									// the gradient and arrow start at menuIconX, which uses
									// m_ImageWidth.
									int menuMarkX = rcItem.X + (Width / 2) + (img.Image.Width / 2);
									g.DrawRectangle(SystemPens.ControlText, menuMarkX, rcItem.Y, 15, 15);
									LinearGradientBrush lg = new LinearGradientBrush(new Rectangle(menuMarkX, rcItem.Y, 15, 15), SystemColors.Control, SystemColors.ControlText, 45, false);
									g.FillRectangle(lg, menuIconX, rcItem.Y, 15, 15);
									lg.Dispose();

									Pen p = new Pen(SystemColors.ControlText, 3);
									p.EndCap = LineCap.ArrowAnchor;
									g.DrawLine(p, menuIconX + 8, rcItem.Y + 8, menuMarkX + 8, rcItem.Y + 10);
									p.Dispose();
								}
							}
							var drawingString = getDrawingString(img.Caption, g, rcItem);
							var textRc = getDrawStringRectangle(drawingString, g, rcItem, img.Image.Height, rcItem.X + (Width / 2));
							g.DrawString(drawingString, Font, SystemBrushes.ControlText, textRc);
						}
						else
						{
							//no image
							g.FillRectangle(SystemBrushes.Highlight,rcItem.X+(Width/2)-SizeText.Width/2,rcItem.Y+(rcItem.Height/2),SizeText.Width,SizeText.Height);
							if (ShowMenuIcon)
							{
								if (m_MenuMarker != null)
								{
									g.DrawImageUnscaled(m_MenuMarker, menuIconX + GlobalSettings.MenuIconOffsetX, rcItem.Y + GlobalSettings.MenuIconOffsetY);
								}
								else
								{
									LinearGradientBrush lg = new LinearGradientBrush(new Rectangle(rcItem.X + (Width / 2) + (m_ImageWidth / 2), rcItem.Y, 15, 15), SystemColors.Control, SystemColors.ControlText, 45, false);
									g.FillRectangle(lg, menuIconX, rcItem.Y, 15, 15);
									lg.Dispose();

									Pen p = new Pen(SystemColors.ControlText, 3);
									p.EndCap = LineCap.ArrowAnchor;
									g.DrawLine(p, menuIconX + 8, rcItem.Y + 8, rcItem.X + (Width / 2) + (m_ImageWidth / 2) + 8, rcItem.Y + 10);
									p.Dispose();
								}
							}
							g.DrawString(img.Caption, Font, SystemBrushes.HighlightText, rcItem.X+(Width/2)-SizeText.Width/2,rcItem.Y+(rcItem.Height/2));
						}
					}
					else
					{
						// Unselected items are cleared to BackColor first, because
						// UpdateInsertionLine may have drawn over them.
						Brush brush = new SolidBrush(this.BackColor);
						g.FillRectangle(brush,rcItem);
						if(img.Image != null)
						{
							g.FillRectangle(Brushes.White,rcItem.X+(Width/2)-img.Image.Width/2,rcItem.Y+2,img.Image.Width,img.Image.Height);
							g.DrawImage(img.Image,rcItem.X+(Width/2)-img.Image.Width/2,rcItem.Y+2,img.Image.Width,img.Image.Height);
							string drawingString = getDrawingString(img.Caption, g, rcItem);
							Rectangle textRc = getDrawStringRectangle(drawingString,g,rcItem, img.Image.Height, rcItem.X + (Width / 2));
							g.DrawString(drawingString,Font,SystemBrushes.ControlText, textRc);
						}
						else
						{
							g.DrawString(img.Caption,Font,SystemBrushes.ControlText,rcItem.X+(Width/2)-SizeText.Width/2,rcItem.Y+(rcItem.Height/2));
						}
						brush.Dispose();
					}

					// The 1-based number ends half of ImageWidth left of centre; the fourth item
					// shows "4". Items without an image get no number.
					if (ShowIndexes && img.Image != null)
					{
						SizeF indexSize = g.MeasureString((e.Index + 1).ToString(), this.Font, 1000);
						g.DrawString((e.Index + 1).ToString(), Font, SystemBrushes.ActiveCaptionText, rcItem.X + (Width / 2) - indexSize.Width - this.ImageWidth/2
										, rcItem.Y + 0);
					}
				}
			}
			else
			{
				// A negative index means there is no item, so only the background is filled.
				e.Graphics.FillRectangle(SystemBrushes.Control,rcItem);
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);

			// A right click first selects the item under the pointer, so a context menu acts on
			// that item.
			if(e.Button == MouseButtons.Right && Items.Count>0 )
			{
				int nClicked=IndexFromPoint(e.X,e.Y);
				if(nClicked!=-1) this.SelectedIndex=nClicked;
			}

			if( e.Button == MouseButtons.Left && this.ContextMenu != null && SelectedIndex>=0 )
			{
				// View-rectangle mode records the drag source for OnMouseMove, then checks whether
				// the press is a menu click. The marker centre is the drawn marker position plus
				// half the icon size; without an icon, its top-left corner is used.
				if(this.UseViewRectangle)
				{
					int x = e.X;
					int y = e.Y;
					int n = IndexFromPoint(x, y);
					// The press is ignored when it lands on no item.
					if (n < 0) return;
					
					Rectangle rcItem = GetItemRectangle(n);
					if (m_UseOffset == true)
					{
						rcItem.X += GlobalSettings.PageOffsetX;
						rcItem.Y += GlobalSettings.PageOffsetY;
						rcItem.Width -= GlobalSettings.PageOffsetX;
						rcItem.Height -= GlobalSettings.PageOffsetY;
					}
					Rectangle rcSelected = GetItemRectangle(SelectedIndex);
					rcSelected.Height = 64;
					m_DragBeginIntex = this.SelectedIndex;
					PointF pMarker = new PointF(rcItem.X + (Width / 2) + (m_ImageWidth / 2) + GlobalSettings.MenuIconOffsetX, rcItem.Y + GlobalSettings.MenuIconOffsetY);

					if (this.m_MenuMarker != null)
					{

						pMarker.X += m_MenuMarker.Width/2;
						pMarker.Y += m_MenuMarker.Height/2;
					}

					// For example, with the marker centre at (150, 20) and a press at (153, 24), d
					// is 5, which is a menu click if MENUREGION is at least 5.
					double d = Math.Abs(Math.Sqrt((pMarker.X - x)*(pMarker.X - x) + (pMarker.Y - y)*(pMarker.Y - y)));
					if (d <= MENUREGION)
					{
						m_WantShowMenu = true;
						m_menuPt = new Point(x, y);
						m_Drag = false;
						return;
					}
				}
				else
				{
					// Other mode: a 16 px wide column right of centre holds the marker. A press in
					// its top 16 px starts neither drag nor menu; a press lower in the column only
					// records the drag source. A press outside the column starts a copy drag at
					// once.
					int x = e.X;
					int y = e.Y;
					Rectangle rcSelected = GetItemRectangle(SelectedIndex);
					if (m_UseOffset == true)
					{
						rcSelected.X += GlobalSettings.PageOffsetX;
						rcSelected.Y += GlobalSettings.PageOffsetY;
						rcSelected.Width -= GlobalSettings.PageOffsetX;
						rcSelected.Height -= GlobalSettings.PageOffsetY;
					}
					// This branch uses a fixed 16 by 16 marker box at the top of the selected
					// item.
					if (x > rcSelected.X + (Width/2) + (m_ImageWidth/2) && x < rcSelected.X + (Width/2) + (m_ImageWidth/2) + 16)
					{
						if (y > rcSelected.Y && y < rcSelected.Y + 16)
						{
							// should not drag...
							m_Drag = false;
							return;
						}
						else
						{
							m_Drag = true;
							m_DragBeginIntex = this.SelectedIndex;
							return;
						}
				
					}

					if(this.SelectedIndex!=-1)
					{
						ImageItem item=this.Items[this.SelectedIndex] as ImageItem;
						if(item!=null)
						{
							// The item records its current list position before it is handed to
							// drag and drop.
							item.Index=this.SelectedIndex;
							if(this.CanDragDrop)
							{
								// Gallery items also carry their image path as a FileDrop entry,
								// so drop targets that take files receive the file itself.
								DataObject obj = new DataObject();
								if (item is GalleryItem)
								{
									// add the file name string to the data object
									GalleryItem gi = item as GalleryItem;
									if (gi != null)
									{
										string[] s = { gi.ImagePath };
										obj.SetData(DataFormats.FileDrop, s);
									}
								}
								obj.SetData(item);
								// DoDragDrop does not return until the drag ends, so OnMouseUp
								// state handling runs only afterwards.
								this.DoDragDrop(obj, DragDropEffects.Copy);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// With the left button down, view-rectangle mode starts a move drag only once the pointer
		/// leaves the selected item's rectangle. The other mode starts one as soon as a drag source
		/// was recorded in OnMouseDown.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if( e.Button == MouseButtons.Left && SelectedIndex>=0 )
			{
				if(this.UseViewRectangle)
				{
					int x = e.X;
					int y = e.Y;
					int n = IndexFromPoint(x,y);
					if(n >= 0 )
					{
						Rectangle rcItem= GetItemRectangle(n);
						Rectangle rcSelected = GetItemRectangle(this.SelectedIndex);
						if (m_UseOffset == true)
						{
							rcSelected.X += GlobalSettings.PageOffsetX;
							rcSelected.Y += GlobalSettings.PageOffsetY;
							rcSelected.Width -= GlobalSettings.PageOffsetX;
							rcSelected.Height -= GlobalSettings.PageOffsetY;
						}
						if(!rcSelected.Contains(x,y))
						{
							if (m_DragBeginIntex >= 0)
							{
								ImageItem item=this.Items[m_DragBeginIntex] as ImageItem;
								if(item!=null)
								{
									item.Index=m_DragBeginIntex;
									if(this.CanDragDrop)
									{
										// If the selection moved off the source item while the
										// pointer was dragged, the source is selected again before
										// the drag begins.
										if ( m_DragBeginIntex != this.SelectedIndex )
											this.SelectedIndex = m_DragBeginIntex;
										DoDragDrop(item,DragDropEffects.Move);
									}
								}
							}
						}
					}
				}
				else
				{
					if (m_DragBeginIntex != -1)
					{
						ImageItem item = this.Items[m_DragBeginIntex] as ImageItem;
						if (item != null)
						{
							item.Index = m_DragBeginIntex;
							if (this.CanDragDrop)
							{
								this.SelectedIndex = m_DragBeginIntex;
								DoDragDrop(item,DragDropEffects.Move);
							}
						}
					}
				}
			}
		} 

		/// <summary>
		/// Double-click detection by release count. After a press that changes the selection, the
		/// counter is 0 and this release makes it 1, starting the timer. A second release on the
		/// same index before the tick resets the counter and raises PagePropertiesCalled. A second
		/// release on another index leaves the counter to the timer.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp (e);

			m_Drag = false;
			m_DragBeginIntex = -1;

			counter++;
			if(counter==1)
			{
				if (SelectedIndex != -1)
				{
					dbclickTimer.Start();
					m_DBClickIndex = this.SelectedIndex;
				}
			}
			if(counter>1)
			{
				if( this.SelectedIndex==this.m_DBClickIndex )
				{
					counter=0;
					if ((this.SelectedItem is ImageItem) && (m_onDoubleClickEventHandler != null) )
					{
						m_onDoubleClickEventHandler();
					}
				}
			}
			

			// The menu opens only if the release is also within MENUREGION of the marker; it
			// appears at the press point stored in m_menuPt.
			if (m_WantShowMenu == true && SelectedIndex != -1)
			{
				m_WantShowMenu = false;
				Rectangle r = GetItemRectangle(SelectedIndex);
				if (m_UseOffset == true)
				{
					r.X += GlobalSettings.PageOffsetX;
					r.Y += GlobalSettings.PageOffsetY;
					r.Width -= GlobalSettings.PageOffsetX;
					r.Height -= GlobalSettings.PageOffsetY;
				}
				PointF pMarker = new PointF(r.X + (Width / 2) + (m_ImageWidth / 2) + GlobalSettings.MenuIconOffsetX, r.Y + GlobalSettings.MenuIconOffsetY);
				
				if (this.m_MenuMarker != null)
				{
					
					pMarker.X += m_MenuMarker.Width/2;
					pMarker.Y += m_MenuMarker.Height/2;
				}
				double d = Math.Abs( Math.Sqrt(( pMarker.X - e.X)*(pMarker.X - e.X) + (pMarker.Y - e.Y)*(pMarker.Y - e.Y)) );
				if (d <= this.MENUREGION)
					this.ContextMenu.Show(this, new Point(m_menuPt.X, m_menuPt.Y));

			}
		}
		private void dbclickTimer_Tick(object sender, System.EventArgs e)
		{
			// Ends the double-click window: the next release starts over as a first click.
			counter = 0; 
			dbclickTimer.Stop();
		}
		
		/// <summary>
		/// Draws straight onto the control outside of painting. It first paints a 10 px BackColor
		/// line over the old line's edge, then, for a Move effect only, draws a red line with small
		/// circles at both ends on the new item's top or bottom edge. The next repaint removes
		/// these marks.
		/// </summary>
		private void UpdateInsertionLine(int nClearIndex, bool bClearTop, int nDrawIndex, bool bDrawTop,DragDropEffects Effect)
		{
			int nArrowPixelsIndent=25;
			int nArrowPixelSize=10;

			int nPos;

			Graphics g = this.CreateGraphics();
			g.SmoothingMode = SmoothingMode.AntiAlias;

			//delete old line
			if ( nClearIndex >= 0 )
			{
				Rectangle rcClear = GetItemRectangle( nClearIndex );
				using (Pen pen = new Pen( this.BackColor, 10 ))
				{
					if ( bClearTop )
						nPos = rcClear.Y ;
					else
						nPos = rcClear.Y + rcClear.Height;
					g.DrawLine( pen, rcClear.X , nPos, rcClear.X + rcClear.Width, nPos ); 
				}
			}

			//draw new line
			if(Effect == DragDropEffects.Move)
			{
				Rectangle rcDraw = GetItemRectangle( nDrawIndex );
				using (Pen pen = new Pen( Color.Red, 3 ))
				{
					if ( bDrawTop )
						nPos = rcDraw.Y ;
					else
						nPos = rcDraw.Y + rcDraw.Height;
					g.DrawLine( pen, rcDraw.X + nArrowPixelsIndent, nPos, rcDraw.X + rcDraw.Width - nArrowPixelSize, nPos );
					//left arrow
					g.DrawEllipse(pen, rcDraw.X + nArrowPixelsIndent, nPos - 3, nArrowPixelSize/2, nArrowPixelSize/2 );
					//right arrow
					g.DrawEllipse(pen, rcDraw.X + rcDraw.Width - nArrowPixelSize/2 - nArrowPixelSize, nPos - 3, nArrowPixelSize/2, nArrowPixelSize/2 );
				}
			}
			g.Dispose();
		}

		protected override void OnDragEnter(DragEventArgs drgevent)
		{
			base.OnDragEnter (drgevent);
			// Starting from the source index makes the first update erase at the source item.
			m_nOldDragIndex = m_DragBeginIntex;
		}

		/// <summary>
		/// Only ImageItem data is handled, and only when the pointer reaches a different item. The
		/// line goes on the top edge when the target is above the source and on the bottom edge
		/// otherwise; over the source itself the effect is None and no line is drawn.
		/// </summary>
		protected override void OnDragOver(DragEventArgs drgevent)
		{
			base.OnDragOver (drgevent);

			var item = drgevent.Data.GetData(typeof(ImageItem).ToString(), false) as ImageItem;
			if(item != null)
			{
				var pt = new Point(drgevent.X, drgevent.Y);
				// Drag coordinates arrive in screen space and must be converted before hit
				// testing.
				pt = this.PointToClient(pt);
				var n = IndexFromPoint(pt);
				if( n != -1 && n != m_nOldDragIndex)
				{
					var lineTop = n < m_DragBeginIntex;
					drgevent.Effect = n == m_DragBeginIntex ? DragDropEffects.None : DragDropEffects.Move;
					var rc = this.GetItemRectangle(n);
					// An item cut off at the bottom scrolls the list down one item; one at the top
					// edge scrolls it up. Each step waits 500 ms, so scrolling proceeds one item
					// at a time.
					if( rc.Bottom > this.Height )
					{
						this.TopIndex++;
						System.Threading.Thread.Sleep(500);
					}
					else if( rc.Top == 0 && n > 0 )
					{
						this.TopIndex--;
						System.Threading.Thread.Sleep(500);
					}
					UpdateInsertionLine(m_nOldDragIndex, m_bOldLineTop, n, lineTop, drgevent.Effect);
					m_nOldDragIndex = n;
					m_bOldLineTop = lineTop;
				}
			}			
		}

		/// <summary>
		/// The item is removed and then reinserted at the drop index. From [0,1,2,3,4,5], dragging
		/// 1 onto 4 gives [0,2,3,4,1,5], after the target; dragging 4 onto 1 gives [0,4,1,2,3,5],
		/// before it. This matches the bottom and top insertion lines.
		/// </summary>
		protected override void OnDragDrop(DragEventArgs drgevent)
		{
			base.OnDragDrop (drgevent);

			var item = drgevent.Data.GetData(typeof(ImageItem).ToString(), false) as ImageItem;
			if(item != null)
			{
				// Only the X and Y of this rectangle are used; RectangleToClient converts them
				// from screen space.
				var pointInClient = new Rectangle(drgevent.X, drgevent.Y, 10, 10);
				pointInClient = this.RectangleToClient(pointInClient);
				var dropIdx = this.IndexFromPoint(pointInClient.X, pointInClient.Y);
				// A drop outside any item is ignored; dropping on the source item changes nothing.
				if (dropIdx >= 0 && dropIdx != m_DragBeginIntex)
				{
					this.Items.Remove(item);
					this.Items.Insert(dropIdx, item);
					if(m_ExchangePageEventHandler!=null)
					{
						this.m_ExchangePageEventHandler(m_DragBeginIntex, dropIdx);
					}
					m_DragBeginIntex = -1;
				}
			}
			m_DropIndex = -1;
		}

		/// <summary>
		/// Space moves the selection to the next item and wraps from the last to the first; with no
		/// selection (-1) it selects the first item.
		/// </summary>
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress (e);
			if( e.KeyChar == ' ' && this.Items.Count > 0 )
			{
				if( this.SelectedIndex == this.Items.Count - 1 ) 
					this.SelectedIndex = 0;
				else
					this.SelectedIndex = this.SelectedIndex + 1;
				e.Handled = true;
			}
		}

		/// <summary>
		/// Records the index and resets the click counter. If the selected item is not wholly
		/// inside the client area, it sends line-scroll messages, rereading the scroll position
		/// after each one, then repaints.
		/// </summary>
		private void ImageListBox_SelectedIndexChanged(object sender,EventArgs e)
		{
			m_CurSelectedIndex = base.SelectedIndex;
			if ( this.SelectedIndex == -1) return;

			counter = 0;
			
			Win32Types.SCROLLINFO si = new Win32Types.SCROLLINFO();
			si.fMask = (uint)(Win32Constants.MaskFlags.SIF_RANGE | Win32Constants.MaskFlags.SIF_PAGE | Win32Constants.MaskFlags.SIF_POS | Win32Constants.MaskFlags.SIF_TRACKPOS);
			// GetScrollInfo requires cbSize to be set to the structure's size before the call.
			si.cbSize = (uint)Marshal.SizeOf(si);
	
			Win32Interop.User32.GetScrollInfo(this.Handle,(int)Win32Constants.ScrollBarDirection.SB_VERT,ref si);
			Rectangle rcItem = this.GetItemRectangle(this.SelectedIndex);
			if(!this.ClientRectangle.Contains(rcItem))
			{
				// Scrolls one line at a time until the scroll position equals the selected index
				// or stops moving, so the selected item becomes the top one where possible.
				while(this.SelectedIndex!=si.nPos)
				{
					var nPrevPos = si.nPos;
					if(this.SelectedIndex>si.nPos)
						Win32Interop.User32.SendMessage(this.Handle, Win32Constants.Messages.WM_VSCROLL, (int)Win32Constants.ScrollBarCommands.SB_LINEDOWN, IntPtr.Zero);
					else
						Win32Interop.User32.SendMessage(this.Handle, Win32Constants.Messages.WM_VSCROLL, (int)Win32Constants.ScrollBarCommands.SB_LINEUP, IntPtr.Zero);
					Win32Interop.User32.GetScrollInfo(this.Handle,(int)Win32Constants.ScrollBarDirection.SB_VERT,ref si);
					// If a scroll message no longer moves the position, the loop stops rather than
					// spinning.
					if (si.nPos == nPrevPos) break;
				}
				this.Invalidate();
			}
		}


		/// <summary>
		/// Reading the index raises OnSelectedIndexChanged when the base index differs from
		/// m_CurSelectedIndex. That runs the handler, which updates m_CurSelectedIndex and may
		/// scroll.
		/// </summary>
		public override int SelectedIndex
		{
			get
			{				
				int nWithPresentationIndex = base.SelectedIndex;
				if (m_CurSelectedIndex != nWithPresentationIndex)
					OnSelectedIndexChanged(EventArgs.Empty);
				return nWithPresentationIndex; 
			}
			set
			{
				base.SelectedIndex = value;
			}
		}
		
		protected override void Dispose(bool disposing)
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
			this.DragLeave += new System.EventHandler(this.ImageListBox_DragLeave);
		}
		#endregion

		#region properties

		public int ImageWidth
		{
			set
			{
				m_ImageWidth = value;
			}
			get
			{
				return m_ImageWidth;
			}
		}

		public bool ShowMenuIcon
		{
			get
			{
				return m_ShowMenuIcon;
			}
			set
			{
				m_ShowMenuIcon = value;
			}
		}

		/// <summary>
		/// Null when the icon resource could not be loaded.
		/// </summary>
		public Image MenuMarker
		{
			get { return this.m_MenuMarker; }
		}

		/// <summary>
		/// Read only by OnMeasureItem.
		/// </summary>
		public bool LikeHasText
		{
			get
			{
				return m_LikeHasText;
			}
			set
			{
				m_LikeHasText = value;
			}
		}

		public bool ShowIndexes
		{
			get
			{
				return m_ShowIndexes;
			}
			set
			{
				m_ShowIndexes = value;
			}
		}


		/// <summary>
		/// Offsets are relative to the image's top-left corner, and it is drawn only on the
		/// selected item.
		/// </summary>
		public Rectangle ViewRectangle
		{
			set
			{
				m_Rectangle = value;
			}
			get
			{
				return m_Rectangle;
			}

		}

		/// <summary>
		/// Also switches OnMouseDown and OnMouseMove between marker-distance and fixed-column
		/// handling.
		/// </summary>
		public bool UseViewRectangle
		{
			set
			{
				m_useViewRectangle=value;
			}
			get
			{
				return m_useViewRectangle;
			}
		}

		/// <summary>
		/// Controls only whether this list starts drags; AllowDrop is set true in the constructor,
		/// so drops are still accepted.
		/// </summary>
		public bool CanDragDrop
		{
			set
			{
				m_CanDragDrop=value;
			}
			get
			{
				return m_CanDragDrop;
			}
		}

		/// <summary>
		/// Affects only the white backing under a selected image; unselected images always get one.
		/// </summary>
		public bool EraseBackground
		{
			set
			{
				m_EraseBack=value;
			}
			get
			{
				return m_EraseBack;
			}
		}

		/// <summary>
		/// Shifts and shrinks item rectangles by the page offsets in drawing and mouse handling.
		/// Drag-over and insertion-line rectangles are not shifted.
		/// </summary>
		public bool UseOffset
		{
			set
			{
				m_UseOffset = value;
			}
			get
			{
				return m_UseOffset;
			}
		}

		#endregion

		private void ImageListBox_DragLeave(object sender, System.EventArgs e)
		{
			// A full repaint removes the insertion line that UpdateInsertionLine drew outside of
			// painting.
			Invalidate();
		}
		
	}
}
