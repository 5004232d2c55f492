/*
 * Settings tab for the fancy pen that fills the pattern combo box with preview images built from
 * the default fancy pen profiles, then keeps that combo box and the thickness slider in step with
 * TempProfileVariant. ReadToolVariantSettings copies the variant's LineStyle and LineWeight into
 * the controls while their handlers are detached. SettingsChanged writes both values back and
 * refreshes the variant images whenever the user changes either control.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using EldeVel.Graphics;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Model.Profiler;
using EldeVel.Model.Property;
using EldeVel.Utility;

namespace EldeVel.Controller.ToolPalette.Settings
{
    public partial class FancyPenSettingsTab
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public FancyPenSettingsTab()
        {
            InitializeComponent();

            // Combo box items are built only at run time, so the designer shows an empty list.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                initPatternsComboBox();
            }

            SetLocalization();
        }

        private void SetLocalization()
        {
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                m_fancyPenGroupBox.Header = Locale.RemoveAccelerationKeys(Locale.FancyPen);
                m_penPatternTextBlock.Content = Locale.FixWPFAccelerationKeys(Locale.FancyPenPattern);
                m_penRadiusTextBlock.Content = Locale.FixWPFAccelerationKeys(Locale.LineThickness);
            }
        }

        private void initPatternsComboBox()
        {
            // Works on a fresh profile loaded with its default values, not on the person's
            // profile.
            var penProfiles = new FancyPenProfile();
            penProfiles.SetProfiles(penProfiles.GetDefaultValues());
            // Every preview is drawn with weight 16, so the previews differ only in pattern.
            foreach (var propertySet in penProfiles)
            {
                ((LineWeightPropertyValue)propertySet[PropertyTypes.LineWeight]).Weight = 16; // dont want auto weight 
            }
            penProfiles.InitToolVariantImages(new GDIEngine2(), new[] { 16, 70, 23 });

            // Initialize selection feedback (images, selected style...)
            for (int i = 0; i < penProfiles.Count; i++)
            {
                var tempBitmap = penProfiles.ToolVariantImages[i];
                // MakeTransparent turns the bitmap's default transparent colour see-through before
                // the image is converted.
                tempBitmap.MakeTransparent();

                var penBmpHolder = new Image
                {
                    Source = ToolPaletteHelper.ConvertBitmapToBitmapSource(tempBitmap)
                };
                // In right-to-left locales the image keeps left-to-right flow, so the pattern
                // preview is not mirrored.
                if (Locale.IsRightToLeft)
                    penBmpHolder.FlowDirection = FlowDirection.LeftToRight;

                // The item's Tag holds the line style, which ReadToolVariantSettings matches
                // against the variant and SettingsChanged writes back.
                var pattern = ((LineStylePropertyValue)penProfiles[i][PropertyTypes.LineStyle]).Style;

                var item = new ComboBoxItem
                {
                    Content = penBmpHolder,
                    Tag = pattern,
                    VerticalContentAlignment = VerticalAlignment.Center,
                    Padding = new Thickness(4, 8, 4, 8)
                };
                m_penPatternComboBox.Items.Add(item);
            }
        }

        protected override AbstractProfiler GetToolProfile(IPerson person)
        {
            return person.Profile.FancyPenProfile;
        }

        protected override void ReadToolVariantSettings()
        {
            // The handlers are removed so that setting SelectedItem and Value below does not fire
            // SettingsChanged and write the values straight back.
            m_penPatternComboBox.SelectionChanged -= SettingsChanged;
            m_penRadiusSlider.ValueChanged -= SettingsChanged;

            foreach (ComboBoxItem penPatternItem in m_penPatternComboBox.Items)
            {
                // If no item's Tag equals the variant's style, the previous selection stays.
                if (penPatternItem.Tag.Equals(TempProfileVariant[PropertyTypes.LineStyle].Value))
                {
                    if (Locale.IsRightToLeft && penPatternItem.IsLoaded == false)
                    {
                        // SelectedItem did not change the image direction correctly. 
                        Image tempImg = (Image)penPatternItem.Content;
                        tempImg.FlowDirection = FlowDirection.RightToLeft;
                    }
                    m_penPatternComboBox.SelectedItem = penPatternItem;
                    break;
                }
            }
            m_penRadiusSlider.Value = Convert.ToDouble(TempProfileVariant[PropertyTypes.LineWeight].Value);

            m_penPatternComboBox.SelectionChanged += SettingsChanged;
            m_penRadiusSlider.ValueChanged += SettingsChanged;
        }

        protected override GuiCommandType GetGuiCommandType()
        {
            return GuiCommandType.SelectFancyPen;
        }

        /// <summary>
        /// Serves both SelectionChanged and ValueChanged, whose argument types both derive from
        /// RoutedEventArgs.
        /// </summary>
        private void SettingsChanged(object sender, RoutedEventArgs e)
        {
            // The slider value is rounded to a whole weight: 13.6 becomes 14, and 12.5 becomes 12
            // under Math.Round's default round-to-even rule.
            TempProfileVariant[PropertyTypes.LineWeight].Value = (uint)Math.Round(m_penRadiusSlider.Value);
            TempProfileVariant[PropertyTypes.LineStyle].Value = ((ComboBoxItem)m_penPatternComboBox.SelectedItem).Tag;

            UpdateVariantImages();
        }
    }
}
