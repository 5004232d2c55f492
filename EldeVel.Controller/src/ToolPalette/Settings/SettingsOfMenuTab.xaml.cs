/*
 * Edits one person's menu style with two radio pairs: icon pattern (pattern1 versus pattern2) and
 * icon size (small versus big), next to a preview picture. ReadSettings must run first, because it
 * stores the person that every other method reads and loads that person's profile into the radios.
 * Checking any radio redraws the preview. ApplySettings writes the radio state back only when it
 * differs from the profile. It then saves the configuration and refreshes the palette and
 * application launcher icons.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using CommonConfiguration;
using EldeVel.Controller.CommonGuiCommands.commands.FC.RunToolsguiCommands;
using EldeVel.Controller.Properties;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Model.Profiler;
using EldeVel.Model.Property;
using EldeVel.Model.SingletonRepository;
using EldeVel.Utility;

namespace EldeVel.Controller.ToolPalette.Settings
{
	/// <summary>
	/// Interaction logic for SettingsOfMenuTab.xaml
	/// </summary>
	public partial class SettingsOfMenuTab : UserControl, ISettingsTab
	{
		#region member variables
		/// <summary>
		/// Becomes true after the first ReadSettings and is never cleared here.
		/// </summary>
		private bool m_wasInit = false;
		IPerson m_person;
		#endregion

		public SettingsOfMenuTab()
		{
			InitializeComponent();
			SetLocalization();
		}

		#region private functions
		private void SetLocalization()
		{
			// The localized texts are skipped in the designer.
			if (!DesignerProperties.GetIsInDesignMode(this))
			{
				menuGroupBox.Header = Locale.RemoveAccelerationKeys(Locale.ToolPaletteFingerMenuStyle);
				iconPattern.Text = Locale.FixWPFAccelerationKeys(Locale.ToolPaletteIconPattern);
				pattern1.Content = Locale.FixWPFAccelerationKeys(Locale.ToolPalettePattern1);
				pattern2.Content = Locale.FixWPFAccelerationKeys(Locale.ToolPalettePattern2);
				sizeOfMenu.Text = Locale.FixWPFAccelerationKeys(Locale.SizeOfPenMenu);
				small.Content = Locale.FixWPFAccelerationKeys(Locale.SmallToolPaletteIcons);
				big.Content = Locale.FixWPFAccelerationKeys(Locale.BigToolPaletteIcons);
			}
		}
        #endregion


        #region public interface
        public Boolean WasInit
		{
			get { return m_wasInit; }
		}

		public void ReadSettings(IPerson person)
		{
			// The person is stored before the radios are set, because setting IsChecked raises
			// Checked and ChangeImage reads m_person.
			m_person = person;

			// Replaces the constructor's finger header with the pen header for pen persons.
			menuGroupBox.Header = Locale.RemoveAccelerationKeys(m_person.IsPenPerson ? Locale.ToolPalettePenMenuStyle : Locale.ToolPaletteFingerMenuStyle);

			InitProfileSettings(m_person.Profile.SettingsOfMenuProfile);
			m_wasInit = true;
		}

		public void ResetSettings()
		{
			// A clone receives the default values, so the radios show the defaults while the
			// stored profile stays unchanged until ApplySettings.
			SettingsOfMenuProfile profile = (SettingsOfMenuProfile)m_person.Profile.SettingsOfMenuProfile.Clone();
			profile.SetProfiles(profile.GetDefaultValues());
			InitProfileSettings(profile);
		}

		private void InitProfileSettings(SettingsOfMenuProfile profile)
		{
			// Each pair gets complementary values, so exactly one radio per pair is checked.
			small.IsChecked = (profile.IsSmall);
			big.IsChecked = (!profile.IsSmall);
			pattern1.IsChecked = (profile.IsGeneral);
			pattern2.IsChecked = (!profile.IsGeneral);
		}

		public void ApplySettings()
		{
			SettingsOfMenuProfile profile = m_person.Profile.SettingsOfMenuProfile;
			Boolean previousIsSmall = profile.IsSmall;
			Boolean previousIsGeneral = profile.IsGeneral;

			// IsChecked is nullable, and a null value counts as unchecked here.
			bool isSmall = (small.IsChecked == true);
			bool isGeneral = (pattern1.IsChecked == true);

            // When neither value changed, nothing is saved or refreshed.
            if (previousIsSmall != isSmall || previousIsGeneral != isGeneral)
            {
                profile.IsSmall = isSmall;
                profile.IsGeneral = isGeneral;

                // Save new Person Profile to the configuration
                DTConfigManager.Instance().SetPersonProfile(m_person);

                // Save SettingsOfMenuProfile new Person Profile to the profile configuration
                if (m_person.IsPenPerson)
                {
                    // Pen persons are also written through SetPersonProfileNew and reloaded by ID
                    // after the save, so the reload reads the saved configuration.
                    DTConfigManager.Instance().SetPersonProfileNew(m_person);
                }

                // Save the configuration
                ((PensConfigManager)DTConfigManager.Instance()).SaveConfig();

                //Reload person profile in BaseConfigurationManager
                if (m_person.IsPenPerson)
                {
                    BaseConfigManager.ReloadPersonProfile(m_person.PersonID);
                }

                // Update image, menu is open all the time
                ToolPalettesForm toolPalettesForm = ServiceManager.GetToolPalettesForm() as ToolPalettesForm;
                // The as cast gives null when the form is missing or of another type, and the icon
                // update is then skipped.
                if (toolPalettesForm != null)
                {
                    toolPalettesForm.UpdateToolPaletteIcons(m_person);
                }

                // Update images for app pm
                ApplicationLauncherGuiCommand appCmd = (ApplicationLauncherGuiCommand)m_person.GuiCommandManager.GetCommand(GuiCommandType.ApplicationLauncher);
                // Launcher icons are refreshed only when the person's command lookup returns one.
                if (appCmd != null)
                {
                    appCmd.UpdateProfileIcons();
                }
            } 
        }

		/// <summary>
		/// Get image for kid / general, big / small and person type
		/// </summary>
		private void ChangeImage()
		{
			Bitmap image;


			// Pen previews are centred vertically and finger previews are top-aligned.
			// Right-to-left locales use the _arabic bitmap variants.
			if (m_person.IsPenPerson)
			{
				// General
				if (Locale.IsRightToLeft)
				{
					image = pattern1.IsChecked == true ? Properties.Resources.PreviewPenGeneral_arabic : Properties.Resources.PreviewPenKid_arabic;
				}
				else
				{
					image = pattern1.IsChecked == true ? Properties.Resources.PreviewPenGeneral : Properties.Resources.PreviewPenKid;
				}

				layoutImage.Source = ImagesHelper.ConvertImageToWPF(image);
				layoutImage.VerticalAlignment = VerticalAlignment.Center;
			}
			else
			{
				// General
				if (Locale.IsRightToLeft)
				{
					image = pattern1.IsChecked == true ? Properties.Resources.PreviewFingerGeneral_arabic : Properties.Resources.PreviewFingerKid_arabic;
				}
				else
				{
					image = pattern1.IsChecked == true ? Properties.Resources.PreviewFingerGeneral : Properties.Resources.PreviewFingerKid;
				}

				layoutImage.Source = ImagesHelper.ConvertImageToWPF(image);
				layoutImage.VerticalAlignment = VerticalAlignment.Top;
			}

			// Small
			Double factor = small.IsChecked == true ? 0.5f : 1;
			// The width available inside the border is 200 minus 5 and 5 padding, which is 190.
			// Small icons halve it to 95.
			layoutImage.Width = (imageBorder.Width - imageBorder.Padding.Left - imageBorder.Padding.Right) * factor;

			//Height
			Double ratio = layoutImage.Width / image.Width;
			// Height keeps the bitmap's aspect ratio. For example, a 380 by 300 bitmap at width 95
			// gives a ratio of 0.25 and a height of 75.
			layoutImage.Height = image.Height * ratio;
			image.Dispose();
		}

        /// <summary>
        /// Shared by all four radios. It fires only when a radio becomes checked, not when it
        /// becomes unchecked.
        /// </summary>
        private void iconTypeChanged(object sender, RoutedEventArgs e)
		{
			ChangeImage();
		}
		#endregion

    }
}
