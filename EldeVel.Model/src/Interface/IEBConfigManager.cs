/*
 * Reads or replaces the whole IEBProperties settings object at once.
 */
using EldeVel.Model.Settings;

namespace EldeVel.Model.Interface
{
    public interface IEBConfigManager
    {
        IEBProperties GetProperties();
        void SetProperties(IEBProperties properties);
    }
}
