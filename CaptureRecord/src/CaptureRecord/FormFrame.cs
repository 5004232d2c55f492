/*
 * Draws a hollow red rectangle as a borderless form, kept off the taskbar, whose background is
 * transparent and whose edges are four 2-pixel red labels. SetFrame trims the requested rectangle
 * to one monitor's work area when that monitor is the only one it touches, then places the form
 * and its edges. SetFrameWide places the form exactly as given and repaints at once. GetFrame
 * returns the bounds that were actually applied.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace CaptureRecord
{
	/// <summary>
	/// Displays the Frame.
	/// </summary>
	public class FormFrame : System.Windows.Forms.Form
	{
		public System.Windows.Forms.Label topframe;
		public System.Windows.Forms.Label leftframe;
		public System.Windows.Forms.Label bottomframe;
		public System.Windows.Forms.Label rightframe;
		private System.ComponentModel.Container components;

		/// <summary>
		/// Constructs a new instance of this class.
		/// </summary>
		public FormFrame()
		{
            // The locale is set first because SetLocalization reads the title from it.
            ToolLocalizationCS.Locale.GetInstance().SetLocalization(System.Globalization.CultureInfo.CurrentCulture);
			InitializeComponent();
			SetLocalization();
			// Starts with an empty frame at the origin, replacing the designer layout of the edge
			// labels.
			SetFrame(0,0,0,0);
		}

        private void SetLocalization()
        {
            this.Text = ToolLocalizationCS.Locale.RecorderTitle;
        }

		/// <summary>
		/// Creates a new frame form with the specified size and position.
		/// </summary>
		/// <param name="left">Position of the left edge.</param>
		/// <param name="top">Position of the top.</param>
		/// <param name="width">Width of the frame.</param>
		/// <param name="height">Height of the frame.</param>
		public FormFrame(int left, int top, int width, int height)
		{
			InitializeComponent();
			SetFrame(left,top,width,height);
		}

		/// <summary>
		/// Return the current position and size of the frame.
		/// </summary>
		/// <param name="rFrame">Position and size of the frame.</param>
		public void GetFrame(ref Rectangle rFrame)
		{
			// Reads the applied bounds, so after SetFrame trims the rectangle this can be smaller
			// than what was requested.
			rFrame.Location = new Point(this.Left, this.Top);
			rFrame.Width    = this.Width;
			rFrame.Height   = this.Height;
		}

		/// <summary>
		/// Set a frame of the specified position and size.
		/// </summary>
		/// <param name="left">Position of the left edge.</param>
		/// <param name="top">Position of the top.</param>
		/// <param name="width">Width of the frame.</param>
		/// <param name="height">Height of the frame.</param>
		public void SetFrame(int left, int top, int width, int height)
		{
			// Eliminate the screen portion of the top or bottom of the screen.
			int nDisplay = 0;
			int nTarget = 0;
			// Counts the monitors that overlap the rectangle, and nDisplay ends as the last of
			// them. A monitor that misses the rectangle leaves an empty intersection with height
			// 0.
			for (int i=0; i<Screen.AllScreens.GetLength(0); i++)
			{
				Rectangle rDisplay = Screen.AllScreens[i].Bounds;
				rDisplay.Intersect(new Rectangle(new Point(left, top), new Size(width, height)));
				if (rDisplay.Height > 0)
				{
					nDisplay = i;
					nTarget++;
				}
			}
			// Trimming happens only when exactly one monitor is touched. A rectangle that spans
			// two monitors, or touches none, is placed as given.
			if (nTarget == 1)
			{
				Rectangle rWorkingArea = Screen.AllScreens[nDisplay].WorkingArea;
				// Trimming is skipped when the rectangle misses the work area entirely, for
				// example when it lies only over the taskbar.
				if (top < rWorkingArea.Bottom && rWorkingArea.Top < top+height
					&& left < rWorkingArea.Right && rWorkingArea.Left < left+width)
				{
					// With work area top 40, frame top 10 and height 200, height becomes 170 and
					// top becomes 40, so the bottom edge stays at 210.
					if (top < rWorkingArea.Top)
					{
						height -= rWorkingArea.Top - top;
						top = rWorkingArea.Top;
					}
					if (left < rWorkingArea.Left)
					{
						width -= rWorkingArea.Left - left;
						left = rWorkingArea.Left;
					}
					// With work area bottom 1040, frame top 1000 and height 80, height becomes 40.
					if (rWorkingArea.Bottom < top+height)
					{
						height = rWorkingArea.Bottom - top;
					}
					if (rWorkingArea.Right < left+width)
					{
						width = rWorkingArea.Right - left;
					}
				}
			}
			SetBounds(left,top,width,height);

			// The edges are sized from the form's Width and Height read after SetBounds rather
			// than from the requested values.
			topframe.SetBounds(0, 0, this.Width, 2);
			leftframe.SetBounds(0, 0, 2, this.Height);
			bottomframe.SetBounds(0, this.Height-2, this.Width, 2);
			rightframe.SetBounds(this.Width-2, 0, 2, this.Height);
		}

		/// <summary>
		/// Set a frame of the specified position and size.
		/// </summary>
		/// <param name="left">Position of the left edge.</param>
		/// <param name="top">Position of the top.</param>
		/// <param name="width">Width of the frame.</param>
		/// <param name="height">Height of the frame.</param>
		public void SetFrameWide(int left, int top, int width, int height)
		{
			SetBounds(left,top,width,height);

			topframe.SetBounds(0, 0, this.Width, 2);
			leftframe.SetBounds(0, 0, 2, this.Height);
			bottomframe.SetBounds(0, this.Height-2, this.Width, 2);
			rightframe.SetBounds(this.Width-2, 0, 2, this.Height);

			// Update repaints right away instead of waiting for the next paint message.
			this.Update();
		}

		/// <summary>
		/// Clean up the resource in use.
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

		#region Windows Form Designer generated code
		/// <summary>
		/// This is a necessary method for the designer support. -
		/// It is not allowed to edit the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.topframe = new System.Windows.Forms.Label();
			this.leftframe = new System.Windows.Forms.Label();
			this.bottomframe = new System.Windows.Forms.Label();
			this.rightframe = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// topframe
			// 
			this.topframe.BackColor = System.Drawing.Color.Red;
			this.topframe.Location = new System.Drawing.Point(0, 240);
			this.topframe.Name = "topframe";
			this.topframe.Size = new System.Drawing.Size(296, 24);
			this.topframe.TabIndex = 1;
			// 
			// leftframe
			// 
			this.leftframe.BackColor = System.Drawing.Color.Red;
			this.leftframe.Location = new System.Drawing.Point(0, 0);
			this.leftframe.Name = "leftframe";
			this.leftframe.Size = new System.Drawing.Size(16, 240);
			this.leftframe.TabIndex = 2;
			// 
			// bottomframe
			// 
			this.bottomframe.BackColor = System.Drawing.Color.Red;
			this.bottomframe.Location = new System.Drawing.Point(8, 8);
			this.bottomframe.Name = "bottomframe";
			this.bottomframe.Size = new System.Drawing.Size(272, 8);
			this.bottomframe.TabIndex = 3;
			// 
			// rightframe
			// 
			this.rightframe.BackColor = System.Drawing.Color.Red;
			this.rightframe.Location = new System.Drawing.Point(280, 24);
			this.rightframe.Name = "rightframe";
			this.rightframe.Size = new System.Drawing.Size(16, 232);
			this.rightframe.TabIndex = 4;
			// 
			// FormFrame
			// 
			this.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(292, 264);
			this.Controls.Add(this.rightframe);
			this.Controls.Add(this.bottomframe);
			this.Controls.Add(this.leftframe);
			this.Controls.Add(this.topframe);
			this.Cursor = System.Windows.Forms.Cursors.Default;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormFrame";
			this.ShowInTaskbar = false;
			this.Text = "CaptureRecord";
			this.TransparencyKey = System.Drawing.SystemColors.Control;
			this.ResumeLayout(false);

		}
		#endregion
	}
}
