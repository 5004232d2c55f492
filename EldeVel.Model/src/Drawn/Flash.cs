using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Media;
using EldeVel.Model.Property;
using EldeVel.Model.SingletonRepository;
using EldeVel.Model.Visitors;
using EldeVel.Utility;
using EldeVel;
using System.Windows.Forms;
using Microsoft.Win32;
using AxShockwaveFlashObjects;
namespace EldeVel.Model.Drawn
{
	/// <summary>
	/// Flash object.
	/// </summary>
	public sealed class Flash : BaseMediaObject
	{
		/// <summary>
		/// Picture of the movie as it was last shown, kept with the object on the clipboard.
		/// </summary>
		public Bitmap BitmapScreenShot { get; set; }

		#region Constructors
		/// <summary>
		/// Default constructor.
		/// </summary>
		public Flash()
		{
		}


		/// <summary>
		/// Constructor taking a path of the file.
		/// </summary>
		/// <param name="path">File path.</param>
		public Flash(String path)
		{
			// Only the path constructor adds this property and creates the control; the default
			// constructor used by cloning leaves both to CopyTo.
			this.Properties.Add(PropertyTypes.FillWeight, new LineWeightPropertyValue(4));
			this.FileName = path;
			CreateControl();
		}
		#endregion


		#region Properties
		/// <summary>
		/// Indicates if the media control can be shown.
		/// </summary>
		public override bool CanShowMediaControl
		{
			// Hides the media control when the Flash player reported an error.
			get { return base.CanShowMediaControl && !MediaControl.HasError; }
		}
		#endregion
			
		#region Methods

		/// <summary>
		/// Checks if the flash control is installed on the current machine.
		/// </summary>
		public static void CheckFlashControl()
		{
			String configValue = ServiceManager.GetEBConfigManager().GetProperties().FlashControl;
			// The config value "1" forces Flash on and "0" forces it off; any other value falls
			// back to the registry checks.
			if (configValue == "1") return;
			if (configValue == "0")
			{
				throw new NotSupportedException();
			}
			RegistryKey rk = Registry.ClassesRoot.OpenSubKey("CLSID\\{D27CDB6E-AE6D-11cf-96B8-444553540000}");
			if (rk == null) 
			{
				throw new NotSupportedException();
			}
			rk.Close();
			
			rk = Registry.ClassesRoot.OpenSubKey("CLSID\\{D27CDB6E-AE6D-11cf-96B8-444553540000}\\ProgID");
			if (rk == null) 
			{
				throw new NotSupportedException();
			}

			String progString = (String)rk.GetValue(null);
			rk.Close();
			// A registered player whose ProgID is this exact value is reported as unsupported.
			if (progString == "ShockwaveFlash.ShockwaveFlash.1")
			{
				throw new NotSupportedException();
			}
		}

		public Flash Clone()
		{
			return (Flash)CloneInternal();
		}

		public Flash CloneWithControl()
		{
			return (Flash)CloneWithControlInternal();
		}

		/// <summary>
		/// Visitor pattern method.
		/// </summary>
		/// <param name="visitor">Visitor pattern object.</param>
		public override void VisitObject(IVisitor visitor)
		{
			visitor.VisitFlash(this);
		}

		/// <summary>
		/// Given a flash control adds event handlers.
		/// </summary>
		protected override void AddEventHandlers()
		{
			// Hard cast, so MediaControl must be a FlashControl or null.
			FlashControl flashControl = (FlashControl)this.MediaControl;
			if (flashControl != null)
			{
				flashControl.OnReadyStateChange += new _IShockwaveFlashEvents_OnReadyStateChangeEventHandler(Player_PlayStateChange);
				flashControl.GotFocus += new EventHandler(Player_GotFocus);
			}
		}
		
		/// <summary>
		/// Checks if flash control is installed on the machine.
		/// </summary>
		protected override void CheckMediaControlVersion()
		{
			Flash.CheckFlashControl();
		}
		
		/// <summary>
		/// Creates a copy of this object and its state.
		/// </summary>
		protected override Object CloneInternal()
		{
			Flash shape = new Flash();
			this.CopyTo(shape, false);
			return shape;
		}

		/// <summary>
		/// Creates a full copy of this object and its state.
		/// </summary>
		protected override BaseMediaObject CloneWithControlInternal()
		{
			Flash shape = new Flash();
			this.CopyTo(shape, true);
			return shape;
		}
		
		/// <summary>
		/// Given a flash control creates its platform (instance).
		/// </summary>
		/// <returns>Returns a flash control.</returns>
		protected override IMediaControl CreateControlInstance()
		{
			return new FlashControl();
		}
		
		/// <summary>
		/// Draw mode operation for flash control.
		/// </summary>
		/// <param name="g">Graphics object for drawing.</param>
		protected override void DrawMediaObject(Graphics g)
		{
			#region preconditions
			if (MediaControl != null && MediaControl.HasError)
			{
				// If the player failed, a plain gray fill is drawn in place of the media.
				g.Clear(Color.Gray);
				return;
			}
			#endregion
		
			base.DrawMediaObject(g);
		}

		/// <summary>
		/// Removes event handlers from existing flash control.
		/// </summary>
		protected override void RemoveEventHandlers()
		{
			FlashControl flashControl = (FlashControl)this.MediaControl;
			if (flashControl != null)
			{
				// Removing a new delegate instance works because delegate equality compares the
				// target and the method.
				flashControl.OnReadyStateChange -= new _IShockwaveFlashEvents_OnReadyStateChangeEventHandler(Player_PlayStateChange);
				flashControl.GotFocus -= new EventHandler(Player_GotFocus);
			}
		}

		/// <summary>
		/// Indicates whether an item contains flash media.
		/// </summary>
		public override bool ContainsFlashMedia()
		{
			// A missing MediaControl counts as no error, as in DrawMediaObject.
			return MediaControl == null || MediaControl.HasError != true;
		}

		/// <summary>
		/// Updates the control region when the flash control gets the focus.
		/// </summary>
		/// <param name="sender">Method caller.</param>
		/// <param name="e">Event args.</param>
		private void Player_GotFocus(object sender, EventArgs e)
		{
			UpdateControlRegion();
		}

		/// <summary>
		/// Inits the frame after a flash object is marked as loaded (or ready to play).
		/// </summary>
		/// <param name="sender">Method caller.</param>
		/// <param name="e">Event arguments.</param>
		private void Player_PlayStateChange(object sender, _IShockwaveFlashEvents_OnReadyStateChangeEvent e)
		{
			InitializeFrame();
		}
		#endregion
	}
}
