/*
 * A radio button that shows its checked state through its background colour. The constructor
 * subscribes a handler to CheckedChanged, and that handler picks the colour.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace EldeVel.Model.Dialogs
{
	/// <summary>
	/// Summary description for HighlighterRadioButton.
	/// </summary>
	public class HighlighterRadioButton : RadioButton
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
	
		public HighlighterRadioButton()
		{
			// This call Must Be here.
			InitializeComponent();
		}

		#region Component Designer generated code
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null ) components.Dispose();
			base.Dispose( disposing );
		}
		#endregion
		
		private void InitializeComponent()
		{
			CheckedChanged += new EventHandler(HighlighterRadioButton_CheckedChanged);
		}

		private void HighlighterRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			// The colour changes only when Checked changes, so before the first change the button
			// keeps its default background.
			if ( Checked )
				BackColor = System.Drawing.SystemColors.ControlLightLight;
			else
				BackColor = System.Drawing.SystemColors.Control;
		}
	}
}
