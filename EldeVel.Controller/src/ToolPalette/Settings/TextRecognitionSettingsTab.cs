/*
 * Fills two combo boxes, one from the installed handwriting recognition cultures and one from the
 * system font families, and preselects the values stored in a person's text recognition profile.
 * The chosen values are written back through the configuration manager. ReadSettings must run
 * first, because it stores the person that the fill methods and ApplySettings read; WasInit
 * reports whether it has run. Each item's Tag holds the value that gets saved (an LCID for
 * languages, a font source name for fonts), so ResetSettings and ApplySettings match and cast by
 * Tag rather than by display text.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using CommonConfiguration;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Model.Profiler;
using EldeVel.Model.Recognition;

namespace EldeVel.Controller.ToolPalette.Settings
{
    /// <summary>
    /// Interaction logic for TextRecognitionSettingsTab.xaml
    /// </summary>
    public partial class TextRecognitionSettingsTab : UserControl, ISettingsTab
    {
        //for now single user is enaugh.
        private IPerson m_person;

        public TextRecognitionSettingsTab()
        {
            InitializeComponent();

            SetLocalization();
        }

        private void SetLocalization()
        {
            // Locale lookups run only at run time, so the designer shows the literal texts from
            // the XAML.
            if (DesignerProperties.GetIsInDesignMode(this) == false)
            {
                m_optionsGroupBox.Header = Locale.RemoveAccelerationKeys(Locale.Options);
                recognitionLangLabel.Content = Locale.FixWPFAccelerationKeys(Locale.TextRecogRecognizeLang);
                fontLabel.Content = Locale.FixWPFAccelerationKeys(Locale.TextRecogFont);
            }
        }

        #region ISettingsTab Members

        public bool WasInit
        {
            get { return m_person != null; }
        }

        public void ReadSettings(IPerson person)
        {
            m_person = person;

            // The font list is filled only when a recognizer is available. Otherwise both lists
            // stay empty, and the hosting tab is disabled if the control sits directly in a
            // TabItem.
            if (FillLanguagesList())
            {
                FillFontFamiliesList();
            }
            else // Disable tab
            {
                TabItem tabItem = Parent as TabItem;
                if (tabItem != null)
                {
                    tabItem.IsEnabled = false;
                }
            }
        }

        public void ResetSettings()
        {
            // Defaults come from a fresh profile loaded with its own default values. An item is
            // selected only if its Tag equals the default; with no match the current selection is
            // kept.
            TextRecognitionProfile defTextRecogProfile = new TextRecognitionProfile();
            defTextRecogProfile.SetProfiles(defTextRecogProfile.GetDefaultValues());

            foreach (ComboBoxItem cbi in m_languageComboBox.Items)
            {
                if ((int) cbi.Tag == defTextRecogProfile.LanguageId)
                {
                    m_languageComboBox.SelectedItem = cbi;
                    break;
                }
            }

            foreach (ComboBoxItem cbi in m_fontFamilyComboBox.Items)
            {
                if ((string) cbi.Tag == defTextRecogProfile.FontFamily)
                {
                    m_fontFamilyComboBox.SelectedItem = cbi;
                    break;
                }
            }
        }

        public void ApplySettings()
        {
            // A list with no selection leaves the stored profile value unchanged.
            ComboBoxItem cbi = m_languageComboBox.SelectedItem as ComboBoxItem;
            if (cbi != null)
            {
                m_person.Profile.TextRecognitionProfile.LanguageId = (int) cbi.Tag;
            }

            cbi = m_fontFamilyComboBox.SelectedItem as ComboBoxItem;
            if (cbi != null)
            {
                m_person.Profile.TextRecognitionProfile.FontFamily = (string) cbi.Tag;
            }

            // The profile is handed to the configuration manager before SaveConfig so the saved
            // configuration holds the new values. Pen persons are also stored through
            // SetPersonProfileNew and are reloaded by ID only after the save.
            DTConfigManager.Instance().SetPersonProfile(m_person);

            //profiles for pen devices
            if (m_person.IsPenPerson)
            {
                DTConfigManager.Instance().SetPersonProfileNew(m_person);
            }

            DTConfigManager.Instance().SaveConfig();

            //reload person profile to take effect
            if (m_person.IsPenPerson)
            {
                BaseConfigManager.ReloadPersonProfile(m_person.PersonID);
            }
        }

        #endregion

        private bool FillLanguagesList()
        {
            LateBindInkRecognizer ibr = new LateBindInkRecognizer();
            if (ibr.Enabled)
            {
                ComboBoxItem cbi;
                // Items are added in the recognizer's culture order. The one whose LCID matches
                // the profile becomes selected, so with no match nothing is selected.
                foreach (RecognitionCulture culture in ibr.RecognitionCultures)
                {
                    cbi = new ComboBoxItem();
                    cbi.Content = culture.DisplayName;
                    cbi.Tag = culture.LCID;
                    // For right-to-left locales the display name goes through StringReplaceLRM,
                    // while the Tag keeps the unchanged LCID.
                    if (Locale.IsRightToLeft)
                    {
                        cbi.Content = RTLUtility.StringReplaceLRM(culture.DisplayName);
                    }
                    m_languageComboBox.Items.Add(cbi);

                    if (m_person.Profile.TextRecognitionProfile.LanguageId == culture.LCID)
                    {
                        m_languageComboBox.SelectedItem = cbi;
                    }
                }

                return true;
            }

            return false;
        }

        private void FillFontFamiliesList()
        {
            // Content and Tag both hold the family's Source name, which is the value the profile
            // stores and compares against.
            foreach (FontFamily ff in Fonts.SystemFontFamilies)
            {
                ComboBoxItem cbi = new ComboBoxItem();
                cbi.Content = ff.Source;
                cbi.Tag = ff.Source;
                m_fontFamilyComboBox.Items.Add(cbi);

                if (m_person.Profile.TextRecognitionProfile.FontFamily == ff.Source)
                {
                    m_fontFamilyComboBox.SelectedItem = cbi;
                }
            }
        }
    }
}
