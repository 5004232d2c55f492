/*
 * Hosts a toolbar in a small fixed tool window that floats over a FullScreenForm owner and hands
 * most of its work to that owner. Setting Toolbar sizes the window to fit the buttons, and the
 * Load handler then picks a font by locale and OS version. Keyboard shortcuts, child clicks and
 * some window messages are passed to the owner when it is a FullScreenForm. Closing never destroys
 * the window: it is hidden, the owner's layout is saved and the command in m_GuiCommand is
 * unchecked, so GuiCommand should be set before the user can close it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EldeVel.GUI;
using EldeVel.Utility;
using EldeVel.Localization;
using EldeVel.Model;
using EldeVel.Controller;
using SingletonRepository = EldeVel.Model.SingletonRepository;

namespace EldeVel
{
	public class FullscreenToolbar : Form
	{
		private ToolBar _toolbar;
    /// <summary>
    /// Command type that is unchecked in the mouse person's command manager when this window is
    /// closed, so the control that shows this toolbar stays in step with it.
    /// </summary>
    private GuiCommandType m_GuiCommand;
    /// <summary>
    /// Optional handler for the child notifications filtered in WndProc; while it is null those
    /// messages go to the base handling.
    /// </summary>
    public Clicker m_Clicker;

		// ------------------------------------------------------------------------- 
		public FullscreenToolbar()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Used when a caption is given; right-to-left settings are applied to the form before the
		/// title is set.
		/// </summary>
		public FullscreenToolbar(String Name)
		{
			InitializeComponent();
			RTLUtility.SetRightToLeft(this);

			this.Text = Name;
		}
    // ------------------------------------------------------------------------- 
    public ToolBar Toolbar
		{
			get 
			{
				return _toolbar;
			}

			set
			{
				// The setter also adds the toolbar to Controls and recomputes the client size from
				// its buttons.
				_toolbar = value;
				RTLUtility.SetRightToLeft(_toolbar);
				this.Controls.Add(_toolbar);
				if (_toolbar != null)
				{
					int width = 0;
					int height = 0;

					// Widths of all buttons, separators included, are summed, but height comes
					// only from real buttons: buttons 23, 8 and 23 pixels wide, the middle one a
					// separator, give a width of 54 and the taller height of the two outer ones.
					foreach(ToolBarButton tbb in _toolbar.Buttons)
					{
						width += tbb.Rectangle.Width;
						if (tbb.Rectangle.Height > height && tbb.Style != ToolBarButtonStyle.Separator )
							height = tbb.Rectangle.Height;
					}

					this.ClientSize = new Size(width, height);
				}
			}
		}

		// ------------------------------------------------------------------------- 
		public GuiCommandType GuiCommand
		{
			get { return m_GuiCommand; }
			set { m_GuiCommand = value; }
		}

		#region Component Designer code
		// ------------------------------------------------------------------------- 
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		// ------------------------------------------------------------------------- 
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		protected void InitializeComponent()
		{
			this.SuspendLayout();
			AutoScaleBaseSize = new Size(5, 13);

			ClientSize = new Size(498, 31);
			ControlBox = false;
			FormBorderStyle = FormBorderStyle.FixedToolWindow;
			Location = new Point(0,100);
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "FullscreenToolbar";
			ShowIcon = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			
			this.Load += new EventHandler(FullscreenToolbar_Load);
			this.Closing += new CancelEventHandler(FullscreenToolbar_Closing);
			this.FormClosing += new FormClosingEventHandler(FullscreenToolbar_FormClosing);
			this.ResumeLayout(false);
		}
		#endregion

		// ------------------------------------------------------------------------- 
    private void FullscreenToolbar_Load(object sender, EventArgs e)
		{
      // Font and size are set only at run time, so the designer keeps its defaults.
      if (!DesignMode)
		  {
		    // Asian locales get a 7-point font; other locales get 6.3 points when the OS major
		    // version is 6 or higher, and 7 points otherwise.
		    if (Locale.GetInstance().IsAsianLocale())
		      Font = new Font("Microsoft Sans Serif", 7F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)));
		    else
		    {
		      OperatingSystem osInfo = System.Environment.OSVersion;
		      if (osInfo.Version.Major >= 6)
		        Font = new Font("Microsoft Sans Serif", 6.3F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)));
		      else
		        Font = new Font("Microsoft Sans Serif", 7F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)));
		    }
        // After the font change the window takes the toolbar's own size, replacing the size the
        // Toolbar setter computed from its buttons; this only happens if the toolbar was set
        // before Load.
        if ( _toolbar != null )
          ClientSize = new Size(_toolbar.Width, _toolbar.Height);
      }
		}

		// ------------------------------------------------------------------------- 
		private void FullscreenToolbar_Closing(Object sender, CancelEventArgs e)
		{
			// Focus goes back to the owner first, so the fullscreen view keeps input once this
			// window is gone.
			if (Owner is FullScreenForm)
			{
				Owner.Focus();
			}
			// Cancelling turns every close into a hide, so the same instance can be shown again
			// later.
			e.Cancel = true;
			Hide();
			if (Owner is FullScreenForm)
			{
				((FullScreenForm)Owner).SaveLayout();
				// Unchecks this toolbar's command for the mouse person, so its toggle shows the
				// window as hidden.
				SingletonRepository.ServiceManager.GetPersonManager().GetMousePerson().GuiCommandManager.CheckCommand(m_GuiCommand, false);
			}
		}

		/// <summary>
		/// Shortcuts typed while this window has focus are sent to a FullScreenForm owner, and the
		/// owner's result is returned. The method returns false when the owner is another kind of
		/// form or the key is not mapped, and normal key handling then goes on.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData) 
		{
			if (Owner is FullScreenForm)
			{
				// Only the key code is compared here and modifiers are tested separately on
				// keyData, so Ctrl+Shift+X still counts as cut.
				Keys keys = (keyData & Keys.KeyCode);
				// Escape and Alt+Enter both go to the same owner method.
				if (keys == Keys.Escape)
				{
					return ((FullScreenForm)Owner).ProcessAltEnterKeys();
				}
				else if ( (((keyData & Keys.Control) != 0) && keys == Keys.X) || (((keyData & Keys.Shift) != 0) && keys == Keys.Delete) )
				{
					return ((FullScreenForm)Owner).ProcessCut();
				}
				else if ( (((keyData & Keys.Control) != 0) && keys == Keys.C) || (((keyData & Keys.Control) != 0) && keys == Keys.Insert) )
				{
					return ((FullScreenForm)Owner).ProcessCopy();
				}
				else if ( (((keyData & Keys.Control) != 0) && keys == Keys.V) || (((keyData & Keys.Shift) != 0) && keys == Keys.Insert) )
				{
					return ((FullScreenForm)Owner).ProcessPaste();
				}
				else if (keys == Keys.Delete)
				{
					return ((FullScreenForm)Owner).ProcessDelete();
				}
				else if ((((keyData & Keys.Alt) != 0) && keys == Keys.Return))
				{
					return ((FullScreenForm) Owner).ProcessAltEnterKeys();
				}
				else if ( keys == Keys.Next )
				{
					return ((FullScreenForm)Owner).ProcessPageNext();
				}
				else if ( keys == Keys.Prior )
				{
					return ((FullScreenForm)Owner).ProcessPagePrevious();
				}
				else if ( (((keyData & Keys.Control) != 0) && keys == Keys.S) )
				{
					return ((FullScreenForm)Owner).ProcessSave();
				}
				else if ( (((keyData & Keys.Control) != 0) && keys == Keys.Z) )
				{
					return ((FullScreenForm)Owner).ProcessUndo();
				}
				else if ( (((keyData & Keys.Control) != 0) && keys == Keys.Y) )
				{
					return ((FullScreenForm)Owner).ProcessRedo();
				}
				else if ( (((keyData & Keys.Control) != 0) && keys == Keys.O) )
				{
					return ((FullScreenForm)Owner).ProcessOpen();
				}
				else if ( (((keyData & Keys.Control) != 0) && keys == Keys.N) )
				{
					return ((FullScreenForm)Owner).ProcessNew();
				}
				else if ( (((keyData & Keys.Control) != 0) && keys == Keys.G) )
				{
					return ((FullScreenForm)Owner).ProcessCtrlGKeys();
				}
				else if ( (((keyData & Keys.Control) != 0) && keys == Keys.U) )
				{
					return ((FullScreenForm)Owner).ProcessCtrlUKeys();
				}
				else if ( (((keyData & Keys.Control) != 0) && keys == Keys.A) )
				{
					return ((FullScreenForm)Owner).ProcessCtrlAKeys();
				}
				else if ( keys == Keys.F12 )
				{
					return ((FullScreenForm)Owner).ProcessF12();
				}
			}
			return false;
		}

		// ------------------------------------------------------------------------- 
		protected override void WndProc(ref Message m) 
		{
			// Handled cases return without calling base.WndProc; every case that breaks out falls
			// through to it.
			switch (m.Msg)
			{
				// When the owner is a FullScreenForm, this message saves the owner's layout and is
				// swallowed.
				case 0x232:
					if( Owner is FullScreenForm )
					{
						((FullScreenForm)Owner).SaveLayout();
						return;
					}
					break;
				case 0x210:
					// Only these two WParam values, and only with a Clicker set, are routed to it
					// with the cursor's screen position at that moment.
					if( (int)m.WParam == 0x201 || (int)m.WParam == 0x204 )
					{
						if( m_Clicker != null )
						{
							Point cursorPosition = Cursor.Position;

							m_Clicker.Do( this, cursorPosition );
							return;
						}
					}

					break;

				case 0x7B:
				{
					// x takes the low 16 bits as a signed short, so a negative coordinate keeps
					// its sign; y is LParam shifted right by 16.
					int xPos = unchecked( (short)((long)m.LParam & 0xFFFF) ); 
					int yPos = unchecked( (int)((long)m.LParam >> 16) );
					Point client = PointToClient(new Point(xPos, yPos));

					if( client.Y < 0 ) //the empty space above the child forms which is grab bar area
					{
						// The menu opens at the point in client coordinates.
						MenuController.GetInstance().FullscreenToolbarsMenu.Show(this, client);
						return;
					}
					
					break;
				}
				case 0x11:
					// This message is always answered with 1 and never reaches the base handler.
					m.Result = (IntPtr)1;
					return;
				default:
					break;
			}
			base.WndProc( ref m );
		}

		private void FullscreenToolbar_FormClosing(object sender, FormClosingEventArgs e)
		{
			// The owner is activated whenever a close is requested, even though the Closing
			// handler cancels the close and hides the window instead.
			if (Owner is FullScreenForm)
			{
				((FullScreenForm)Owner).Activate();
			}
		}
	}
}
