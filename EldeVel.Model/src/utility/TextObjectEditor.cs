/*
 * Edits a Text object in place. EditTextObject hides the text and covers its on-screen bounds with
 * a rich-text editor inside a resize box, alongside a pop-up tool window. It then loads the stored
 * RTF with a font built from the object's properties. Closing the pop-up, hiding the box or
 * pressing Escape runs CloseEditor. That method measures the typed text, converts the box back to
 * world coordinates and writes position, frame, scale and RTF onto the object. The text is
 * re-added to the page only if it has visible content. When anything changed, an EditTextCommand
 * carrying old and new values goes to the command manager.
 */
namespace EldeVel.Model.utility
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	using EldeVel.Localization;
	using EldeVel.Model.Abstractions;
	using EldeVel.Model.Commands;
	using EldeVel.Model.Dialogs;
	using EldeVel.Model.Drawn;
	using EldeVel.Model.Interface;
	using EldeVel.Model.Property;
	using EldeVel.Utility;

	using Font = System.Drawing.Font;


	/// <summary>
	/// The text object editor.
	/// </summary>
	public sealed class TextObjectEditor
	{
		/// <summary>
		/// The m_abstract text.
		/// </summary>
		private readonly AbstractTextualObject m_abstractText;

		/// <summary>
		/// The m_controller.
		/// </summary>
		private readonly IController m_controller;

		/// <summary>
		/// The m_page.
		/// </summary>
		private readonly Page m_page;

		/// <summary>
		/// The m_text.
		/// </summary>
		private readonly Text m_text;

		/// <summary>
		/// The m_view.
		/// </summary>
		private readonly IView m_view;

		/// <summary>
		/// The m_editor.
		/// </summary>
		private Editor m_editor;

		/// <summary>
		/// The m_is editor disposed.
		/// </summary>
		private bool m_isEditorDisposed;

		/// <summary>
		/// The m_old position.
		/// </summary>
		private PointF m_oldPosition;

		/// <summary>
		/// The m_old rtf.
		/// </summary>
		private String m_oldRtf;

		/// <summary>
		/// The m_old scale.
		/// </summary>
		private PointF m_oldScale;

		/// <summary>
		/// The m_old size.
		/// </summary>
		private AbstractRectangle m_oldSize;

		/// <summary>
		/// The m_resize box.
		/// </summary>
		private ResizeBox m_resizeBox;

		/// <summary>
		/// Initializes a new instance of the <see cref="TextObjectEditor"/> class.
		/// </summary>
		/// <param name="controller">
		/// The controller.
		/// </param>
		/// <param name="view">
		/// The view.
		/// </param>
		/// <param name="text">
		/// The text.
		/// </param>
		public TextObjectEditor(IController controller, IView view, Text text)
		{
			m_controller = controller;
			m_view = view;
			m_page = m_view.Page;
			m_text = text;
			m_abstractText = m_text.AbstractTextualObject;
		}

		/// <summary>
		/// The edit text object.
		/// </summary>
		public void EditTextObject()
		{
			// Text locked in any mode other than LockChildren, or with edit mode off, is left
			// untouched and no editor is created.
			if ((m_text.LockMode != LockMode.None) && (m_text.LockMode != LockMode.LockChildren))
			{
				return;
			}

			if (!m_text.IsEditModeEnabled)
			{
				return;
			}

			m_isEditorDisposed = false;

			m_editor = new Editor { Presenter = m_controller };

			m_resizeBox = new ResizeBox(m_view.GetControl()) { Visible = false };
			m_editor.rtbText.WordWrap = true;
			m_editor.rtbText.ScrollBars = RichTextBoxScrollBars.None;
			m_resizeBox.Hide();
			m_editor.IsPopUp = true;
			m_editor.Hide();
			m_editor.Visible = false;
			// The handler sets the flag that CloseEditor checks so that it skips measuring and
			// saving once the editor's handle is gone.
			m_editor.HandleDestroyed += Editor_HandleDestroyed;
			// CloseEditor compares these snapshots of frame, position and scale to decide whether
			// an undo command is needed, and passes them as its old values.
			m_oldSize = m_text.Frame.Clone();
			m_oldPosition = new PointF(m_text.Position.X, m_text.Position.Y);
			m_oldScale = new PointF(m_text.Scale.X, m_text.Scale.Y);
			// This corner uses the unscaled frame and only positions the pop-up tool; the resize
			// box below uses the scaled size.
			PointF viewTopLeft =
				m_view.WorldPointToViewPoint(
											 new PointF(
														m_text.Position.X - (m_text.Frame.Point2.X / 2),
														m_text.Position.Y - (m_text.Frame.Point2.Y / 2)));
			m_editor.TabIndex = 0;
			m_editor.Text = string.Empty;
			m_resizeBox.Parent = m_view.GetControl();
			m_resizeBox.Controls.Add(m_editor);
			m_editor.Dock = DockStyle.Fill;

			#region Calculating corners coordinates

			// Absolute scale keeps flipped text at a positive size: a frame 100 wide with scale X
			// of -2 gives 200, so x1 is 100 left of the position.
			float scaledWidth = m_text.Frame.Point2.X * Math.Abs(m_text.Scale.X);
			float scaledHeight = m_text.Frame.Point2.Y * Math.Abs(m_text.Scale.Y);
			float x1 = m_text.Position.X - (scaledWidth / 2);
			float y1 = m_text.Position.Y - (scaledHeight / 2);
			PointF topLeft = m_view.WorldPointToViewPoint(new PointF(x1, y1));

			float x2 = m_text.Position.X + (scaledWidth / 2);
			float y2 = m_text.Position.Y + (scaledHeight / 2);
			PointF bottomRight = m_view.WorldPointToViewPoint(new PointF(x2, y2));

			#endregion

			// The box adds its border on every side, plus 2 extra pixels in width.
			var objectSize =
				new Size(
						 (int)Math.Round(bottomRight.X - topLeft.X) + 2 + (m_resizeBox.BorderWidth * 2),
						 (int)Math.Round(bottomRight.Y - topLeft.Y) + (m_resizeBox.BorderWidth * 2));
			m_editor.Name = "Rich";
			m_editor.Renovate();
			Rectangle rectDisplay = Screen.GetWorkingArea(m_view.GetControl());
			Point screenTopLeft = m_view.PointToScreen(new Point(0, 0));

			//find position in the screen
			int xPosition =
				Math.Min(
						 (int)viewTopLeft.X - m_resizeBox.BorderWidth,
						 rectDisplay.Right - m_editor.PopUpTool.Size.Width - screenTopLeft.X);
			// The pop-up sits above the box but is kept from passing the right or top edge of the
			// screen working area. Those edges are shifted into view coordinates by subtracting
			// the view's screen origin.
			int yPosition =
				Math.Max(
						 (int)viewTopLeft.Y - (m_editor.PopUpTool.Size.Height + m_resizeBox.BorderWidth),
						 rectDisplay.Top - screenTopLeft.Y);

			//find position working view
			m_editor.PopUpTool.StartPosition = FormStartPosition.Manual;
			m_editor.PopUpTool.Location = m_view.PointToScreen(new Point(xPosition, yPosition));

			// Initialy create richtextbox with the default text style.
			var fontName = "Courier New";
			// These defaults are used for the editor font when the object has no matching
			// property.
			var fontSize = 16;
			var fontColor = Color.Empty;
			FontStyle fontStyle = FontStyle.Regular;
			var alignment = HorizontalAlignment.Left;

			foreach (var pair in m_text.Properties)
			{
				switch (pair.Key)
				{
					case PropertyTypes.FontFamily:
						fontName = ((FontFamilyPropertyValue)pair.Value).Family;
						break;
					case PropertyTypes.FontSize:
						fontSize = (int)((FontSizePropertyValue)pair.Value).Size;
						break;
					case PropertyTypes.FontBold:
						if (((FontBoldPropertyValue)pair.Value).Bold)
						{
							fontStyle |= FontStyle.Bold;
						}

						break;
					case PropertyTypes.FontItalic:
						if (((FontItalicPropertyValue)pair.Value).Italic)
						{
							fontStyle |= FontStyle.Italic;
						}

						break;
					case PropertyTypes.FontUnderline:
						if (((FontUnderlinePropertyValue)pair.Value).Underline)
						{
							fontStyle |= FontStyle.Underline;
						}

						break;
					case PropertyTypes.Color:
						// In GUI it imediatly represent the color value.
						Color color = ((ColorPropertyValue)pair.Value).Color;
						// Only red, green and blue are kept, so the editor color is always opaque.
						fontColor = Color.FromArgb(color.R, color.G, color.B);
						break;
					case PropertyTypes.Background:
						break;
					case PropertyTypes.SubscriptText:
						break;
					case PropertyTypes.BulletText:
						break;
				}
			}

			m_oldRtf = m_abstractText.RTFText;
			var oldStyle = new TextStyle();
			if (m_oldRtf != string.Empty)
			{
				RTFFormater.GetTextStyle(m_oldRtf);
			}

			// Hiding the object leaves only the editor on screen in its place.
			m_text.Visible = false;
			m_view.UpdateView(false);

			m_resizeBox.Location = new Point((int)Math.Round(topLeft.X) - m_resizeBox.BorderWidth, (int)Math.Round(topLeft.Y) - m_resizeBox.BorderWidth);
			m_resizeBox.Size = objectSize;
			m_editor.PopUpTool.Show();
			m_editor.Visible = true;
			m_resizeBox.Visible = true;
			m_editor.Show();
			m_editor.Focus();

			// The close handlers are attached only after the box and pop-up are shown, so making
			// them visible does not trigger CloseEditor.
			m_resizeBox.VisibleChanged += ResizeBox_VisibleChanged;
			m_editor.rtbText.KeyDown += RtbText_KeyDown;
			m_editor.PopUpTool.Closed += PopupTool_LostFocus;

			m_editor.rtbText.Font = new Font(fontName, fontSize, fontStyle);
			oldStyle.Alignment = alignment;
			oldStyle.EventType = EventType.PropertyLocked | EventType.PropertyContent | EventType.PropertyStyle;
			oldStyle.Style = fontStyle;
			oldStyle.FontName = m_editor.rtbText.Font.Name;
			oldStyle.FontSize = fontSize;
			oldStyle.Color = fontColor;
			m_editor.IsHoldSize = true;
			m_editor.SetTextStyle(oldStyle);
			m_editor.rtbText.ZoomFactor = 1;
			m_editor.rtbText.ZoomFactor = m_view.Zoom;
			m_editor.rtbText.Rtf = m_oldRtf;
			m_resizeBox.Size = objectSize;
			m_editor.IsHoldSize = false;
			m_editor.rtbText.ZoomFactor = 1;
			m_editor.rtbText.ZoomFactor = m_view.Zoom;
			m_editor.rtbText.SelectionStart = 0;
			// Puts the caret at the end of the loaded text.
			m_editor.rtbText.SelectionStart = m_editor.rtbText.TextLength;

			// The pop-up stays above other windows except when the current page's caption is
			// "Transparent".
			if (m_controller.GetCurrentPage().Caption != "Transparent")
			{
				m_editor.PopUpTool.TopMost = true;
			}
		}

		/// <summary>
		/// The close editor.
		/// </summary>
		private void CloseEditor()
		{
			// The index is taken before removal so the text can go back at the same z-order
			// position.
			int index = m_page.IndexOf(m_text);
			if (!m_isEditorDisposed)
			{
				m_page.Remove(m_text);
			}
			m_text.Visible = true;

			// When the editor handle is already gone, the text stays on the page as it was and
			// nothing is saved.
			if (m_isEditorDisposed)
			{
				return;
			}

			// Detaching these handlers first keeps the hiding and disposal below from raising
			// these events and re-entering this method.
			m_resizeBox.VisibleChanged -= ResizeBox_VisibleChanged;
			m_editor.rtbText.KeyDown -= RtbText_KeyDown;
			m_editor.PopUpTool.Closed -= PopupTool_LostFocus;

			#region Measuring selected text width and height

			var tsize = (SizeF)m_editor.ActualTextSize;

			//index of last char (strip)
			int max = m_editor.rtbText.TextLength;
			// Grows the measured size to reach the farthest character position, then caps the
			// height at the editor's height.
			for (int i = 0; i < max; i++)
			{
				if (m_editor.rtbText.GetPositionFromCharIndex(i).X > tsize.Width)
				{
					Point p = m_editor.rtbText.GetPositionFromCharIndex(i);
					tsize.Width = p.X;
				}

				if (m_editor.rtbText.GetPositionFromCharIndex(i).Y > tsize.Height)
				{
					Point p = m_editor.rtbText.GetPositionFromCharIndex(i);
					tsize.Height = p.Y;
				}
			}

			if (tsize.Height > m_editor.Height)
			{
				tsize.Height = m_editor.Height;
			}

			#endregion

			//Invalidate old size.
			// (undo command will ad it's own invalidate region).
			if (m_resizeBox.Visible)
			{
				m_resizeBox.Hide();
			}

			m_editor.PopUpTool.Hide();

			// The box's inner corners are converted back to world points, and the center becomes
			// the new position; for example, a top-left of (10,20) with a size of (100,40) gives
			// (60,40).
			PointF topLeft =
				m_view.ViewPointToWorldPoint(
											 new PointF(
														m_resizeBox.Location.X + m_resizeBox.BorderWidth,
														m_resizeBox.Location.Y + m_resizeBox.BorderWidth));
			PointF bottomRight =
				m_view.ViewPointToWorldPoint(
											 new PointF(
														m_resizeBox.Location.X + tsize.Width + m_resizeBox.BorderWidth,
														m_resizeBox.Location.Y + tsize.Height + m_resizeBox.BorderWidth));
			var size =
				new AbstractRectangle(new PointF(0, 0), new PointF(bottomRight.X - topLeft.X, bottomRight.Y - topLeft.Y));
			var position = new PointF(topLeft.X + (size.Point2.X / 2), topLeft.Y + (size.Point2.Y / 2));
			// The measured frame already holds the on-screen size, so the scale keeps only its
			// sign: -2 becomes -1 and 3 becomes 1.
			var newScale = new PointF(m_oldScale.X / Math.Abs(m_oldScale.X), m_oldScale.Y / Math.Abs(m_oldScale.Y));

			//Applying new position.
			m_text.Position = position;
			m_text.Frame = size;
			m_text.Scale = newScale;

			// The abstract text spans the frame symmetrically around its own origin.
			m_abstractText.Point1 = new PointF(
											   -Math.Abs(m_text.Frame.Point2.X / 2), -Math.Abs(m_text.Frame.Point2.Y / 2));
			m_abstractText.Point2 = new PointF(
											   Math.Abs(m_text.Frame.Point2.X / 2), Math.Abs(m_text.Frame.Point2.Y / 2));

			string newRtfText = m_editor.rtbText.Rtf;

			if (Locale.IsRightToLeft && Locale.IsRightToLeft && !newRtfText.Contains("Arabic") && !newRtfText.Contains("B7\\tab"))
			{
				// Existing rtlpar is renamed first so that the rtlpar produced from ltrpar on the
				// next line is not renamed again.
				newRtfText = newRtfText.Replace("rtlpar", "rtlch");
				newRtfText = newRtfText.Replace("ltrpar", "rtlpar");
			}

			m_abstractText.RTFText = newRtfText;
			bool isNewCreated;
			// Text that is empty or has no visible symbols is not put back on the page, and its
			// audio device is closed unless the status is "no file". Otherwise the text returns at
			// its old index, or on top if it was not found.
			if (m_editor.rtbText.TextLength == 0 ||
				!CreateTextCommand.IsTextContainsVisibleSimbols(m_editor.rtbText.Text))
			{
				isNewCreated = true;
				if (m_text.AudioDeviceStatus != "no file")
				{
					m_text.CloseAudioDevice(false);
				}
			}
			else
			{
				isNewCreated = false;
				if (index != -1)
				{
					m_page.Insert(index, m_text);
				}
				else
				{
					// add at top of z order
					m_page.Add(m_text);
				}
			}

			// The active view is saved before the editor controls are disposed, set back
			// afterwards and then redrawn.
			IView tempView = m_controller.ActiveView;
			m_editor.Visible = false;
			m_resizeBox.Visible = false;
			m_editor.Enabled = false;
			m_resizeBox.Enabled = false;

			m_resizeBox.Dispose();
			m_editor.PopUpTool.Dispose();
			m_editor.Dispose();
			GC.Collect();
			m_controller.ActiveView = tempView;
			m_controller.ActiveView.UpdateView();

			// An EditTextCommand is issued only when the RTF, frame, position or scale differs
			// from the snapshot; the strings are compared by value.
			if ((m_oldRtf != newRtfText) || (size.Point1 != m_oldSize.Point1) || (size.Point2 != m_oldSize.Point2) || (position != m_oldPosition) || (newScale != m_oldScale))
			{
				var command = new EditTextCommand(
													m_controller,
													m_controller.GetCurrentPage(),
													m_text,
													m_oldSize,
													m_oldPosition,
													m_oldScale,
													m_oldRtf,
													newRtfText,
													size,
													position,
													newScale,
													isNewCreated);

				CommandManager.Instance.ModifySelection(
														command,
														PointF.Empty,
														PointF.Empty,
														false,
														m_controller);
			}
		}

		/// <summary>
		/// The editor_ handle destroyed.
		/// </summary>
		/// <param name="sender">
		/// The sender.
		/// </param>
		/// <param name="e">
		/// The e.
		/// </param>
		private void Editor_HandleDestroyed(object sender, EventArgs e)
		{
			m_isEditorDisposed = true;
		}

		/// <summary>
		/// The popup tool_ lost focus.
		/// </summary>
		/// <param name="sender">
		/// The sender.
		/// </param>
		/// <param name="e">
		/// The e.
		/// </param>
		private void PopupTool_LostFocus(object sender, EventArgs e)
		{
			CloseEditor();
		}

		/// <summary>
		/// The resize box_ visible changed.
		/// </summary>
		/// <param name="sender">
		/// The sender.
		/// </param>
		/// <param name="e">
		/// The e.
		/// </param>
		private void ResizeBox_VisibleChanged(object sender, EventArgs e)
		{
			CloseEditor();
		}

		/// <summary>
		/// The rtb text_ key down.
		/// </summary>
		/// <param name="sender">
		/// The sender.
		/// </param>
		/// <param name="e">
		/// The e.
		/// </param>
		private void RtbText_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
			{
				// Escape goes through the same path as closing the pop-up or hiding the box, so
				// the edits are kept, not discarded.
				CloseEditor();
			}
		}
	}
}
