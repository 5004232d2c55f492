using System.Windows.Forms;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Utility;

namespace EldeVel.DrawingTool.ContextMenus
{
	/// <summary>
	/// Gui context menu
	/// </summary>
	public abstract class DTContextMenuStrip : ContextMenuStrip
	{
		#region Protected Fields
		/// <summary>
		/// Gui command manager
		/// </summary>
		protected readonly IGuiCommandManager CommandManager;
		#endregion

		#region Constructo/Destructor
		protected DTContextMenuStrip(IGuiCommandManager cmdManager)
		{
			CommandManager = cmdManager;

			// Item events wire each added submenu to the Opening handler, so a submenu whose owner
			// item is disabled cannot be opened by hovering.
			ItemAdded += DTContextMenuStrip_ItemAdded;
			ItemRemoved += DTContextMenuStrip_ItemRemoved;
		}


		#endregion

		#region Public Methods

		/// <summary>
		/// Shows the strip.
		/// </summary>
		/// <param name="control">Control where the menu should be showed.</param>
		/// <param name="position">The position.</param>
		public new void Show(Control control, System.Drawing.Point position)
		{
			// Enabled states are recomputed on every show, because command availability may have
			// changed since the items were built.
			UpdateMenuEnabledState(this);

			// layout to the right side from the position if the window is big enough
			if (control.Width > position.X + Width)
			{
				// Opens to the right only when the control's right edge leaves room for the whole
				// menu width; otherwise it opens to the left.
				base.Show(control, position, ToolStripDropDownDirection.Right);
			}
			else // layout to the left side
			{
				base.Show(control, position, ToolStripDropDownDirection.Left);
			}
		}
		#endregion

		#region Helper methods

		/// <summary>
		/// Adds the seporator.
		/// </summary>
		protected void AddSeporator()
		{
			Items.Add(new ToolStripSeparator());
		}

		/// <summary>
		/// Adds the tool stip item.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="commandType">Undelying GuiCommand</param>
		/// <param name="isHotKeysRequired">if set to <c>true</c> shortcut keys.</param>
		protected void AddToolStipItem(string name, GuiCommandType commandType, bool isHotKeysRequired)
		{
			AddToolStipItem(this, name, commandType, isHotKeysRequired);
		}


		/// <summary>
		/// Adds the tool stip item.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="commandType">Undelying GuiCommand.</param>
		protected void AddToolStipItem(string name, GuiCommandType commandType)
		{
			AddToolStipItem(this, name, commandType);
		}

		/// <summary>
		/// Adds the tool stip item.
		/// </summary>
		/// <param name="menu">The menu.</param>
		/// <param name="name">The name.</param>
		/// <param name="commandType">Undelying GuiCommand</param>
		/// <param name="isHotKeysRequired">if set to <c>true</c> shortcut keys.</param>
		protected void AddToolStipItem(ToolStripDropDownMenu menu, string name, GuiCommandType commandType, bool isHotKeysRequired)
		{
			IGuiCommand cmd = CommandManager.GetCommand(commandType);

			var item = CreateToolStripItem(name, cmd);

			if (isHotKeysRequired)
			{
				item.ShowShortcutKeys = true;
				// The command's shortcut value is cast straight to Keys, so it must already hold a
				// valid Keys combination.
				item.ShortcutKeys = (Keys)cmd.Shortcut;
			}

			menu.Items.Add(item);
		}

		/// <summary>
		/// Adds the tool stip item.
		/// </summary>
		/// <param name="menu">The menu.</param>
		/// <param name="name">The name.</param>
		/// <param name="commandType">Undelying GuiCommand</param>
		protected void AddToolStipItem(ToolStripDropDownMenu menu, string name, GuiCommandType commandType)
		{
			var item = CreateToolStripItem(name, CommandManager.GetCommand(commandType));
			menu.Items.Add(item);
		}

		/// <summary>
		/// Creates the tool strip item.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="command">The GuiCommand.</param>
		/// <returns>tool strip item</returns>
		private DTContextMenuItem CreateToolStripItem(string name, IGuiCommand command)
		{
			DTContextMenuItem item;

			// Checkable commands get an item that shows a checkmark, seeded with the command's
			// Checked value at the time the item is built.
			if (command is AbstractGuiCheckableCommand)
			{
				bool isChecked = ((AbstractGuiCheckableCommand)command).Checked;
				item = new DTContextMenuCheckableItem(Locale.RemoveAmps(name), command, this, isChecked);
			}
			else
			{
				item = new DTContextMenuItem(Locale.RemoveAmps(name), command, this);
			}

			return item;
		}

      	/// <summary>
		/// Updates te menu enabled state and its visibility, depending 
		/// on a downstream menu items.
		/// Usefull if there are some static DropDown elements in the context menu
		/// </summary>
		/// <param name="menu">The menu.</param>
		/// <returns>visibility of current menu</returns>
		private static bool UpdateMenuEnabledState(ToolStrip menu)
		{
			// Returns true when at least one non-separator item is enabled. Each submenu owner is
			// enabled only if its own dropdown has such an item, checked recursively, so nested
			// submenus that contain nothing enabled are greyed out.
			if (menu == null)
				return false;

			bool visible = false;

			foreach (ToolStripItem item in menu.Items)
			{
				var dropDownItem = item as ToolStripDropDownItem;

				if (dropDownItem != null)
				{
					ToolStrip dropdown = dropDownItem.DropDown;

					// A submenu with no items keeps its current Enabled value and is not forced
					// off.
					if (dropdown != null && dropdown.Items.Count > 0)
					{
						dropDownItem.Enabled = UpdateMenuEnabledState(dropdown);
					}
				}

				// Separators count as enabled by default, so they are excluded; a menu of only
				// separators is treated as empty.
				if (item.Enabled && !(item is ToolStripSeparator))
					visible = true;
			}

			return visible;
		}

		/// <summary>
		/// Adds the tool stip item.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="dropDownMenu">The menu that will be shown on mouse over.</param>
		protected void AddToolStipItem(string name, ToolStripDropDownMenu dropDownMenu)
		{
            // Submenu entries are added only to this strip; ItemAdded then hooks their dropdown's
            // Opening event.
            Items.Add(new DTContextMenuDropDownItem(Locale.RemoveAmps(name), dropDownMenu));
        }

        /// <summary>
		/// Handles the ItemAdded event of the DTContextMenuStrip control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.Forms.ToolStripItemEventArgs"/> instance containing the event data.</param>
		private static void DTContextMenuStrip_ItemAdded(object sender, ToolStripItemEventArgs e)
		{
			var item = e.Item as ToolStripDropDownItem;

			if (item != null)
			{
				// The handler is static, so subscribing it keeps no reference to this strip;
				// ItemRemoved detaches it again.
				item.DropDown.Opening += DropDown_Opening;
			}
		}

		/// <summary>
		/// Handles the ItemRemoved event of the DTContextMenuStrip control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.Forms.ToolStripItemEventArgs"/> instance containing the event data.</param>
		private static void DTContextMenuStrip_ItemRemoved(object sender, ToolStripItemEventArgs e)
		{
			var item = e.Item as ToolStripDropDownItem;

			if (item != null)
			{
				item.DropDown.Opening -= DropDown_Opening;
			}
		}

		/// <summary>
		/// Handles the Opening event of the DropDown control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
		private static void DropDown_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
            if (sender is ToolStripDropDown dropDown && !dropDown.OwnerItem.Enabled)
            {
                // Cancelling here stops a greyed-out submenu from opening when the pointer moves
                // over it.
                e.Cancel = true;
            }
		}

		#endregion
	}
}
