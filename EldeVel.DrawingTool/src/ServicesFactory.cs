using System;
using CommonConfiguration;

using EldeVel.Controller;
using EldeVel.Controller.ToolPalette;
using EldeVel.Model.Interface;
using EldeVel.Model.UndoRedo;
using EldeVel.Model.UndoRedo.Interface;
using EldeVel.Utility;
using EldeVel.Utility.dialogs;
using EldeVel.Utility.interfaces;
using EldeVel.Utility.LayoutManager;
using EldeVel.Model.interfaces;
using EldeVel.DrawingTool.GuiCommands;
using EldeVel.DrawingTool.GuiCommands.DTGuiCommands;

namespace EldeVel.DrawingTool
{
	/// <summary>
	/// Responsible for creating the immportant service classes.
	/// </summary>
	internal sealed class ServicesFactory : IServicesFactory
	{
        private readonly DrawingToolGuiCommands m_GuiCommands;
        private readonly IView m_View;
		/// <summary>
		/// Initializes an instance of the ServicesFactory class.
		/// </summary>
		public ServicesFactory(IView pView, DrawingToolGuiCommands pGuiCommands )
		{
            m_View = pView;
            m_GuiCommands =  pGuiCommands;
		}

		/// <summary>
		/// Creates a service instance of the supplied type.
		/// </summary>
		/// <param name="pType">The type to create</param>
		/// <returns>An instance of the supplied type.</returns>
		public object CreateServiceOfType(Type pType)
        {
            object servTmp = null;
            if( pType == typeof( IWindowsRegister ) )
            {
                servTmp = WindowsRegister.Instance;
            }
            else if( pType == typeof( IPersonConfigManager ) )
            {
                servTmp = DTConfigManager.Instance();
            }
            else if( pType == typeof( IEBConfigManager ) )
            {
                servTmp = EBConfigManager.Instance();
            }
            else if( pType == typeof( IPersonManager ) )
            {
                servTmp = new PersonManager( m_GuiCommands, new EldeVel.Controller.CommonGuiCommands.commands.FingerGuiCommands.FingerGuiCommands(), new EldeVel.Controller.CommonGuiCommands.commands.PenGuiCommands.PenGuiCommands() );
            }
            else if( pType == typeof( IController ) )
            {
                servTmp = new Controller(m_View);
            }
            else if( pType == typeof( IDialogManager ) )
            {
                servTmp = new DialogManager();
            }
            else if(pType == typeof(IToolPalettesForm))
            {
                servTmp = EldeVel.Stubs.ToolPalettesStandIn.IsNeeded ? new EldeVel.Stubs.ToolPalettesStandIn() : CreateToolPalettesForm();
            }
            else if( pType == typeof(IUndoRedoStackService) )
            {
                servTmp = new UndoRedoStackService();
            }
            return servTmp;
        }

        /// <summary>
        /// The palettes are WPF, which Mono lacks: kept in its own method so that only asking for
        /// them fails there, not the creation of every other service.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static object CreateToolPalettesForm()
        {
            return new ToolPalettesForm();
        }
	}
}
