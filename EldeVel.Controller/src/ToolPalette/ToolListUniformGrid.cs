/*
 * Shows tool buttons as radio buttons in a uniform grid that stays hidden and fully transparent
 * until Open fades it in. Each button's Tag holds the IGuiCommand it runs. A click stores the
 * button's child index in the assigned profile, runs the command, and may hide the palette and
 * return focus to the layered form. The profile's CurrentIndexChanged event then checks the
 * matching button, so the selection lives in the profile rather than in the buttons. ToolProfile
 * and Palette must be set before any click arrives.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using EldeVel.Model.Profiler;
using EldeVel.Model.Interface;
using EldeVel.Model.ToolPalette;
using Win32Interop;
using EldeVel.Configuration;
using EldeVel.InteractionControls;

namespace EldeVel.Controller.ToolPalette
{
    /// <summary>
    /// Eine specialisierte Toollist
    /// </summary>
    public class ToolListUniformGrid : UniformGrid
    {

        #region|   Fields   |

        /// <summary>
        /// Holds the current tool index; its change event decides which button in the grid is
        /// checked.
        /// </summary>
        private AbstractProfiler m_toolProfile;
        private DoubleAnimation m_openAnimation;
        private IToolPalette m_toolPalette;

        #endregion

        #region|   Membervariables   |

        /// <summary>
        /// Holt oder setzt das zugrunde liegende Profile.
        /// </summary>
        /// <value>Das ToolProfile.</value>
        public AbstractProfiler ToolProfile
        {
            get { return m_toolProfile; }
            set
            {
                // Unsubscribing from the previous profile stops it from still checking buttons in
                // this grid after the profile is replaced.
                if (m_toolProfile != null)
                {
                    m_toolProfile.CurrentIndexChanged -= new EventHandler(m_toolProfile_CurrentIndexChanged);
                }
                m_toolProfile = value;
                m_toolProfile.CurrentIndexChanged += new EventHandler(m_toolProfile_CurrentIndexChanged);
            }
        }

        /// <summary>
        /// Called when [index changed].
        /// </summary>
        /// <param name="pSender">The pSender.</param>
        /// <param name="pEventArgs">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void m_toolProfile_CurrentIndexChanged(Object pSender, EventArgs pEventArgs)
        {
            // -1 means no tool is selected, so every button is cleared; this loop needs every
            // child to be a RadioButton.
            if (m_toolProfile.CurrentIndex == -1)
            {
                foreach (RadioButton toolItem in Children)
                    toolItem.IsChecked = false;
            }
            else if (Children.Count > m_toolProfile.CurrentIndex)
            {
                // An index past the last child is ignored. For example, CurrentIndex 2 with five
                // children checks the third button, and WPF's default grouping by parent unchecks
                // the others.
                RadioButton checkedTool = Children[m_toolProfile.CurrentIndex] as RadioButton;
                if (checkedTool != null)
                    checkedTool.IsChecked = true;
            }
        }

        /// <summary>
        /// Holt oder setzt OpenAnimation.
        /// </summary>
        /// <value>Die OpenAnimation.</value>
        public DoubleAnimation OpenAnimation
        {
            get { return m_openAnimation; }
            set { m_openAnimation = value; }
        }


        /// <summary>
        /// Holt oder setzt die zusammengehörige ToolPalette
        /// </summary>
        /// <value>Die ToolPalette.</value>
        public IToolPalette Palette
        {
            get { return m_toolPalette; }
            set
            {
                m_toolPalette = value;
                // Finger palettes get no click handling from the grid itself; their clicks reach
                // ToolListButton_Click only through PerformToolListButtonClick.
                if (m_toolPalette is FingerToolPalette)
                {
                    RemoveHandler(ButtonBase.ClickEvent, new RoutedEventHandler(ToolListButton_Click));
                }
            }
        }

        #endregion

        #region|   Constructors   |

        #region|   Constructors   |
        private ToolListUniformGrid()
        {
            // Starting hidden and at zero opacity lets Open fade the grid from 0 to 1 over 0.7
            // seconds.
            base.Visibility = System.Windows.Visibility.Hidden;
            Opacity = 0;

            m_openAnimation = new DoubleAnimation(0, 1, TimeSpan.FromSeconds(.7));

            AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(ToolListButton_Click));
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolListUniformGrid"/> class.
        /// </summary>
        /// <param name="pColumnsNumber">The columns number.</param>
        public ToolListUniformGrid(Int32 pColumnsNumber)
            : this()
        {
            Columns = pColumnsNumber;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolListUniformGrid"/> class.
        /// </summary>
        /// <param name="pColumnsNumber">The columns number.</param>
        /// <param name="pRowsNumber">The rows number.</param>
        public ToolListUniformGrid(Int32 pColumnsNumber, Int32 pRowsNumber)
            : this()
        {
            Columns = pColumnsNumber;
            Rows = pRowsNumber;
        }
        #endregion

        #region|   Functions   |

        /// <summary>
        /// Opens this instance.
        /// </summary>
        public void Open()
        {
            Visibility = System.Windows.Visibility.Visible;

            BeginAnimation(OpacityProperty, m_openAnimation);
        }

        private void ToolListButton_Click(object pSender, RoutedEventArgs pEvent)
        {
            if (pEvent.Source is RadioButton)
            {
                RadioButton radioButton = ((RadioButton)pEvent.Source);
                IGuiCommand command = (IGuiCommand)radioButton.Tag;

                // Setting the index first raises CurrentIndexChanged, which checks this button
                // before the command runs.
                m_toolProfile.CurrentIndex = Children.IndexOf(radioButton);

                command.Execute();
                // The palette is hidden only when it defines hide info for this command type and
                // that info asks for hiding on a tool list click; focus then goes back to the
                // layered form.
                PaletteHideInfo paletteHideInfo = m_toolPalette.GetPaletteHideInfoForCommand(command.Type);
                if (paletteHideInfo.IsDefined && paletteHideInfo.IsHideOnToolListClick && Palette != null)
                {

                    Palette.HidePalette();
                    User32.SetFocus(GlobalSettings.LayeredFormHandle);
                }

            }
        }

        /// <summary>
        /// Performs the tool list button click.
        /// </summary>
        /// <param name="clickedButton">The clicked button.</param>
        public void PerformToolListButtonClick(ButtonBase clickedButton)
        {
            RoutedEventArgs myEvent = new RoutedEventArgs(ButtonBase.ClickEvent, clickedButton);
            // The handler is attached only for this raise, so the click is handled even when the
            // Palette setter removed it, and it is detached again afterwards.
            AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(ToolListButton_Click));
            clickedButton.RaiseEvent(myEvent);
            myEvent.Source = clickedButton;
            RemoveHandler(ButtonBase.ClickEvent, new RoutedEventHandler(ToolListButton_Click));
        }
        #endregion
    }
}
