/*
 * Keeps a registry of GUI commands keyed by command type and keeps the zoom preset commands in a
 * consistent checked state. Numeric zoom values are mapped to commands. 0 selects fit to page and
 * uint.MaxValue selects fit to width. Any other number becomes an enum name such as "Zoom150" and
 * is checked if that member exists. Lookups for unregistered types return null or false instead of
 * throwing, and check and enable helpers cast commands to the checkable base class.
 */
using System;
using System.Collections.Generic;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.Controller.CommonGuiCommands.GuiCommandManager
{
    public class CommonGuiCommandManager : IGuiCommandManager
    {
        /// <summary>
        /// Holds at most one command per type, because Register keeps the first one registered.
        /// </summary>
        private readonly Dictionary<GuiCommandType, IGuiCommand> m_Commands =
            new Dictionary<GuiCommandType, IGuiCommand>();

        private readonly IPerson m_Person;

        public CommonGuiCommandManager(IPerson pPerson)
        {
            m_Person = pPerson;
        }

        #region IGuiCommandManager Members

        public IPerson Person
        {
            get
            {
                return m_Person;
            }
        }

        public void SelectZoomCommand(uint zoom)
        {
            SelectZoomCommand(zoom, true);
        }

        public void SelectZoomCommand(uint zoom, bool isCheckNoneIfNoMatch)
        {
            // The two special values come first, so they never reach the enum name lookup below.
            if (zoom == 0)
            {
                SelectZoomCommand(GuiCommandType.FitToPage);
                return;
            }

            if (zoom == uint.MaxValue)
            {
                SelectZoomCommand(GuiCommandType.FitToWidth);
                return;
            }

            // zoom 150 builds "Zoom150", which Enum.IsDefined matches to GuiCommandType.Zoom150
            // when that member exists; a number with no such member goes to the else branch.
            string command = string.Format("Zoom{0}", zoom);

            try
            {
                if (Enum.IsDefined(typeof(GuiCommandType), command))
                {
                    object commandType = Enum.Parse(typeof(GuiCommandType), command);

                    if (commandType != null)
                        SelectZoomCommand((GuiCommandType)commandType);
                }
                else
                {
                    // With no match, when the caller asked for it, None is passed with needToCheck
                    // false, which unchecks all nine presets and checks nothing.
                    if (isCheckNoneIfNoMatch)
                        SelectZoomCommand(GuiCommandType.None, false);
                }
            }
            catch (ArgumentException)
            {
                // On ArgumentException, when the caller asked for it, FitToWidth is passed with
                // needToCheck false: every other preset is unchecked, FitToWidth keeps its current
                // state and nothing is checked.
                if (isCheckNoneIfNoMatch)
                    SelectZoomCommand(GuiCommandType.FitToWidth, false);
            }
        }

        /// <summary>Synchronize gui commands state.</summary>
        /// <param name="pZoomGuiCommand">Active zoom command type (i.e. GuiCommandType.Zoom99).</param>
        public void SelectZoomCommand(GuiCommandType pZoomGuiCommand)
        {
            SelectZoomCommand(pZoomGuiCommand, true);
        }

        /// <summary>Synchronize gui commands state.</summary>
        /// <param name="pZoomGuiCommand">Active zoom command type (e.g. GuiCommandType.Zoom99)</param>
        /// <param name="needToCheck">Indicates if need select or unselect profiles</param>
        public void SelectZoomCommand(GuiCommandType pZoomGuiCommand, bool needToCheck)
        {
            // With needToCheck true the loop changes nothing and only the given command is
            // checked. With false, every preset except the given one is unchecked and the given
            // one is left as it was.
            GuiCommandType[] zoomGuiCommandTypes =
                {
                    GuiCommandType.Zoom25,
                    GuiCommandType.Zoom50,
                    GuiCommandType.Zoom75,
                    GuiCommandType.Zoom100,
                    GuiCommandType.Zoom150,
                    GuiCommandType.Zoom200,
                    GuiCommandType.Zoom250,
                    GuiCommandType.FitToWidth,
                    GuiCommandType.FitToPage
                };

            for (int i = 0; i < zoomGuiCommandTypes.Length; i++)
            {
                if (!needToCheck && zoomGuiCommandTypes[i] != pZoomGuiCommand)
                    CheckCommand(zoomGuiCommandTypes[i], false);
            }

            if (needToCheck)
                CheckCommand(pZoomGuiCommand, true);
        }

        public GuiCommandType GetSelectedZoomCommand()
        {
            var zoomGuiCommandTypes =
                new[]
                    {
                        GuiCommandType.Zoom25,
                        GuiCommandType.Zoom50,
                        GuiCommandType.Zoom75,
                        GuiCommandType.Zoom100,
                        GuiCommandType.Zoom150,
                        GuiCommandType.Zoom200,
                        GuiCommandType.Zoom250,
                        GuiCommandType.FitToWidth,
                        GuiCommandType.FitToPage
                    };
            // Returns the first checked preset in list order, or None when no preset is checked.
            for (int i = 0; i < zoomGuiCommandTypes.Length; i++)
                if (IsCommandChecked(zoomGuiCommandTypes[i]))
                    return zoomGuiCommandTypes[i];

            return GuiCommandType.None;
        }

        public void SelectFirstAvailableZoomCommand(GuiCommandType pZoomGuiCommand)
        {
            // The given type must be registered, since GetCommand returns null otherwise. The
            // fallback checks the first enabled preset in list order: if Zoom25 is disabled and
            // Zoom50 is enabled, Zoom50 is checked.
            if (pZoomGuiCommand != GuiCommandType.None && GetCommand(pZoomGuiCommand).Enabled)
            {
                CheckCommand(pZoomGuiCommand, true);
            }
            else
            {
                var zoomGuiCommandTypes =
                    new[]
                        {
                            GuiCommandType.Zoom25,
                            GuiCommandType.Zoom50,
                            GuiCommandType.Zoom75,
                            GuiCommandType.Zoom100,
                            GuiCommandType.Zoom150,
                            GuiCommandType.Zoom200,
                            GuiCommandType.Zoom250,
                            GuiCommandType.FitToWidth,
                            GuiCommandType.FitToPage
                        };
                for (int i = 0; i < zoomGuiCommandTypes.Length; i++)
                {
                    if (GetCommand(zoomGuiCommandTypes[i]).Enabled)
                    {
                        CheckCommand(zoomGuiCommandTypes[i], true);
                        break;
                    }
                }
            }
        }

        public void CheckCommand(GuiCommandType pType, bool pChecked)
        {
            IGuiCommand command;
            // Unknown types are ignored; a registered command that is not an
            // AbstractGuiCheckableCommand makes the cast throw InvalidCastException.
            if (m_Commands.TryGetValue(pType, out command))
                ((AbstractGuiCheckableCommand)command).Checked = pChecked;
        }

        public void EnableCommand(GuiCommandType pType, bool pEnabled)
        {
            IGuiCommand command;
            if (m_Commands.TryGetValue(pType, out command))
                command.Enabled = pEnabled;
        }

        public IGuiCommand GetCommand(GuiCommandType pType)
        {
            IGuiCommand command;
            if (m_Commands.TryGetValue(pType, out command))
                return command;

            return null;
        }

        public bool IsCommandChecked(GuiCommandType pType)
        {
            IGuiCommand command;
            if (m_Commands.TryGetValue(pType, out command))
                return ((AbstractGuiCheckableCommand)command).Checked;

            return false;
        }

        public bool IsCommandEnabled(GuiCommandType pType)
        {
            IGuiCommand command;
            if (m_Commands.TryGetValue(pType, out command))
                return ((AbstractGuiCheckableCommand)command).Enabled;

            return false;
        }

        public void Register(IGuiCommand pCommand)
        {
            // Registering a second command of the same type leaves the first one in place.
            if (!m_Commands.ContainsKey(pCommand.Type))
                m_Commands.Add(pCommand.Type, pCommand);
        }

        public void SetDocCameraExecutableFile(string pExeFilePath)
        {
        }

        #endregion
    }
}
