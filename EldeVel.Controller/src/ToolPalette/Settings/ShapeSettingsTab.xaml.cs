/*
 * Shows and edits the shape tool's settings, kept in TempProfileVariant. ReadSettings hands the
 * current person to the fill and line blocks. GetToolProfile selects the person's ShapeProfile,
 * and GetGuiCommandType returns the command type for this tool. ReadToolVariantSettings copies the
 * variant's values into the controls. After that, any edit in a block or a change of the aspect
 * ratio check box runs settingsBlock_SettingsChanged. It writes every value back into the variant
 * and refreshes the preview images.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using EldeVel.Model.Interface;
using EldeVel.Model.Profiler;
using EldeVel.Model.Property;
using EldeVel.Utility;



namespace EldeVel.Controller.ToolPalette.Settings
{
	/// <summary>
	/// Interaction logic for ShapeSettingsTab.xaml
    /// <para>Uses following localized strings are:</para>
    /// <para>- shape_aspect_ratio</para>
    /// <para>- shape_fixed_aspect_ratio</para>
	/// </summary>
	public partial class ShapeSettingsTab : ToolSettingsTab
	{

        #region construction
        
        /// <summary>
		/// Konstruktor
		/// </summary>
		public ShapeSettingsTab()
		{
			// InitializeComponent must run before SetLocalization, because it creates the group
			// box and check box that get the localized texts.
			InitializeComponent();
            SetLocalization();
		}

		/// <summary>
		/// Setze Spracheinstellungen.
		/// </summary>
		private void SetLocalization()
		{
			// In design mode the localized texts are skipped, so the designer shows the header and
			// check box content as set in XAML.
			if( ! DesignerProperties.GetIsInDesignMode( this ) )
			{
				m_aspectRatioGroupBox.Header = Localization.Locale.FixWPFAccelerationKeys( Localization.Locale.ShapeAspectRatio );
				m_fixedAspectRatioCheckBox.Content = Localization.Locale.FixWPFAccelerationKeys( Localization.Locale.ShapeFixedAspectRatio );
			}
		}

        #endregion construction


        #region read settings

        /// <summary>
        /// Liest Einstellungen des Zeichenwerkzeugs
        /// aus einem Person-Objekt
        /// </summary>
        /// <param name="person">Zielobjekt</param>
		public override void ReadSettings( IPerson person )
        {
            // Grundfunktionalität aufrufen
            base.ReadSettings( person );

            // Initialisiere Darstellungen
            fillSettingsBlock.InitSettings( person );
            // Pen persons get no line colour choice, but the line colour block still receives the
            // person.
            lineSettingsBlock.ShowLineColor = ! person.IsPenPerson;
            lineSettingsBlock.lineColorColorBlock.Person = person;
        }


        /// <summary>
        /// Profile zur Interpretation, das <c>GuiCommandType</c> referenziert.
        /// </summary>
        /// <param name="person">Person</param>
        /// <returns>Profile zur bearbeitung der
        /// Einstellungen des referenzierten Werkzeugs</returns>
        protected override AbstractProfiler GetToolProfile( IPerson person )
        {
            return person.Profile.ShapeProfile;
        }

        /// <summary>
        /// Gibt den dem ToolSettingsTab zugeordneten, GuiCommandType zurück
        /// </summary>
        /// <returns>GuiCommandType zugeordnet zu dem Werkzeug</returns>
        protected override GuiCommandType GetGuiCommandType()
        {
            return GuiCommandType.ContentOvalLineFree;
        }

        /// <summary>
        /// Stelle aktuelles Profil dar, oder abgeleitete Variante.
        /// </summary>
        protected override void ReadToolVariantSettings()
        {
            // Trenne Eventhandling
            fillSettingsBlock.SettingsChanged -= settingsBlock_SettingsChanged;
            // The handlers are detached while the controls are filled, so that setting them does
            // not run settingsBlock_SettingsChanged and write half-loaded values back into the
            // variant.
            lineSettingsBlock.SettingsChanged -= settingsBlock_SettingsChanged;
            transparencySettingsBlock.SettingsChanged -= settingsBlock_SettingsChanged;
            m_fixedAspectRatioCheckBox.Checked -= settingsBlock_SettingsChanged;
            m_fixedAspectRatioCheckBox.Unchecked -= settingsBlock_SettingsChanged;


            // Darstellungen aktualisieren
            if( TempProfileVariant.ContainsKey( PropertyTypes.FillColor ) )
            {
                // A missing FillColor entry means no fill and is shown as Transparent;
                // settingsBlock_SettingsChanged turns Transparent back into a missing entry.
                fillSettingsBlock.FillColor = ToolPaletteHelper.ConvertDrawingColorToWPFColor( ( System.Drawing.Color )TempProfileVariant[ PropertyTypes.FillColor ].Value );
            }
            else
            {
                fillSettingsBlock.FillColor = System.Windows.Media.Colors.Transparent;
            }
            // Unlike FillColor, the line, transparency and aspect ratio entries are read without a
            // key check, so the variant must already contain them.
            System.Drawing.Color col = ( System.Drawing.Color )TempProfileVariant[ PropertyTypes.LineColor ].Value;
            // Only R, G and B are copied, and FromRgb sets alpha to 255, so the line colour is
            // always shown opaque.
            lineSettingsBlock.LineColor = System.Windows.Media.Color.FromRgb( col.R, col.G, col.B );
            lineSettingsBlock.LineThickness = Convert.ToDouble( TempProfileVariant[ PropertyTypes.LineThickness ].Value );
            lineSettingsBlock.LineStyle = ( LineStylePropertyValues )TempProfileVariant[ PropertyTypes.LineStyle ].Value;
            // The stored value is unboxed as a float on a 0–255 scale and divided by 255 for the
            // block's 0–1 range, e.g. 51 becomes 0.2.
            transparencySettingsBlock.Transparency = Convert.ToDouble( ( float )TempProfileVariant[ PropertyTypes.Transparency ].Value / 255f );
            m_fixedAspectRatioCheckBox.IsChecked = Convert.ToBoolean( TempProfileVariant[ PropertyTypes.FixedAspectRatio ].Value );

            // Aktualisiere Eventhandling
            fillSettingsBlock.SettingsChanged += settingsBlock_SettingsChanged;
            // The handlers are reattached only after every control holds the loaded value.
            lineSettingsBlock.SettingsChanged += settingsBlock_SettingsChanged;
            transparencySettingsBlock.SettingsChanged += settingsBlock_SettingsChanged;
            m_fixedAspectRatioCheckBox.Checked += settingsBlock_SettingsChanged;
            m_fixedAspectRatioCheckBox.Unchecked += settingsBlock_SettingsChanged;
        }

        #endregion read settings


        #region respond to changes

        /// <summary>
        /// Stellt neues PropertyArray des ToolVariant zusammen.
        /// </summary>
        /// <param name="sender">Ignoriert</param>
        /// <param name="e">Ignoriert</param>
		private void settingsBlock_SettingsChanged( object sender, System.Windows.RoutedEventArgs e )
		{
            // Einstellungen in ToolProfile hinzufügen
            if( fillSettingsBlock.FillColor == System.Windows.Media.Colors.Transparent )
            {
                // Removing the entry keeps absence as the only form of "no fill", which
                // ReadToolVariantSettings relies on.
                if( TempProfileVariant.ContainsKey( PropertyTypes.FillColor ) )
                {
                    TempProfileVariant.Remove( PropertyTypes.FillColor );
                }
            }
            else
            {
                if( !TempProfileVariant.ContainsKey( PropertyTypes.FillColor ) )
                {
                    // A new ColorPropertyValue is added first, so the entry exists before its
                    // Value is set on the next line.
                    TempProfileVariant.Add( PropertyTypes.FillColor, new ColorPropertyValue() );
                }
                TempProfileVariant[ PropertyTypes.FillColor ].Value = ToolPaletteHelper.ConvertWPFColorToDrawingColor( fillSettingsBlock.FillColor );
            }

            TempProfileVariant[ PropertyTypes.LineColor ].Value = ToolPaletteHelper.ConvertWPFColorToDrawingColor( lineSettingsBlock.LineColor );
            // Math.Round rounds half to even, so a thickness of 2.5 is stored as 2 and 3.5 as 4.
            TempProfileVariant[ PropertyTypes.LineThickness ].Value = ( uint )Math.Round( lineSettingsBlock.LineThickness );
            TempProfileVariant[ PropertyTypes.LineStyle ].Value = lineSettingsBlock.LineStyle;
            // The block's 0–1 transparency is scaled back to the 0–255 scale, e.g. 0.2 becomes
            // 51.0.
            TempProfileVariant[ PropertyTypes.Transparency ].Value = transparencySettingsBlock.Transparency * 255.0;
            // All values are written before UpdateVariantImages runs, so the preview images
            // reflect the complete new variant.
            TempProfileVariant[ PropertyTypes.FixedAspectRatio ].Value = m_fixedAspectRatioCheckBox.IsChecked;

            // Aktualisiere angezeigtes Bild
            UpdateVariantImages();
        }

        #endregion respond to changes
    }
}
