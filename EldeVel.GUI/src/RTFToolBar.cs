/*
 * Provides a formatting strip that turns user picks of font, size, bold/italic/underline, colour
 * and alignment into TextStyle events, and mirrors an incoming TextStyle back onto its controls.
 * Every user action builds a TextStyle whose EventType says which fields matter, then raises
 * Changed. SetTextStyle goes the other way, and because it sets combo SelectedIndex values, the
 * attached SelectedIndexChanged handlers may fire and raise Changed again. Under a right-to-left
 * locale the buttons are added in reverse order, and the left and right alignment buttons send the
 * opposite alignment. The colour button's image is a swatch drawn at runtime and kept as the last
 * entry of the image list.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using EldeVel.Configuration;
using EldeVel.Localization;
using EldeVel.Model.Dialogs;
using EldeVel.Graphics;
using EldeVel.Utility;


namespace EldeVel.GUI
{
	/// <summary>
	/// Summary description for RTFToolBar.
	/// </summary>
	public class RTFToolBar : System.Windows.Forms.UserControl
	{
		#region Delegates
		#region ChangedDelegate
		/// <summary>
		/// Listeners must read e.EventType to know which TextStyle fields carry a value; the other
		/// fields are left at their defaults.
		/// </summary>
		public delegate void ChangedDelegate(object sender, TextStyle  e);
		public event ChangedDelegate Changed;
		#endregion
		#endregion
		#region Properties
		/// <summary>
		/// Last colour chosen in the dialog or received through SetTextStyle, used to preselect the
		/// colour dialog.
		/// </summary>
		public Color PreviosColor = Color.Black;
		#endregion

		#region UI Elements
		private System.Windows.Forms.Panel panel1;
		public System.Windows.Forms.ComboBox cmbSize;
		public System.Windows.Forms.ComboBox cmbFonts;
		private System.Windows.Forms.ImageList imageList1;
		public System.Windows.Forms.ToolBar toolBar1;
		public System.Windows.Forms.ToolBarButton tbnBold;
		public System.Windows.Forms.ToolBarButton tbnItalic;
		public System.Windows.Forms.ToolBarButton tbnUnder;
		private System.Windows.Forms.ToolBarButton toolBarButton1;
		public System.Windows.Forms.ToolBarButton tbnColor;
		private System.Windows.Forms.ToolBarButton toolBarButton2;
		public System.Windows.Forms.ToolBarButton tbnALeft;
		public System.Windows.Forms.ToolBarButton tbnACenter;
		public System.Windows.Forms.ToolBarButton tbnARight;
		private System.ComponentModel.IContainer components;

		#endregion
		/// <summary>
		/// Alignment button pushed most recently, so a new alignment click can unpush it.
		/// </summary>
		private ToolBarButton lastButton=null;
		/// <summary>
		/// Number of images loaded from resources, captured before any swatch is added;
		/// DrawColorIco treats anything beyond it as the old swatch.
		/// </summary>
		private int m_iCount;
		private FontFamily m_fontFam;

		#region Construction and Destruction
		public RTFToolBar()
		{
			InitializeComponent();
			lastButton=tbnALeft;
            RTLUtility.SetRightToLeft(this);
			// The supported font list is enumerated once and cached globally, so later toolbars
			// reuse it.
			if(GlobalSettings.SupportedFonts == null)
			{
				GlobalSettings.SupportedFonts = Editor.EnumerateSupportedFonts();
			}
            cmbFonts.Items.Clear();
			for (int i=0;i<GlobalSettings.SupportedFonts.Items.Count;i++)
			{
				cmbFonts.Items.Add(GlobalSettings.SupportedFonts.Items[i]);
			}
			// IndexOf returns -1 when the name is absent, which leaves the combo with no selection
			// rather than throwing.
			cmbFonts.SelectedIndex = cmbFonts.Items.IndexOf("Courier New");
			cmbSize.SelectedIndex=cmbSize.Items.IndexOf("16");
			// Must run before DrawColorIco, or the first swatch would be counted as a resource
			// image and never be replaced.
			m_iCount=imageList1.Images.Count;

			DrawColorIco(Color.Black);
			// Handlers are attached only after the default font and size are chosen, so those
			// defaults do not raise Changed.
			cmbFonts.SelectedIndexChanged +=new EventHandler(cmbFonts_SelectedIndexChanged);
			toolBar1.ButtonClick += new ToolBarButtonClickEventHandler(toolBar1_ButtonClick);
			cmbSize.SelectedIndexChanged += new EventHandler(cmbSize_SelectedIndexChanged);
		}
		#endregion 
		#region Dispose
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
		#endregion 
		#region Designer Generated Code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.panel1 = new System.Windows.Forms.Panel();
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RTFToolBar));
			this.cmbSize = new System.Windows.Forms.ComboBox();
			this.cmbFonts = new System.Windows.Forms.ComboBox();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.toolBar1 = new System.Windows.Forms.ToolBar();
			this.tbnBold = new System.Windows.Forms.ToolBarButton();
			this.tbnItalic = new System.Windows.Forms.ToolBarButton();
			this.tbnUnder = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
			this.tbnColor = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
			this.tbnALeft = new System.Windows.Forms.ToolBarButton();
			this.tbnACenter = new System.Windows.Forms.ToolBarButton();
			this.tbnARight = new System.Windows.Forms.ToolBarButton();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.cmbFonts);
			this.panel1.Controls.Add(this.cmbSize);
			this.panel1.Controls.Add(this.toolBar1);
			this.panel1.Dock = DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(456, 26);
			this.panel1.TabIndex = 11;
			// 
			// cmbSize
			// 
			this.cmbSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbSize.Items.AddRange(new object[] {
														 "8",
														 "9",
														 "10",
														 "11",
														 "12",
														 "14",
														 "16",
														 "18",
														 "20",
														 "22",
														 "24",
														 "26",
														 "28",
														 "36",
														 "48"});
			this.cmbSize.Location = new System.Drawing.Point(218, 2);
			this.cmbSize.Name = "cmbSize";
			this.cmbSize.Size = new System.Drawing.Size(50, 21);
			this.cmbSize.TabIndex = 14;
			// 
			// cmbFonts
			// 
			this.cmbFonts.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbFonts.Location = new System.Drawing.Point(4, 2);
			this.cmbFonts.Name = "cmbFonts";
			this.cmbFonts.Size = new System.Drawing.Size(208, 21);
			this.cmbFonts.TabIndex = 13;
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "");
			this.imageList1.Images.SetKeyName(1, "");
			this.imageList1.Images.SetKeyName(2, "");
			this.imageList1.Images.SetKeyName(3, "");
			this.imageList1.Images.SetKeyName(4, "");
			this.imageList1.Images.SetKeyName(5, "");
			this.imageList1.Images.SetKeyName(6, "");
			this.imageList1.Images.SetKeyName(7, "");
			this.imageList1.Images.SetKeyName(8, "");
			this.imageList1.Images.SetKeyName(9, "");
			// 
			// toolBar1
			// 
			this.toolBar1.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			if (Locale.IsRightToLeft)
			{
				this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																							this.tbnALeft,
																							this.tbnACenter,
																							this.tbnARight,
																							this.toolBarButton2,
																							this.tbnColor,
																							this.toolBarButton1,
																							this.tbnUnder,
																							this.tbnItalic,
																							this.tbnBold});
			}
			else
			{
				this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																							this.tbnBold,
																							this.tbnItalic,
																							this.tbnUnder,
																							this.toolBarButton1,
																							this.tbnColor,
																							this.toolBarButton2,
																							this.tbnALeft,
																							this.tbnACenter,
																							this.tbnARight});
			}
			this.toolBar1.Divider = false;
			this.toolBar1.Dock = System.Windows.Forms.DockStyle.None;
			this.toolBar1.DropDownArrows = true;
			this.toolBar1.ImageList = this.imageList1;
			this.toolBar1.Location = new System.Drawing.Point(280, 0);
			this.toolBar1.Name = "toolBar1";
			this.toolBar1.ShowToolTips = true;
			this.toolBar1.Size = new System.Drawing.Size(176, 26);
			this.toolBar1.TabIndex = 15;
			// 
			// tbnBold
			// 
			this.tbnBold.ImageIndex = 0;
			this.tbnBold.Name = "tbnBold";
			this.tbnBold.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbnBold.Tag = "bold";
			// 
			// tbnItalic
			// 
			this.tbnItalic.ImageIndex = 1;
			this.tbnItalic.Name = "tbnItalic";
			this.tbnItalic.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbnItalic.Tag = "italic";
			// 
			// tbnUnder
			// 
			this.tbnUnder.ImageIndex = 2;
			this.tbnUnder.Name = "tbnUnder";
			this.tbnUnder.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbnUnder.Tag = "under";
			// 
			// toolBarButton1
			// 
			this.toolBarButton1.Name = "toolBarButton1";
			this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// tbnColor
			// 
			this.tbnColor.Name = "tbnColor";
			this.tbnColor.Tag = "color";
			// 
			// toolBarButton2
			// 
			this.toolBarButton2.Name = "toolBarButton2";
			this.toolBarButton2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// tbnALeft
			// 
			this.tbnALeft.ImageIndex = 3;
			this.tbnALeft.Name = "tbnALeft";
			this.tbnALeft.Pushed = true;
			this.tbnALeft.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbnALeft.Tag = "left";
			// 
			// tbnACenter
			// 
			this.tbnACenter.ImageIndex = 4;
			this.tbnACenter.Name = "tbnACenter";
			this.tbnACenter.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbnACenter.Tag = "center";
			// 
			// tbnARight
			// 
			this.tbnARight.ImageIndex = 5;
			this.tbnARight.Name = "tbnARight";
			this.tbnARight.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbnARight.Tag = "right";
			// 
			// RTFToolBar
			// 
			this.Controls.Add(this.panel1);
			this.Name = "RTFToolBar";
			this.Size = new System.Drawing.Size(456, 26);
			this.Load += new System.EventHandler(this.RTFToolBar_Load);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		private void toolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			TextStyle ts=null;
			// The button's Tag string picks the action; separators are not matched by any case.
			switch (e.Button.Tag.ToString())
			{
				case "bold":
					ts=new TextStyle();					
					ts.EventType=EventType.Style;
					ts.SetFontStyle=e.Button.Pushed;
					ts.Style|=FontStyle.Bold;
					// When the font has no regular face, the last pushed style button cannot be
					// released: it is pushed again and no event is sent, so at least one of bold,
					// italic or underline stays on.
					if (!RTF.IsStyleAvaliable(cmbFonts.Text,FontStyle.Regular) && !e.Button.Pushed && !this.tbnItalic.Pushed && ! this.tbnUnder.Pushed)
					{
						e.Button.Pushed =true;
						return;
					}

					break;
				case "italic":
					ts=new TextStyle();					
					ts.EventType=EventType.Style;
					ts.SetFontStyle=e.Button.Pushed;
					ts.Style|=FontStyle.Italic;
					if (!RTF.IsStyleAvaliable(cmbFonts.Text,FontStyle.Regular) && !e.Button.Pushed && !this.tbnBold.Pushed && ! this.tbnUnder.Pushed)
					{
						e.Button.Pushed =true;
						return;
					}
					break;
				case "under":
					ts=new TextStyle();					
					ts.EventType=EventType.Style;
					ts.SetFontStyle=e.Button.Pushed;
					ts.Style|=FontStyle.Underline;
					if (!RTF.IsStyleAvaliable(cmbFonts.Text,FontStyle.Regular) && !e.Button.Pushed && !this.tbnItalic.Pushed && ! this.tbnBold.Pushed)
					{
						e.Button.Pushed =true;
						return;
					}
					break;
				case "left":
					ts=new TextStyle();					
					ts.EventType=EventType.Alignment;
                    if (Locale.IsRightToLeft)
                    {
                        ts.Alignment = HorizontalAlignment.Right;
                    }
                    else
                    {
                        ts.Alignment = HorizontalAlignment.Left;
                    }
			        // Clicking the already active alignment button would toggle it off, so it is
			        // re-pushed; otherwise the earlier button is released to keep one alignment
			        // shown.
			        if (lastButton==e.Button) e.Button.Pushed =true;
					else if (lastButton != null) lastButton.Pushed =false;
					lastButton=e.Button;
					break;
				case "right":
					ts=new TextStyle();					
					ts.EventType=EventType.Alignment;
                    if (Locale.IsRightToLeft)
                    {
                        ts.Alignment = HorizontalAlignment.Left;
                    }
                    else
                    {
                        ts.Alignment = HorizontalAlignment.Right;
                    }
					if (lastButton==e.Button) e.Button.Pushed =true;
					else if (lastButton != null) lastButton.Pushed =false;
					lastButton=e.Button;
					break;
				case "center":
					ts=new TextStyle();					
					ts.EventType=EventType.Alignment;
					ts.Alignment=HorizontalAlignment.Center;
					if (lastButton==e.Button) e.Button.Pushed =true;
					else if (lastButton != null) lastButton.Pushed =false;
					lastButton=e.Button;
					break;
				case "color":
					using (ColorDialog cd=new ColorDialog())
					{
						// A colour whose ARGB value is zero is not preselected, leaving the
						// dialog's own default.
						if (PreviosColor.ToArgb() != 0) cd.Color=this.PreviosColor;
						// Custom colours are shared through GlobalSettings, so every colour dialog
						// sees the same custom palette.
						if(GlobalSettings.SettingsColor != null)
						{
							cd.CustomColors = GlobalSettings.SettingsColor;
						}
						// On cancel the method returns early and no Changed event is raised.
						if (cd.ShowDialog(ParentForm)==DialogResult.OK )
						{
							EldeVel.Configuration.GlobalSettings.SettingsColor = cd.CustomColors;
							ts=new TextStyle();
							ts.EventType=EventType.Color;						
							PreviosColor=cd.Color;
							ts.Color=cd.Color;
							this.DrawColorIco(cd.Color);
						}
						else return;
					}
					break;
			}
			if (Changed!=null)
				Changed(this,ts);
		}
		private void cmbSize_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// With a DropDownList and no selection the text is empty, which happens when
			// SetTextStyle sets index -1.
			if (cmbSize.Text == "") return;
			// Items are numeric strings, including sizes appended by SetTextStyle, so this parse
			// gets an integer; for example "16" gives FontSize 16.
			int i= int.Parse(cmbSize.Text);
			TextStyle ts=new TextStyle();
			ts.EventType=EventType.FontSize;
			ts.FontSize=i;
		
			if (Changed!=null)
				Changed(this,ts);
		}

		private void cmbFonts_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Index -1 is set by SetTextStyle for unknown fonts; nothing is sent then.
			if (cmbFonts.SelectedIndex == -1) return;
			TextStyle ts=new TextStyle();
			FontFamily fontFam;

			fontFam = new FontFamily(cmbFonts.Text);
			fontFam.Dispose();



			string fontName=cmbFonts.Text;
			ts.FontName=cmbFonts.Text;
			if (fontName!="")
			{
				// For each style the font lacks, its button is disabled and a clearing Style event
				// is sent, so the text does not keep a style the new font cannot show.
				if (!RTF.IsStyleAvaliable(fontName,FontStyle.Bold))
				{
					this.tbnBold.Enabled=false;
					TextStyle ts1=new TextStyle(); 					
					ts1.EventType=EventType.Style;
					ts1.SetFontStyle=false;
					ts1.Style|=FontStyle.Bold;

						if (Changed!=null)
						Changed(this,ts1);
				}
				else this.tbnBold.Enabled=true;
				if (!RTF.IsStyleAvaliable(fontName,FontStyle.Italic))
				{
					this.tbnItalic.Enabled=false;
					TextStyle ts2=new TextStyle(); 					
					ts2.EventType=EventType.Style;
					ts2.SetFontStyle=false;
					ts2.Style|=FontStyle.Italic;

					if (Changed!=null)
						Changed(this,ts2);
				}
				else this.tbnItalic.Enabled=true;
				if (!RTF.IsStyleAvaliable(fontName,FontStyle.Underline))
				{
					this.tbnUnder.Enabled=false;
					TextStyle ts3=new TextStyle(); 			
					ts3.EventType=EventType.Style;
					ts3.SetFontStyle=false;
					ts3.Style|=FontStyle.Underline;
					if (Changed!=null)
						Changed(this,ts3);
				}
				else this.tbnUnder.Enabled=true;
				this.tbnBold.Enabled=RTF.IsStyleAvaliable(fontName,FontStyle.Bold);
				this.tbnItalic.Enabled=RTF.IsStyleAvaliable(fontName,FontStyle.Italic);
				this.tbnUnder.Enabled=RTF.IsStyleAvaliable(fontName,FontStyle.Underline);
				// A font without a regular face needs some style on: the first available style is
				// pushed and sent as a set-style event.
				if (!RTF.IsStyleAvaliable(fontName,FontStyle.Regular))
				{
					TextStyle ts1=new TextStyle(); 					
					ts1.EventType=EventType.Style;
					ts1.SetFontStyle=true;
					FontStyle[] styles=RTF.AvaliableStyles(ts.FontName);
					if (styles.Length > 0)
					{
						switch (styles[0])
						{
							case FontStyle.Bold :
								this.tbnBold.Pushed =true;
								break;
							case FontStyle.Italic :
								this.tbnItalic.Pushed =true;
								break;
							case FontStyle.Underline :
								this.tbnUnder.Pushed =true;
								break;
						}
						ts1.Style=styles[0];
						
						if (Changed!=null)
							Changed(this,ts1);

					}
				}
			}
			// The family event is raised last, after any style events above, so listeners get the
			// style corrections before the font change.
			ts.EventType=EventType.FontFamily;		
			
			if (Changed!=null)
				Changed(this,ts);
		}

		private void RTFToolBar_Load(object sender, System.EventArgs e)
		{

		}
		private void DrawColorIco(Color color)
		{

			// The swatch bitmap matches the toolbar button size so it fills the button image slot.
			Size size=new System.Drawing.Size(toolBar1.ButtonSize.Width,toolBar1.ButtonSize.Height);
			Bitmap  bitmap = new Bitmap(size.Width,toolBar1.ButtonSize.Height);
			using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
			{
				SolidBrush brush = new SolidBrush(color);
				// Width-1 and Height-1 keep the one-pixel black border inside the bitmap.
				graphics.FillRectangle(brush,0,0,bitmap.Width-1,bitmap.Height-1);
				brush.Dispose();
				graphics.DrawRectangle(Pens.Black,0,0,bitmap.Width-1,bitmap.Height-1);			
			}
			// Only an image past the resource count is a swatch; it is removed and disposed so the
			// list holds one swatch at most. With 10 resource images, the first call adds index
			// 10, and each later call replaces index 10.
			if (imageList1.Images.Count > m_iCount)
			{
				Image image = imageList1.Images[imageList1.Images.Count-1];
				imageList1.Images.RemoveAt(imageList1.Images.Count-1);
				image.Dispose();
			}
			imageList1.Images.Add(bitmap);
			// The new swatch is always last, so the colour button points at the final index.
			tbnColor.ImageIndex=imageList1.Images.Count-1;
			toolBar1.Invalidate(tbnColor.Rectangle);
		}
		public void SetTextStyle(TextStyle style)
		{
			int i;
			// EventType is tested as bit flags, so one TextStyle can update several controls in a
			// single call.
			if ((style.EventType & EventType.FontSize) == EventType.FontSize)
			{
				i=cmbSize.Items.IndexOf(style.FontSize.ToString());
				if (i >= 0)
				{
					this.cmbSize.SelectedIndex=i;
				}
				else
				{
					this.cmbSize.SelectedIndex=-1;
				}
				// A positive size missing from the list is appended and selected, so the combo can
				// show sizes such as 13.
				if (style.FontSize > 0 && i < 0)
				{
					i=this.cmbSize.Items.Add(style.FontSize.ToString());
					this.cmbSize.SelectedIndex=i;
				}

			}

			// An empty font name clears the selection; a name not in the list also ends with index
			// -1.
			if ((style.EventType & EventType.FontFamily) == EventType.FontFamily)
			{
				if (style.FontName == "")
					cmbFonts.SelectedIndex=-1;
				else
				{
                    try
                    {
                        
					    if (m_fontFam != null) m_fontFam.Dispose();
					    m_fontFam=new FontFamily(style.FontName);
                    }
                    catch(Exception ex)
                    {
                        ExceptionService.Instance.HandleException("TODO: change message here", ex);
                    }
				
					i=cmbFonts.Items.IndexOf(style.FontName);
					if (i >= 0)
						cmbFonts.SelectedIndex=i;
					else
						cmbFonts.SelectedIndex=-1;
				}
			}


			if ((style.EventType & EventType.Style) == EventType.Style)
			{
				// Buttons follow the style flags first, then are enabled only for styles the font
				// supports.
				tbnBold.Pushed=(style.Style & FontStyle.Bold) == FontStyle.Bold;
				tbnItalic.Pushed=(style.Style & FontStyle.Italic) == FontStyle.Italic;
				tbnUnder.Pushed=(style.Style & FontStyle.Underline) == FontStyle.Underline;
				tbnBold.Enabled=RTF.IsStyleAvaliable(style.FontName,FontStyle.Bold);
				tbnItalic.Enabled=RTF.IsStyleAvaliable(style.FontName,FontStyle.Italic);
				tbnUnder.Enabled=RTF.IsStyleAvaliable(style.FontName,FontStyle.Underline);
				// When the font has no regular face, the first style in AvaliableStyles is pushed as
				// well, on top of the flags set above.
				if (!RTF.IsStyleAvaliable(style.FontName,FontStyle.Regular))
				{
					FontStyle[] styles=RTF.AvaliableStyles(style.FontName);
					if (styles.Length > 0)
					{
						switch (styles[0])
						{
							case FontStyle.Bold :
								this.tbnBold.Pushed =true;
								break;
							case FontStyle.Italic :
								this.tbnItalic.Pushed =true;
								break;
							case FontStyle.Underline :
								this.tbnUnder.Pushed =true;
								break;
						}
					}
				}
			}

			if ((style.EventType & EventType.Color) == EventType.Color)
			{
				DrawColorIco(style.Color);
				PreviosColor = style.Color;
			}
			if ((style.EventType & EventType.Alignment) == EventType.Alignment)
			{
				// Here the button is chosen by the alignment value itself, without the
				// right-to-left swap used on clicks; lastButton is kept in step so the next click
				// releases the right button.
				switch (style.Alignment)
				{
					case HorizontalAlignment.Left :
						lastButton=tbnALeft;
						tbnALeft.Pushed=true;
						tbnARight.Pushed=false;
						tbnACenter.Pushed=false;
						break;
					case HorizontalAlignment.Right :
						lastButton=tbnARight;
						tbnARight.Pushed=true;
						tbnALeft.Pushed=false;
						tbnACenter.Pushed=false;
						break;
					case HorizontalAlignment.Center :
						lastButton=tbnACenter;
						tbnACenter.Pushed=true;
						tbnALeft.Pushed=false;
						tbnARight.Pushed=false;
						break;
					// Any other alignment value leaves all three buttons released and forgets the
					// last button.
					default :
						lastButton=null;
						tbnACenter.Pushed=false;
						tbnALeft.Pushed=false;
						tbnARight.Pushed=false;
						break;				
				}			
			}
		}
	}
}
