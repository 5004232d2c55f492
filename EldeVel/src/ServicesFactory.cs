/*
 * Hands out application services by interface type. Some calls return shared singletons and others
 * create a new object on every call. The panes and GUI commands given to the constructor are
 * passed into the Presenter and PersonManager it builds. Unlisted types get null.
 */
using System;
using EldeVel.EldeVelGuiCommands;
using EldeVel.Model;
using EldeVel.Model.Interface;
using EldeVel.Utility.LayoutManager;
using CommonConfiguration;
using EldeVel.Controller;
using EldeVel.Configuration;
using EldeVel.Model.UndoRedo;
using EldeVel.Model.UndoRedo.Interface;
using EldeVel.Controller.ToolPalette;

namespace EldeVel
{
    #region implementation IServicesFactory

    internal sealed class ServicesFactory : IServicesFactory
    {
        private readonly EldeVelGuiCommands.EldeVelGuiCommands m_GuiCommands;
        private readonly INavigationPane m_NavigationPane;
        private readonly IView m_ViewLeft;
        private readonly IView m_ViewRight;

        public ServicesFactory(INavigationPane pNavigationPane, IView pViewLeft, IView pViewRight, EldeVelGuiCommands.EldeVelGuiCommands pGuiCommands)
        {
            m_NavigationPane = pNavigationPane;
            m_ViewLeft = pViewLeft;
            m_ViewRight = pViewRight;
            m_GuiCommands = pGuiCommands;
        }

        /// <summary>
        /// IServicesFactory method
        /// </summary>
        public object CreateServiceOfType(Type pType)
        {
            object retValue = null;
            // IWindowsRegister gets null explicitly, the same result as any type not listed.
            if (pType == typeof(IWindowsRegister))
                retValue = null;
            else if (pType == typeof(IPersonConfigManager))
                retValue = EBConfigManager.Instance();
            else if (pType == typeof(IEBConfigManager))
                retValue = EBConfigManager.Instance();
            else if(pType == typeof(IPersonManager))
                retValue = new PersonManager(new EldeVel.Controller.CommonGuiCommands.commands.FingerGuiCommands.FingerGuiCommands(), m_GuiCommands, new EldeVel.Controller.CommonGuiCommands.commands.PenGuiCommands.PenGuiCommands());
            else if (pType == typeof(IController))
                retValue = new Presenter(m_NavigationPane, m_ViewLeft, m_ViewRight);
            else if (pType == typeof(IToolPalettesForm))
                retValue = EldeVel.Stubs.ToolPalettesStandIn.IsNeeded ? new EldeVel.Stubs.ToolPalettesStandIn() : CreateToolPalettesForm();
            else if (pType == typeof(IUndoRedoStackService))
                retValue = new UndoRedoStackService();

            return retValue;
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

    #endregion

}
