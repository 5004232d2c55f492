/*
 * Lazily creates and caches one instance per service interface through a factory supplied by
 * Initialize. The typed getters cast the result of GetServiceOfType, so Initialize must run before
 * any of them.
 */
using System;
using System.Collections.Generic;
using EldeVel.Model.Interface;
using EldeVel.Utility.interfaces;
using EldeVel.Utility.LayoutManager;

namespace EldeVel.Model.SingletonRepository
{
  /// <summary>
  /// Singleton holder for Application services 
  /// </summary>
  public static class ServiceManager
  {
    public static IController GetController()
    {
      // If the factory returns an object that does not implement the requested interface, the cast
      // throws InvalidCastException.
      return (IController) GetServiceOfType(typeof(IController));
    }

    public static IEBConfigManager GetEBConfigManager()
    {
      return (IEBConfigManager)GetServiceOfType(typeof(IEBConfigManager));
    }

    public static IPersonConfigManager GetPersonConfigManager()
    {
      return (IPersonConfigManager)GetServiceOfType(typeof(IPersonConfigManager));
    }

    public static IPersonManager GetPersonManager()
    {
      return (IPersonManager)GetServiceOfType(typeof(IPersonManager));
    }

    public static IWindowsRegister GetWindowsRegister()
    {
      return (IWindowsRegister)GetServiceOfType(typeof(IWindowsRegister));
    }

    public static IDialogManager GetDialogManager()
    {
      return (IDialogManager) GetServiceOfType(typeof(IDialogManager));
    }

    public static IToolPalettesForm GetToolPalettesForm()
    {
      return (IToolPalettesForm)GetServiceOfType(typeof(IToolPalettesForm));
    }


    public static void Initialize(IServicesFactory pFactory)
    {
      m_Factory = pFactory;
      // Calling Initialize again discards every cached service, so later lookups create new
      // instances from the new factory.
      m_Services = new Dictionary<Type, object>();

    }

    #region Private

    public static object GetServiceOfType( Type pType)
    {
      if (m_Factory == null)
        throw new InvalidOperationException("Service manager was not initialized.");

      object result;
      if (!m_Services.TryGetValue(pType, out result))
      {
        // A null result is not cached, so the factory is asked again on the next request for that
        // type.
        result = m_Factory.CreateServiceOfType(pType);

        if(result != null)
          m_Services.Add(pType, result);
      }
      return result;
    }

    #endregion

    /// <summary>
    /// Returns true on every call.
    /// </summary>
    public static bool IsButtonTouchTypeChanged()
    {
      return true;
    }

    #region Fields

    private static Dictionary<Type, object> m_Services;
    private static IServicesFactory m_Factory;
    #endregion
  }
}
