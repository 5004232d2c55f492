/*
 * Maps a requested service interface type to an implementation: only IEBConfigManager is
 * recognised and gets EBConfigManager's shared instance, and any other type yields null.
 */
using System;

using EldeVel.Model.Interface;

using CommonConfiguration;

namespace TrayApplication
{
    internal sealed class ServicesFactory : IServicesFactory
    {
        #region IServicesFactory Members

        public object CreateServiceOfType(Type pType)
        {
            object result = null;
            if (pType == typeof(IEBConfigManager))
            {
                result = EBConfigManager.Instance();
            }
            return result;
        }

        #endregion
    }
}
