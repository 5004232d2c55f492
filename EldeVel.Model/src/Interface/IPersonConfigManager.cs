/*
 * Gets, sets, saves and resets per-person tool profiles. ReplaceProfilesByDefault is keyed by a
 * table key and by whether the person is the mouse person.
 */
using EldeVel.Model.Profiler;

namespace EldeVel.Model.Interface
{
    public interface IPersonConfigManager
    {
        IPersonProfile GetPersonProfile(IPerson person);
        IPersonProfile GetPersonProfileNew(IPerson person);
        void ReplaceProfilesByDefault(string tableKey, AbstractProfiler oldProfiles, bool isMousePerson);

        void SetPersonProfile(IPerson person);
        void SaveConfig();
    }
}
