/*
 * One user of the board: the mouse/finger person (id 0) or a pen. A person holds its own mode and
 * creation factory, tool profile, GUI command manager and the pointer actions running for it,
 * and shows or hides its tool palette. The static DefaultPerson stands for the mouse person where
 * no person is at hand (forwarded palette events); it loads no profile.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using EldeVel.Controller.CommonGuiCommands.GuiCommandManager;
using EldeVel.Model.Factory;
using EldeVel.Model.Interface;
using EldeVel.Model.SingletonRepository;
using EldeVel.Utility;
using Win32Interop;

namespace EldeVel.Controller
{
    public sealed class Person : IPerson
    {
        /// <summary>
        /// The action the mouse person is created with.
        /// </summary>
        public static readonly Guid MOUSE_ACTION_ID = new Guid("6f1c2a3e-0b5d-4e1a-9c1e-4d2b7a0e5f01");

        public static readonly IPerson DefaultPerson = new Person(PersonManager.MOUSE_PERSON_ID, null);

        private readonly uint m_PersonID;
        private readonly IPersonProfile m_Profile;
        private readonly IGuiCommandManager m_GuiCommandManager;
        private readonly Dictionary<Guid, IAction> m_Actions = new Dictionary<Guid, IAction>();
        private PresenterMode m_Mode;

        public event EventHandler ModeChanged;

        /// <param name="pPersonID">0 for the mouse/finger person, the pen id otherwise.</param>
        /// <param name="pDefaultPerson">The default person; null only when DefaultPerson itself is built.</param>
        public Person(uint pPersonID, IPerson pDefaultPerson)
        {
            m_PersonID = pPersonID;
            IsNewActionsAllowed = true;
            // The mouse person starts with the select tool and pens with the black pen, as the
            // profile does.
            m_Mode = IsPenPerson ? PresenterMode.Draw : PresenterMode.TextRecognition;
            m_GuiCommandManager = new CommonGuiCommandManager(this);
            m_Profile = new PersonProfile(pDefaultPerson == null ? null : this);
        }

        public PresenterMode Mode
        {
            get { return m_Mode; }
            set
            {
                if (m_Mode == value)
                    return;
                m_Mode = value;
                if (ModeChanged != null)
                    ModeChanged(this, EventArgs.Empty);
            }
        }

        public CreationFactory Factory { get; set; }

        public IPersonProfile Profile
        {
            get { return m_Profile; }
        }

        public int ActionsCount
        {
            get { return m_Actions.Count; }
        }

        public int ActiveActionsCount
        {
            get
            {
                int count = 0;
                foreach (IAction action in m_Actions.Values)
                    if (action.PointerActionState.IsActionStarted)
                        count++;
                return count;
            }
        }

        public IGuiCommandManager GuiCommandManager
        {
            get { return m_GuiCommandManager; }
        }

        public bool IsPenPerson
        {
            get { return m_PersonID != PersonManager.FINGER_PERSON_ID; }
        }

        public uint PersonID
        {
            get { return m_PersonID; }
        }

        public PenType CurrentPenType { get; private set; }

        public bool IsNewActionsAllowed { get; set; }

        /// <summary>
        /// Adding an id that is already there returns the action that has it.
        /// </summary>
        public IAction AddAction(Guid pActionID)
        {
            IAction action;
            if (!m_Actions.TryGetValue(pActionID, out action))
            {
                action = new Actions.Action(this, pActionID);
                m_Actions.Add(pActionID, action);
            }
            return action;
        }

        public IAction GetActionByID(Guid pActionID)
        {
            IAction action;
            m_Actions.TryGetValue(pActionID, out action);
            return action;
        }

        public bool HasAction(Guid pActionId)
        {
            return m_Actions.ContainsKey(pActionId);
        }

        public void RemoveActionByID(Guid pActionID)
        {
            m_Actions.Remove(pActionID);
        }

        public void InterruptAllActions(bool isNeedToSetSelectionTool)
        {
            foreach (IAction action in new List<IAction>(m_Actions.Values))
                action.Inerrupt();
        }

        public void InterruptAllButOneActions(IAction action)
        {
            foreach (IAction other in new List<IAction>(m_Actions.Values))
                if (!ReferenceEquals(other, action))
                    other.Inerrupt();
        }

        public void ShowPalette(Point pLocation)
        {
            IToolPalettesForm palettes = ServiceManager.GetToolPalettesForm();
            if (palettes != null)
                palettes.ShowToolPalette(this, pLocation, Screen.FromPoint(pLocation).WorkingArea);
        }

        public void HidePalette()
        {
            IToolPalettesForm palettes = ServiceManager.GetToolPalettesForm();
            if (palettes != null)
                palettes.HideToolPalette(this);
        }

        public void HandleRotarySW(PenType penType)
        {
            CurrentPenType = penType;
            m_Profile.HandleRotarySW(penType);
        }
    }
}
