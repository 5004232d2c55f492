/*
 * Builds the right-click menu for a page: seven entries, each pairing a localized label with a
 * GuiCommandType, run through the GuiCommandManager of the mouse person that the base constructor
 * receives.
 */
using System.Windows.Forms;

using EldeVel.DrawingTool.GuiCommands;

using CommonConfiguration;

using EldeVel.Configuration;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Commands;
using EldeVel.Model.Interface;
using EldeVel.Model.UndoRedo;
using EldeVel.Utility;
using EldeVel.Utility.dialogs;
using EldeVel.Localization;

using Win32Interop;
using SingletonRepository = EldeVel.Model.SingletonRepository;

namespace EldeVel.DrawingTool.ContextMenus
{
    /// <summary>
    /// Context menu shown for a page.
    /// </summary>
    public class DTPageContextMenuStrip : DTContextMenuStrip
    {
		#region Constructors
		/// <summary>
		/// Constructs a new instance of the DTPageContextMenuStrip class.
		/// </summary>
		public DTPageContextMenuStrip() : base( SingletonRepository.ServiceManager.GetPersonManager( ).GetMousePerson( ).GuiCommandManager )
		{	
			// The items are added in the constructor, so every instance starts with the full menu.
			this.InitializeMenu( );
		}
		#endregion // Constructors

		#region Methods
		/// <summary> 
		/// Populates and initializes the menu items.
		/// </summary>
		private void InitializeMenu( )
		{	
			// The order of these calls is the order of the entries in the menu, so moving a line
			// moves its entry.
			this.AddToolStipItem( Locale.AllClear,GuiCommandType.ClearAll );
			this.AddToolStipItem( Locale.Paste,GuiCommandType.Paste );
			this.AddToolStipItem( Locale.SelectAll,GuiCommandType.SelectAll );			
			// Only this label passes through Locale.RemoveAccelerationKeys before it is added; the
			// others are used as stored.
			this.AddToolStipItem( Locale.RemoveAccelerationKeys(Locale.DeletePageBackground), GuiCommandType.WbPageBgDel );			
			this.AddToolStipItem( Locale.UnlockAll,GuiCommandType.FormatFixUnlockAll );			
			this.AddToolStipItem( Locale.DisplayAllShade,GuiCommandType.DisplayAllShade );
			this.AddToolStipItem( Locale.PageProperties,GuiCommandType.WBPageSetting );
        }
		#endregion

	}
}
