/*
 * Creates a service for the requested Type and returns it as object, for the caller to cast.
 */
using System;

namespace EldeVel.Model.Interface
{
    public interface IServicesFactory
    {
        object CreateServiceOfType(Type pType);
    }
}
