/*
 * Mirrors a Windows Forms user interface for right-to-left locales when Locale.IsRightToLeft is
 * true, and otherwise leaves everything unchanged. The SetRightToLeft overloads walk a control
 * tree: the Control overload picks a type-specific overload by runtime type, and container
 * overloads handle their children before marking themselves right-to-left. Panels and group boxes
 * also mirror their children's positions, anchors and docking, while status bars and toolbars are
 * mirrored through a Win32 extended window style. Other helpers flip images horizontally and add
 * direction characters to strings.
 */
namespace EldeVel.Localization
{
	public static class RTLUtility
	{
		public static void SetRightToLeft(System.Windows.Forms.Form form)
		{
			if (form == null)
			{
				return;
			}
			// The RightToLeft check makes repeat calls cheap, because a form that is already Yes
			// is skipped along with all its children.
			if (Locale.IsRightToLeft && form.RightToLeft != System.Windows.Forms.RightToLeft.Yes)
			{
				System.Windows.Forms.StatusBar statusBarControl = null;
				// Children are handled before the form is set to Yes. RightToLeft is an ambient
				// property, so a child left at Inherit would read Yes afterwards and be skipped by
				// its own guard. Status bars are held back and handled only after the form is
				// switched; if there are several, the variable holds the last one found.
				foreach (System.Windows.Forms.Control control in form.Controls)
				{
					if (control is System.Windows.Forms.StatusBar)
					{
						statusBarControl = (System.Windows.Forms.StatusBar)control;
					}
					else
					{
						SetRightToLeft(control);
					}
				}
				form.RightToLeftLayout = true;
				form.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
				if (statusBarControl != null)
				{
					SetRightToLeft(statusBarControl);
				}
				if (form.Modal)
				{
					form.DialogResult = System.Windows.Forms.DialogResult.None;
				}
				form.Focus();
			}
		}

		public static void SetRightToLeft(System.Windows.Forms.Control control)
		{
			if (control == null)
			{
				return;
			}
			// Dispatches on runtime type so each kind gets its own treatment. Types with no branch
			// here only have RightToLeft set to Yes.
			if (Locale.IsRightToLeft && control.RightToLeft != System.Windows.Forms.RightToLeft.Yes)
			{
				if (control is System.Windows.Forms.Panel)
				{
					SetRightToLeft((System.Windows.Forms.Panel)control);
				}
				else if (control is System.Windows.Forms.UserControl)
				{
					SetRightToLeft((System.Windows.Forms.UserControl)control);
				}
				else if (control is System.Windows.Forms.ListView)
				{
					SetRightToLeft((System.Windows.Forms.ListView)control);
				}
				else if (control is System.Windows.Forms.TreeView)
				{
					SetRightToLeft((System.Windows.Forms.TreeView)control);
				}
				else if (control is System.Windows.Forms.GroupBox)
				{
					SetRightToLeft((System.Windows.Forms.GroupBox)control);
				}
				else if (control is System.Windows.Forms.StatusBar)
				{
					SetRightToLeft((System.Windows.Forms.StatusBar)control);
				}
				else if (control is System.Windows.Forms.ToolBar)
				{
					SetRightToLeft((System.Windows.Forms.ToolBar)control);
				}
				else if (control is System.Windows.Forms.SplitContainer)
				{
					// Panel1 and Panel2 are splitter panels, which derive from Panel, so they go
					// to the Panel overload and have their children mirrored. The container itself
					// is set to Yes only after both panels.
					SetRightToLeft(((System.Windows.Forms.SplitContainer)control).Panel1);
					SetRightToLeft(((System.Windows.Forms.SplitContainer)control).Panel2);
					control.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
				}
				else if (control is System.Windows.Forms.ProgressBar)
				{
					SetRightToLeft((System.Windows.Forms.ProgressBar)control);
				}
				else
				{
					control.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
				}
			}
		}

		public static void SetRightToLeft(System.Windows.Forms.UserControl userControl)
		{
			if (userControl == null)
			{
				return;
			}
			if (Locale.IsRightToLeft && userControl.RightToLeft != System.Windows.Forms.RightToLeft.Yes)
			{
				// Children go first for the same ambient-property reason as in the form overload.
				foreach (System.Windows.Forms.Control control in userControl.Controls)
				{
					SetRightToLeft(control);
				}
				userControl.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			}
		}

		public static void SetRightToLeft(System.Windows.Forms.ListView listViewControl)
		{
			if (listViewControl == null)
			{
				return;
			}
			if (Locale.IsRightToLeft && listViewControl.RightToLeft != System.Windows.Forms.RightToLeft.Yes)
			{
				// RightToLeftLayout mirrors the whole control, not just its text direction.
				listViewControl.RightToLeftLayout = true;
				listViewControl.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			}
		}

		public static void SetRightToLeft(System.Windows.Forms.TreeView treeViewControl)
		{
			if (treeViewControl == null)
			{
				return;
			}
			if (Locale.IsRightToLeft && treeViewControl.RightToLeft != System.Windows.Forms.RightToLeft.Yes)
			{
				treeViewControl.RightToLeftLayout = true;
				treeViewControl.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			}
		}

		public static void SetRightToLeft(System.Windows.Forms.ProgressBar proBarControl)
		{
			if (proBarControl == null)
			{
				return;
			}
			if (Locale.IsRightToLeft && proBarControl.RightToLeft != System.Windows.Forms.RightToLeft.Yes)
			{
				proBarControl.RightToLeftLayout = true;
				proBarControl.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			}
		}

		public static void SetRightToLeft(System.Windows.Forms.Panel panelControl)
		{
			if (panelControl == null)
			{
				return;
			}
			if (Locale.IsRightToLeft && panelControl.RightToLeft != System.Windows.Forms.RightToLeft.Yes)
			{
				SetRightToLeftLayoutPanelAndGroup(panelControl);
			}
		}

		public static void SetRightToLeft(System.Windows.Forms.GroupBox groupBoxControl)
		{
			if (groupBoxControl == null)
			{
				return;
			}
			if (Locale.IsRightToLeft && groupBoxControl.RightToLeft != System.Windows.Forms.RightToLeft.Yes)
			{
				SetRightToLeftLayoutPanelAndGroup(groupBoxControl);
			}
		}

		public static void SetRightToLeft(System.Windows.Forms.StatusBar statusBarControl)
		{
			if (statusBarControl == null)
			{
				return;
			}
			// There is no RightToLeft guard here, so each call swaps the alignments again. A
			// second call puts them back. Center panels are never changed.
			if (Locale.IsRightToLeft)
			{
				foreach (System.Windows.Forms.StatusBarPanel panel in statusBarControl.Panels)
				{
					if (panel.Alignment == System.Windows.Forms.HorizontalAlignment.Left)
					{
						panel.Alignment = System.Windows.Forms.HorizontalAlignment.Right;
					}
					else if (panel.Alignment == System.Windows.Forms.HorizontalAlignment.Right)
					{
						panel.Alignment = System.Windows.Forms.HorizontalAlignment.Left;
					}
				}
				SetRightToLeftLayoutWin32(statusBarControl);
			}
		}

		public static void SetRightToLeft(System.Windows.Forms.ToolBar toolBarControl)
		{
			if (toolBarControl == null)
			{
				return;
			}
			if (Locale.IsRightToLeft)
			{
				SetRightToLeftLayoutWin32(toolBarControl);
			}
		}

		/// <summary>
		/// Returns Left when the locale is right-to-left and Right otherwise.
		/// </summary>
		public static System.Windows.Forms.LeftRightAlignment GetContextMenuAlignment()
		{
			if (!Locale.IsRightToLeft)
			{
				return System.Windows.Forms.LeftRightAlignment.Right;
			}
			return System.Windows.Forms.LeftRightAlignment.Left;
		}

		public static void SetRightToLeft(System.Windows.Forms.ContextMenu menu)
		{
			if (menu == null)
			{
				return;
			}
			if (Locale.IsRightToLeft)
			{
				// Setting No first means the following Yes is always a change from a different
				// value, even if the menu was already Yes.
				menu.RightToLeft = System.Windows.Forms.RightToLeft.No;
				menu.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			}
		}

		/// <summary>
		/// Skips the RightToLeft guard and every child, applying only the mirrored window style.
		/// </summary>
		public static void ForceSetRightToLeft(System.Windows.Forms.Control forceControl)
		{
			if (Locale.IsRightToLeft)
			{
				SetRightToLeftLayoutWin32(forceControl);
			}
		}

		public static void SetRightToLeft(System.Windows.Forms.ImageList imageList)
		{
			SetRightToLeft(imageList, null);
		}

		public static void SetRightToLeft(System.Windows.Forms.ImageList imageList, System.Collections.Generic.ICollection<int> unprocessImageIndex)
		{
			if (!Locale.IsRightToLeft)
			{
				return;
			}
			// A null skip list becomes an empty array, which implements ICollection<int>, so
			// Contains can be called safely below.
			if (unprocessImageIndex == null)
			{
				unprocessImageIndex = new int[0];
			}
			// Flips images in place with no guard, so running this twice on the same list restores
			// the originals. Indices in the skip list keep their orientation.
			for (int i = 0; i < imageList.Images.Count; i++)
			{
				if (!unprocessImageIndex.Contains(i))
				{
					System.Drawing.Image image = imageList.Images[i];
					image.RotateFlip(System.Drawing.RotateFlipType.RotateNoneFlipX);
					// The flipped image is assigned back at the same index, so the list holds the
					// flipped version.
					imageList.Images[i] = image;
				}
			}
		}

		public static void SetRightToLeft(System.Drawing.Image image)
		{
			if (image != null && Locale.IsRightToLeft)
			{
				image.RotateFlip(System.Drawing.RotateFlipType.RotateNoneFlipX);
			}
		}

		public static string StringFormatLRO(string str)
		{
			// Prepends character 8237 to the whole string; a null str gives just that character.
			return (char)8237 + str;
		}

		public static string StringFormatRLO(string str)
		{
			return (char)8238 + str;
		}

		public static string StringReplaceLRO(string str)
		{
			// Inserts character 8237 before every opening parenthesis. Calling this on null
			// throws.
			return str.Replace("(", (char)8237 + "(");
		}

		public static string StringReplaceLRM(string str)
		{
			// Inserts character 8206 after each ')', backslash and '/', and before each "8x8" and
			// each '4'. For example, "a/4" becomes "a/" + 8206 + 8206 + "4".
			return str.Replace(")", ")" + (char)8206).Replace("\\", "\\" + (char)8206).Replace("/", "/" + (char)8206).Replace("8x8", (char)8206 + "8x8").Replace("4", (char)8206 + "4");
		}

		/// <summary>
		/// Mirrors child positions inside the container. Children whose type full name is
		/// EldeVel.View.GraphicsView keep their place and docking but are still recursed into.
		/// </summary>
		private static void SetRightToLeftLayoutPanelAndGroup(System.Windows.Forms.Control control)
		{
			foreach (System.Windows.Forms.Control control2 in control.Controls)
			{
				if (control2.GetType().FullName != "EldeVel.View.GraphicsView")
				{
					if (control2.Dock == System.Windows.Forms.DockStyle.None)
					{
						// Reflects the child across the container's width. For example, with width
						// 300, Left 20 and Width 100, the new Left is 300 - 20 - 100 = 180.
						control2.Left = control.Width - control2.Left - control2.Width;
						// Only one-sided anchors are swapped, Left to Right or Right to Left.
						// Anchors on both sides or on neither stay as they are.
						if ((control2.Anchor & System.Windows.Forms.AnchorStyles.Left) != System.Windows.Forms.AnchorStyles.None)
						{
							if ((control2.Anchor & System.Windows.Forms.AnchorStyles.Right) == System.Windows.Forms.AnchorStyles.None)
							{
								control2.Anchor &= ~System.Windows.Forms.AnchorStyles.Left;
								control2.Anchor |= System.Windows.Forms.AnchorStyles.Right;
							}
						}
						else if ((control2.Anchor & System.Windows.Forms.AnchorStyles.Right) != System.Windows.Forms.AnchorStyles.None && (control2.Anchor & System.Windows.Forms.AnchorStyles.Left) == System.Windows.Forms.AnchorStyles.None)
						{
							control2.Anchor &= ~System.Windows.Forms.AnchorStyles.Right;
							control2.Anchor |= System.Windows.Forms.AnchorStyles.Left;
						}
					}
					else if (control2.Dock == System.Windows.Forms.DockStyle.Right)
					{
						// Left and Right docking are swapped; Top, Bottom, Fill and other dock
						// values are kept.
						control2.Dock = System.Windows.Forms.DockStyle.Left;
					}
					else if (control2.Dock == System.Windows.Forms.DockStyle.Left)
					{
						control2.Dock = System.Windows.Forms.DockStyle.Right;
					}
				}
				SetRightToLeft(control2);
			}
			// The container becomes Yes only after its children, for the ambient-property reason
			// described in the form overload.
			control.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
		}

		private static void SetRightToLeftLayoutWin32(System.Windows.Forms.IWin32Window iwin32Window)
		{
			if (!Locale.IsRightToLeft)
			{
				return;
			}
			try
			{
				// GWL_EXSTYLE selects the extended window style, and 0x400000 is
				// WS_EX_LAYOUTRTL, which mirrors the window's drawing. Reading Handle can create
				// the handle if it does not exist yet.
				uint windowLong = Win32Interop.User32.GetWindowLong(iwin32Window.Handle, Win32Interop.User32.GWL_EXSTYLE);
				// OR-ing into the current value keeps every other extended style bit.
				Win32Interop.User32.SetWindowLong(iwin32Window.Handle, Win32Interop.User32.GWL_EXSTYLE, windowLong | 0x400000u);
			}
			catch (System.ObjectDisposedException)
			{
			}
		}
	}
}
