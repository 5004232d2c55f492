/*
 * Builds the settings dialog's tabs for the current person, loads each tool's settings when first
 * needed, and applies or resets them. Setting Person inserts the green marker and highlighter tabs
 * according to pen mode and device type, reads the text recognition tab and the selected tab, and
 * then, for a pen user, selects the tab of the current pen. Other tabs read their settings only
 * when first selected, and WasInit records this. OK applies only tabs that were read, while Reset
 * All reads any unread visible tab before resetting it. IsOk becomes true only through OK, and
 * each loss of activation asks the person manager to send its message.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using EldeVel.InteractionControls;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using CommonConfiguration;
using EldeVel.Model;
using EldeVel.Utility;
using EldeVel.Model.Settings;
using EldeVel.Graphics;
using Win32Interop;
using SingletonRepository = EldeVel.Model.SingletonRepository;

namespace EldeVel.Controller.ToolPalette.Settings
{
	/// <summary>
	/// Interaction logic for SettingsWindow.xaml
	/// </summary>
	public partial class SettingsWindow : InteractionWindow
	{
        #region private member
        /// <summary>
        /// Set only through Person; every ReadSettings call in this class passes this value.
        /// </summary>
        private IPerson m_person = null;

        /// <summary>
        /// Names given to the tab items inserted at runtime, so SelectTabByPenType can find them
        /// again with GetItemByName; the finger-mode highlighter is named with a literal that no
        /// pen type looks up.
        /// </summary>
        private const string YellowHighlighterName = "m_yellowHighlighter";
        private const string GreenHighlighterName = "m_greenHighlighter";
        private const string PinkHighlighterName = "m_pinkHighlighter";
        private const string GreenMarkerName = "m_greenMarker";

        #endregion private member

        #region public properties
        /// <summary>
        /// The setter's order matters: InitTabPages must insert the named tabs before
        /// SelectTabByPenType looks them up.
        /// </summary>
        public IPerson Person
        {
            set
            {
                this.m_person = value;

                InitTabPages();

                if (this.m_person.IsPenPerson)
                {
                    //either open with pen or finger, this function will be called to
                    //highlight the tab which should be opened first.
                    SelectTabByPenType();
                }
            }
            get
            {
                return this.m_person;
            }
        }

        /// <summary>
        /// Stays false after Cancel or after closing the window any other way; it is readable after
        /// the window has closed.
        /// </summary>
        public bool IsOk
        {
            get ;
            private set ;
        }
        #endregion public properties

        #region constructor
        public SettingsWindow()
		{
			InitializeComponent();

            // Mirrors the whole window's layout for right-to-left locales before the localized
            // text is assigned.
            if (Locale.IsRightToLeft)
            {
                FlowDirection = System.Windows.FlowDirection.RightToLeft;
            }

            SetLocalization();

            IsOk = false;
        }
        #endregion constructor

        #region private function
        private void SetLocalization()
        {
            // At design time the XAML contents are left as they are.
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            // Button labels keep their accelerator keys in WPF form, while the title and tab
            // headers have them removed.
            okButton.Content = Locale.FixWPFAccelerationKeys(Locale.Ok);
            cancelButton.Content = Locale.FixWPFAccelerationKeys(Locale.Cancel);
            resetButton.Content = Locale.FixWPFAccelerationKeys(Locale.ResetAll);
            Title = Locale.DTSetting;
            m_eraserTab.Header = Locale.RemoveAccelerationKeys(Locale.Eraser);
            m_redMarkerTab.Header = Locale.RemoveAccelerationKeys(Locale.RedMarker);
            m_blackMarkerTab.Header = Locale.RemoveAccelerationKeys(Locale.BlackMarker);
            m_blueMarkerTab.Header = Locale.RemoveAccelerationKeys(Locale.BlueMarker);
            m_lineTab.Header = Locale.RemoveAccelerationKeys(Locale.Line);
            m_shapeTab.Header = Locale.RemoveAccelerationKeys(Locale.Shapes);
            m_textRecognitionTab.Header = Locale.RemoveAccelerationKeys(Locale.TextRecognition);
            m_settingsOfMenuTab.Header = Locale.RemoveAccelerationKeys(Locale.DisplaySettingsOfMenu);
            m_fancyPenTab.Header = Locale.RemoveAccelerationKeys(Locale.FancyPen);
        }

        /// <summary>
        /// init the contents of all the tab pages.
        /// </summary>
        private void InitTabPages()
        {
            ISettingsTab tab;

            //init the TextRecognitionTab rightaway
            tab = (m_textRecognitionTab.Content as ISettingsTab);
            if (null != tab && !tab.WasInit)
            {
                tab.ReadSettings(Person);
            }

            //all pen settings only in pen mode
            if (Person.IsPenPerson)
            {
                TTProperties props = CommonConfiguration.TTConfigManager.Instance().GetProperties();

                // Index 3 is just after the three XAML marker tabs (black, red, blue). In the
                // default case the tabs go in at 3, 4, 5 and 6, which moves the eraser tab from
                // index 3 to 7. With device type 2 only the yellow highlighter goes in at 3, and
                // the eraser moves to 4.
                switch (props.iConnectDeviceType)
                {
                    case 2:
                        //no green marker; only yellow highlighter
                        AddHighlighterTabItem(YellowHighlighterName, 3, 
                            Locale.RemoveAccelerationKeys(Locale.YellowHighlighter), 
                            HighlighterSettingsTab.HighlighterTypes.Yellow);
                        break;
                    default:
                        AddGreenMarkerTabItem(GreenMarkerName, 3, 
                            Locale.RemoveAccelerationKeys(Locale.GreenMarker));
                        AddHighlighterTabItem(YellowHighlighterName, 4, 
                            Locale.RemoveAccelerationKeys(Locale.YellowHighlighter), 
                            HighlighterSettingsTab.HighlighterTypes.Yellow);
                        AddHighlighterTabItem(GreenHighlighterName, 5, 
                            Locale.RemoveAccelerationKeys(Locale.GreenHighlighter),
                            HighlighterSettingsTab.HighlighterTypes.Green);
                        AddHighlighterTabItem(PinkHighlighterName, 6,       
                            Locale.RemoveAccelerationKeys(Locale.PinkHighlighter),
                            HighlighterSettingsTab.HighlighterTypes.Pink);
                        break;
                }
            }
            else
            {   
                // Finger mode gets the green marker and a single finger highlighter at index 4.
                // The setter does not call SelectTabByPenType here.
                AddGreenMarkerTabItem(GreenMarkerName, 3, 
                    Locale.RemoveAccelerationKeys(Locale.GreenMarker));
                AddHighlighterTabItem("Highlighter", 4,
                    Locale.RemoveAccelerationKeys(Locale.Highlighter),
                    HighlighterSettingsTab.HighlighterTypes.Finger);
            }

            // Called directly because inserting tabs need not raise SelectionChanged, so the tab
            // selected at this point still reads its settings.
            m_tabControl_SelectionChanged(null, null);
        }

        /// <summary>
        /// Wraps a new green MarkerSettingsTab in a named TabItem. Its settings are read later,
        /// when the tab is selected or reset.
        /// </summary>
        private void AddGreenMarkerTabItem(string controlName, int index, string title)
        {
            MarkerSettingsTab tab = new MarkerSettingsTab();
            tab.MarkerType = MarkerSettingsTab.MarkerTypes.Green;

            TabItem wItem = new TabItem();
            wItem.Name = controlName;
            wItem.Header = title;
            wItem.Content = tab;
            
            m_tabControl.Items.Insert(index, wItem);
        }

        /// <summary>
        /// Same as AddGreenMarkerTabItem, but the content is a HighlighterSettingsTab of the given
        /// colour or finger type.
        /// </summary>
        private void AddHighlighterTabItem(string controlName, int index, string title,
            HighlighterSettingsTab.HighlighterTypes type)
        {
            HighlighterSettingsTab tab = new HighlighterSettingsTab();
            tab.HighlighterType = type;

            TabItem wItem = new TabItem();
            wItem.Name = controlName;
            wItem.Header = title;
            wItem.Content = tab;

            m_tabControl.Items.Insert(index, wItem);
        }

        /// <summary>
        /// Maps the current pen type to its tab. Tabs created at runtime are found by name. Pen
        /// types not listed leave the selection unchanged. Setting SelectedItem raises
        /// SelectionChanged, which reads the chosen tab's settings.
        /// </summary>
        private void SelectTabByPenType()
        {
            TabItem item = null;

            switch (Person.CurrentPenType)
            {
                case PenType.DCT_BMarker:
                    item = m_blackMarkerTab;
                    break;
                case PenType.DCT_RMarker:
                    item = m_redMarkerTab;
                    break;
                case PenType.DCT_GMarker:
                    item = m_tabControl.GetItemByName(GreenMarkerName);
                    break;
                case PenType.DCT_BLMarker:
                    item = m_blueMarkerTab;
                    break;
                case PenType.DCT_YHighlighter:
                    item = m_tabControl.GetItemByName(YellowHighlighterName);
                    break;
                case PenType.DCT_GHighlighter:
                    item = m_tabControl.GetItemByName(GreenHighlighterName);
                    break;
                case PenType.DCT_PHighlighter:
                    item = m_tabControl.GetItemByName(PinkHighlighterName);
                    break;
                case PenType.DCT_TipEraser:
                case PenType.DCT_EndEraser:
                    item = m_eraserTab;
                    break;
                default:
                    break;
            }

            if (null != item)
            {
                m_tabControl.SelectedItem = item;
            }
        }

        #endregion private function

        #region event handler
        /// <summary>
        /// Ignores sender and e, so InitTabPages can call it with nulls. The WasInit check means
        /// each tab is read at most once, however often it is reselected.
        /// </summary>
        private void m_tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TabItem item = m_tabControl.SelectedItem as TabItem;

            //control may not be init yet; init it
            ISettingsTab tab = item.Content as ISettingsTab;
            if (null != tab && !tab.WasInit)
            {
                tab.ReadSettings(Person);
            }
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            // Set before applying, so it is true even if no tab qualifies.
            IsOk = true; //don't change for hidden control ect.

            foreach (TabItem item in m_tabControl.Items)
            {
                // Only enabled, visible tabs whose settings were read are applied. A tab the user
                // never opened is not applied, because its controls never held the stored values.
                if (item.IsEnabled && item.Visibility == System.Windows.Visibility.Visible)
                {
                    ISettingsTab tab = item.Content as ISettingsTab;
                    if (null != tab && tab.WasInit)
                    {
                        tab.ApplySettings();
                    }
                }
            }

            Close();
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void resetButton_Click(object sender, RoutedEventArgs e)
        {
            // Unlike OK, a reset also covers visible tabs that were never opened, so a tab that
            // has not been read is read first to give ResetSettings loaded state to work on.
            foreach (TabItem item in m_tabControl.Items)
            {
                if (item.IsEnabled && item.Visibility == System.Windows.Visibility.Visible)
                {
                    ISettingsTab tab = item.Content as ISettingsTab;
                    if (null != tab)
                    {
                        if (!tab.WasInit)
                        {
                            tab.ReadSettings(this.Person);

                            // If the read still leaves the tab uninitialised, it is skipped rather
                            // than reset.
                            if (!tab.WasInit)
                            {
                                //this can not happen if tab works fine. First read will load settings
                                //from controlller.
                                continue;
                            }
                        }

                        tab.ResetSettings();
                    }
                }
            }
        }

        /// <summary>
        /// Runs on every loss of activation, not only when the window closes. If there is no person
        /// manager, nothing is sent.
        /// </summary>
        private void InteractionWindow_Deactivated(object sender, EventArgs e)
        {
            IPersonManager pm = SingletonRepository.ServiceManager.GetPersonManager();

            if (null != pm)
            {
                pm.SendToEPBMultiModelMsg();
            }
        }
        #endregion event handler

    }
}
