/*
 * Keeps one person per id in a dictionary and creates them lazily, so the first lookup of an
 * unknown id builds a person, runs every command initializer on its command manager, stores it and
 * raises PersonCreated. Bulk operations loop over every stored person, and the tool-reset and
 * message calls skip pen persons. The constructor creates the shared mouse/finger person up front,
 * before any handler can subscribe.
 */
using System.Collections.Generic;
using EldeVel.Utility.Logger;
using EldeVel.Model.Interface;
using EldeVel.Model.interfaces;
using EldeVel.Model.SingletonRepository;

namespace EldeVel.Controller
{
    public sealed class PersonManager : IPersonManager
    {
        public const int FINGER_PERSON_ID = 0;
        /// <summary>
        /// Equal to FINGER_PERSON_ID, so mouse and finger input resolve to the same person with id
        /// 0.
        /// </summary>
        public const int MOUSE_PERSON_ID = FINGER_PERSON_ID;
        private readonly IGuiCommandsInitializer[] m_GuiCommandsInitializers;
        private readonly Dictionary<uint, IPerson> m_PersonsList;

        public PersonManager(params IGuiCommandsInitializer[] pGuiCommandsInitializers)
        {
            // The initializers must be stored before CreateDefaultUser runs, because
            // CreateNewPerson loops over them.
            m_GuiCommandsInitializers = pGuiCommandsInitializers;
            m_PersonsList = new Dictionary<uint, IPerson>();
            CreateDefaultUser();
        }

        #region Implementation of IPersonManager
        /// <summary>
        /// Returns a new list on each call, so adding to or removing from it leaves the stored
        /// persons unchanged.
        /// </summary>
        public List<IPerson> GetAllPersons()
        {
            var lstPersons = new List<IPerson>();
            foreach (var keyValuePair in m_PersonsList)
            {
                lstPersons.Add(keyValuePair.Value);
            }
            return lstPersons;
        }

        public void InterruptAllActionsOfAllPersons(bool setSelectionTool)
        {
            foreach (var personEntry in m_PersonsList.Values)
            {
                personEntry.InterruptAllActions(setSelectionTool);
                // Pen persons are interrupted too, but their selected tool is never replaced.
                if (setSelectionTool && !personEntry.IsPenPerson)
                {
                    personEntry.Profile.SelectedTool = new Tool(Utility.GuiCommandType.SELECTION);
                }
            }
        }

        public void SendToEPBMsg()
        {
            foreach (var personEntry in m_PersonsList.Values)
            {
                if (!personEntry.IsPenPerson)
                {
                    personEntry.Profile.SendToEPBMsg();
                }
            }
        }

        public void SendToEPBMultiModelMsg()
        {
            foreach (var personEntry in m_PersonsList.Values)
            {
                if (!personEntry.IsPenPerson)
                {
                    personEntry.Profile.SendToEPBMultiModelMsg();
                }
            }
        }

        public void InterruptAllButOneActions(IAction action)
        {
            foreach (var personEntry in m_PersonsList.Values)
            {
                personEntry.InterruptAllButOneActions(action);
            }
        }

        /// <summary>
        /// Only persons that already exist get the flag; a person created later does not receive
        /// it.
        /// </summary>
        public void AllowNewActions(bool isNewActionsAllowed)
        {
            foreach (var personEntry in m_PersonsList.Values)
            {
                personEntry.IsNewActionsAllowed = isNewActionsAllowed;
            }
        }

        /// <see>http://msdn.microsoft.com/en-us/library/4h1y2ybs(v=vs.80).aspx</see>
        public event System.EventHandler PersonCreated;
        #endregion
        
        #region IPersonManager and IPersonMouseManager interfaces Members
        public IPerson GetMousePerson()
        {
            return this.GetPersonByID(MOUSE_PERSON_ID);
        }

        public IPerson GetFingerPerson()
        {
            return this.GetPersonByID(FINGER_PERSON_ID);
        }

        /// <summary>
        /// Never returns null: a lookup miss creates the person. For example, an unknown id 3 is
        /// created, stored and announced, and a second call returns that same instance.
        /// </summary>
        public IPerson GetPersonByID(uint pUserID)
        { 
            IPerson person;
            if (m_PersonsList.TryGetValue(pUserID, out person) == false)
            {
                person = CreateNewPerson(pUserID);
            }
            return person;
        }
        #endregion

        private void CreateDefaultUser()
        {
            var mouseUser = this.CreateNewPerson(MOUSE_PERSON_ID);
            // No handler is attached yet, so the event raised for this default person reaches
            // nobody.
            IAction mouseAction = mouseUser.AddAction(Person.MOUSE_ACTION_ID);
            // The controller's views hand their mouse input to the mouse person's action.
            foreach (IView view in ServiceManager.GetController().GetAvailableViews())
                view.AddMouseListener(mouseAction);
        }

        private Person CreateNewPerson(uint pUserID)
        {
            EldeVelLogManager.Logger.LogInfo("Creating new person with id: " + pUserID);

            Person person = new Person(pUserID, Person.DefaultPerson);
            foreach (IGuiCommandsInitializer initializer in this.m_GuiCommandsInitializers)
            {
                initializer.Initialize(person.GuiCommandManager);
            }

            // Dictionary.Add would throw on a duplicate id, but callers only get here after a
            // lookup miss or with an empty dictionary. The person is stored before the event is
            // raised, so a handler that looks up this id gets the same person.
            this.m_PersonsList.Add(pUserID, person);
            this.OnPersonCreated(person);
            return person;
        }

        private void OnPersonCreated(Person pPerson)
        {
            if (this.PersonCreated != null)
            {
                // The new person is passed as the sender, and the event arguments are null.
                this.PersonCreated(pPerson, null);
            }
        }
    }
}
