/*
 * Builds a two-column settings tab: a list of preview images of a person's tool variants on the
 * left, and a panel of child controls on the right. ReadSettings must run first, because it stores
 * the person, loads their profile and works on a clone, so edits never touch the live profile
 * before ApplySettings. Selecting a list item points TempProfileVariant at the matching clone
 * entry and calls ReadToolVariantSettings. ResetSettings swaps the clone's variants for defaults
 * and refreshes the previews. ApplySettings copies every variant back, refreshes the palette
 * images and saves the person's profile.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using CommonConfiguration;
using EldeVel.Graphics;
using EldeVel.InteractionControls;
using EldeVel.Model.Interface;
using EldeVel.Model.Profiler;
using EldeVel.Model.Property;
using EldeVel.Model;
using EldeVel.Utility;

namespace EldeVel.Controller.ToolPalette.Settings
{
    [ContentProperty("Children")]
    public abstract partial class ToolSettingsTab : ContentControl, ISettingsTab
    {
        public ToolSettingsTab()
        {
            var grid = new Grid();

            var cd = new ColumnDefinition();
            // Star widths split the space 100:170, so a 270 px wide tab gives the list 100 px and
            // the panel 170 px.
            cd.Width = new GridLength(100, GridUnitType.Star);
            grid.ColumnDefinitions.Add(cd);

            cd = new ColumnDefinition();
            cd.Width = new GridLength(170, GridUnitType.Star);
            grid.ColumnDefinitions.Add(cd);

            m_variantsListBox = new InteractionListBox();
            m_variantsListBox.Margin = new Thickness(5);
            m_variantsListBox.HorizontalAlignment = HorizontalAlignment.Stretch;
            m_variantsListBox.VerticalAlignment = VerticalAlignment.Stretch;
            m_variantsListBox.MinWidth = 100;
            m_variantsListBox.SelectionChanged += VariantsListBoxSelectionChanged;
            Grid.SetColumn(m_variantsListBox, 0);
            grid.Children.Add(m_variantsListBox);

            m_stackPanel = new StackPanel();
            m_stackPanel.Margin = new Thickness(5);
            m_stackPanel.MinWidth = 170;

            Grid.SetColumn(m_stackPanel, 1);
            grid.Children.Add(m_stackPanel);

            Content = grid;

            m_engine = new GDIEngine2();

            Focusable = false;
        }

        /// <summary>
        /// Because of the ContentProperty attribute, content declared in markup is added to the
        /// right-hand panel.
        /// </summary>
        public UIElementCollection Children
        {
            get { return m_stackPanel.Children; }
        }

        /// <summary>
        /// Renders the clone's preview bitmaps with the GDI engine and puts each one into the list
        /// item with the same index. A new item is created and appended only when the list is
        /// shorter than the image list.
        /// </summary>
        protected void UpdateVariantImages()
        {
            TempProfile.InitToolVariantImages(m_engine);

            List<System.Drawing.Bitmap> images = TempProfile.ToolVariantImages;

            for (int i = 0; i < images.Count; ++i)
            {
                var img = new Image();
                img.Source = ToolPaletteHelper.ConvertBitmapToBitmapSource(images[i]);

                ListBoxItem variantItem = i >= m_variantsListBox.Items.Count
                                              ? CreateListBoxItem()
                                              : (ListBoxItem)m_variantsListBox.Items[i];

                if (i >= m_variantsListBox.Items.Count)
                {
                    m_variantsListBox.Items.Add(variantItem);
                }

                variantItem.Content = img;
            }
        }

        private static ListBoxItem CreateListBoxItem()
        {
            var item = new ListBoxItem();
            item.HorizontalContentAlignment = HorizontalAlignment.Center;
            item.VerticalContentAlignment = VerticalAlignment.Center;
            item.Margin = new Thickness(2);
            item.BorderThickness = new Thickness(1);

            // Transparent highlight and control brushes hide the default selection fill, so the
            // trigger's border alone marks the selected item.
            item.Resources.Add(SystemColors.HighlightBrushKey, new SolidColorBrush(Colors.Transparent));
            item.Resources.Add(SystemColors.ControlBrushKey, new SolidColorBrush(Colors.Transparent));

            var trigger = new Trigger { Property = ListBoxItem.IsSelectedProperty, Value = true };
            trigger.Setters.Add(new Setter(BorderBrushProperty, SystemColors.HighlightBrush));
            var style = new Style(typeof(ListBoxItem));
            style.Triggers.Add(trigger);
            item.Style = style;
            return item;
        }

        #region ISettingsTab Members

        /// <summary>
        /// Becomes true once ReadSettings has stored a person.
        /// </summary>
        public bool WasInit
        {
            get { return m_person != null; }
        }

        /// <summary>The profile of the tool this tab edits.</summary>
        protected abstract AbstractProfiler GetToolProfile(IPerson person);

        /// <summary>The command whose variant images the palette redraws.</summary>
        protected abstract GuiCommandType GetGuiCommandType();

        /// <summary>Shows the selected variant of the temporary profile in the tab's controls.</summary>
        protected abstract void ReadToolVariantSettings();

        public virtual void ReadSettings(IPerson person)
        {
            m_person = person;
            m_profile = GetToolProfile(m_person);

            TempProfile = (AbstractProfiler)m_profile.Clone();
            // Assigned after cloning so the clone starts on the same variant as the live profile.
            TempProfile.CurrentIndex = m_profile.CurrentIndex;

            UpdateVariantImages();

            // If this changes the selection, the SelectionChanged handler loads that variant.
            m_variantsListBox.SelectedIndex = m_profile.CurrentIndex;
            if (m_variantsListBox.SelectedIndex > -1)
            {
                TempProfileVariant = TempProfile[m_variantsListBox.SelectedIndex];
                ReadToolVariantSettings();
            }
        }

        public void ResetSettings()
        {
            TempProfile.SetProfiles(TempProfile.GetDefaultValues());

            UpdateVariantImages();

            // TempProfileVariant is set and read here explicitly because SelectionChanged does not
            // fire when the default index equals the current one.
            m_variantsListBox.SelectedIndex = TempProfile.CurrentIndex;
            TempProfileVariant = TempProfile[m_variantsListBox.SelectedIndex];

            ReadToolVariantSettings();
        }

        public void ApplySettings()
        {
            // -1 means nothing is selected, and the live index is then left unchanged.
            if (m_variantsListBox.SelectedIndex != -1)
            {
                m_profile.CurrentIndex = m_variantsListBox.SelectedIndex;
            }

            // The index assignment above has already taken effect even when this returns early
            // with nothing copied or saved.
            if (m_profile.Equals(TempProfile)) return;

            // Properties are copied into the live profile's existing sets rather than replacing
            // them, indexed by the live profile's count.
            for (int i = 0; i < m_profile.Count; i++)
            {
                AbstractPropertySet property = m_profile[i];
                AbstractPropertySet tempProfileVariant = TempProfile[i];

                property.Clear();

                foreach (var kvp in tempProfileVariant)
                {
                    property.Add(kvp.Key, kvp.Value);
                }
            }

            // The pen notification is sent only when the person is a pen person and the profile is
            // pen-based.
            if (m_person.IsPenPerson && m_profile is PenBasedProfiler)
            {
                ((PenBasedProfiler)m_profile).OnPenChanged();
            }

            EldeVel.Model.SingletonRepository.ServiceManager.GetToolPalettesForm().UpdateToolVariantImages(m_person, m_profile, GetGuiCommandType());

            // Every person's profile is stored, pen persons also through SetPersonProfileNew, and
            // both are written by SaveConfig before any reload.
            DTConfigManager.Instance().SetPersonProfile(m_person);
            if (m_person.IsPenPerson)
            {
                DTConfigManager.Instance().SetPersonProfileNew(m_person);
            }

            ((PensConfigManager)DTConfigManager.Instance()).SaveConfig();

            //reload "pens.cfg" configuration file when user applies their pen settings
            if (m_person.IsPenPerson)
            {
                // Runs after SaveConfig, so the reload reads the values just written.
                BaseConfigManager.ReloadPersonProfile(m_person.PersonID);
            }
        }

        #endregion

        private void VariantsListBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared selection reports -1, which would be an invalid index into TempProfile.
            if (m_variantsListBox.SelectedIndex > -1)
            {
                TempProfileVariant = TempProfile[m_variantsListBox.SelectedIndex];
                ReadToolVariantSettings();
            }
        }

        /// <summary>
        /// Protected so derived tabs can edit the clone and the current variant.
        /// </summary>
        protected AbstractProfiler TempProfile;
        protected AbstractPropertySet TempProfileVariant;

        private readonly InteractionListBox m_variantsListBox;
        private readonly StackPanel m_stackPanel;
        private readonly IEngine m_engine;
        private IPerson m_person;
        private AbstractProfiler m_profile;
    }
}
