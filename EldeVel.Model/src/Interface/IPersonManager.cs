/*
 * Holds all IPerson instances and declares operations over all of them at once, such as
 * interrupting actions and allowing new ones. Persons can be found as the mouse person, the finger
 * person or by uint id, and PersonCreated is raised for new persons.
 */
using System;
using System.Collections.Generic;

namespace EldeVel.Model.Interface
{
    public interface IPersonManager
    {
        List<IPerson> GetAllPersons();
        void InterruptAllActionsOfAllPersons(bool setSelectionTool);
        void SendToEPBMsg();
        void SendToEPBMultiModelMsg();
        void InterruptAllButOneActions(IAction action);
        void AllowNewActions(bool isNewActionsAllowed);
        IPerson GetMousePerson();
        IPerson GetFingerPerson();
        IPerson GetPersonByID(uint pUserID);

        event EventHandler PersonCreated;
    }
}
