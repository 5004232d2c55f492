/*
 * Shows the selected objects' common look, lets the user edit it on cloned copies with a live
 * preview, and on OK hands both the originals and the edited clones to the command manager as one
 * property-change command. InitWindow must be called before the window is shown: it clones and
 * recentres the selection, merges the properties and text style shared by all objects, shows only
 * the setting blocks those properties need, fills them, and only then subscribes to their change
 * events. Each change handler writes the new value into the clones and redraws the preview on a
 * temporary page. Cancel closes without touching the originals.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using EldeVel.Controller.ToolPalette;
using EldeVel.Controller.ToolPalette.Settings;
using EldeVel.InteractionControls;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Commands;
using EldeVel.Model.Drawn;
using EldeVel.Model.Interface;
using EldeVel.Model.Property;
using EldeVel.Utility;
using EldeVel.Localization;
using Brushes = System.Windows.Media.Brushes;
using Color = System.Drawing.Color;
using FontStyle = System.Drawing.FontStyle;
using Image = System.Drawing.Image;
using Point = System.Windows.Point;
using Size = System.Drawing.Size;
using Group = EldeVel.Model.Drawn.Group;
using Page = EldeVel.Model.Page;

namespace EldeVel.Controller.CommonGuiCommands.commands.CommonCommands.ObjectProperties
{
    /// <summary>
    /// Interaction logic for PropertiesWindow.xaml
    /// </summary>
    public partial class PropertiesWindow
    {
        #region Private members

        /// <summary>
        /// Marks a text alignment that differs across the selected texts; the cast value is not one
        /// of the named members of the Windows Forms enum.
        /// </summary>
        private const System.Windows.Forms.HorizontalAlignment UnknownAlignment =
            (System.Windows.Forms.HorizontalAlignment)3;

        /// <summary>
        /// Property types each kind of drawn object may show and receive; GetSupportedProperties
        /// picks one of these lists per object.
        /// </summary>
        private readonly IList<PropertyTypes> m_lineSupportedPoperties;
        private readonly IList<PropertyTypes> m_fancyPenSupportedPoperties;
        private readonly IList<PropertyTypes> m_shapeSupportedPoperties;
        private readonly IList<PropertyTypes> m_textSupportedPoperties;
        private readonly IList<PropertyTypes> m_highliterSupportedPoperties;
        private readonly IList<PropertyTypes> m_imageSupportedPoperties;

        /// <summary>
        /// Both stay null when the parameterless constructor is used; then no preview is drawn and
        /// the command gets a null controller.
        /// </summary>
        private readonly IView m_view;
        private readonly IController m_controller;
        /// <summary>
        /// The caller's selection, which is never changed before OK; the clones built from it are
        /// the only objects the handlers modify.
        /// </summary>
        private IList<ObjectWithProperties> m_sourceObjects;
        private IList<ObjectWithProperties> m_temporaryObjects;

        #endregion

        #region .ctors

        /// <summary>
        /// Fills the per-kind lists before InitializeComponent, so they already exist when any
        /// control is created.
        /// </summary>
        public PropertiesWindow()
        {
            m_lineSupportedPoperties = new List<PropertyTypes>
                                           {
                                               PropertyTypes.LineColor,
                                               PropertyTypes.LineWeight,
                                               PropertyTypes.LineStyle,
                                               PropertyTypes.LineBeginStyle,
                                               PropertyTypes.LineEndStyle,
                                               PropertyTypes.Transparency,
                                           };
            // Empty on purpose in effect: objects of this kind add no keys to the merged set and
            // ignore every change.
            m_fancyPenSupportedPoperties = new List<PropertyTypes> { };
            m_shapeSupportedPoperties = new List<PropertyTypes>
                                            {
                                                PropertyTypes.LineColor,
                                                PropertyTypes.LineWeight,
                                                PropertyTypes.LineStyle,
                                                PropertyTypes.FillColor,
                                                PropertyTypes.Transparency,
                                            };

            m_textSupportedPoperties = new List<PropertyTypes>
                                           {
                                               PropertyTypes.Transparency
                                           };

            m_highliterSupportedPoperties = new List<PropertyTypes>
                                                {
                                                    PropertyTypes.LineColor,
                                                    PropertyTypes.LineWeight,
                                                };

            m_imageSupportedPoperties = new List<PropertyTypes>
                                            {
                                                PropertyTypes.Transparency,
                                            };
            InitializeComponent();
            if (Locale.IsRightToLeft)
                FlowDirection = FlowDirection.RightToLeft;
            SetLocalization();
        }

        /// <summary>
        /// Chains to the parameterless constructor, so the lists, layout and localized texts are
        /// ready before the view and controller are stored.
        /// </summary>
        public PropertiesWindow(IController controller, IView view)
            : this()
        {
            m_controller = controller;
            m_view = view;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Order matters: the clones must exist before any preview or change handler runs, and the
        /// controls must be filled before their events are subscribed. Properties are read from the
        /// originals, not the clones.
        /// </summary>
        public void InitWindow(IPerson person, IList<ObjectWithProperties> objectsList)
        {
            PrepareSourceObjects(objectsList);
            //
            var properties = GetSelectionProperties(objectsList);
            var textStyle = GetSelectionTextStyle(objectsList);
            ShowPropertiesControls(properties.Keys, textStyle);
            InitControlsSettings(person, properties, textStyle);
            // The XAML also wires this handler to Loaded.
            Loaded += OnWindowLoaded;
            //attach to controls events
            fillSettingsBlock.SettingsChanged += OnFillSettingsChanged;
            lineSettingsBlock.SettingsChanged += OnLineSettingsChanged;
            transparencySettingsBlock.SettingsChanged += OnTransparencySettingsChanged;
            textSettingsBlock.SettingsChanged += OnTextSettingsChanged;
        }

        private void SetLocalization()
        {
            cancelButton.Content = Locale.Cancel;
            okButton.Content = Locale.Ok;
            this.Title = Locale.SelectionProperties;
        }

        /// <summary>
        /// Starts with every block hidden and the optional line parts turned off, then turns on
        /// whatever any merged key needs. A selection of only images, for example, yields just
        /// Transparency and shows only the transparency block.
        /// </summary>
        private void ShowPropertiesControls(IEnumerable<PropertyTypes> properties, TextStyle style)
        {
            fillSettingsBlock.Visibility = Visibility.Collapsed;
            // The text block depends only on whether any text style was found, not on the property
            // keys.
            textSettingsBlock.Visibility = style == null
                                               ? Visibility.Collapsed
                                               : Visibility.Visible;
            transparencySettingsBlock.Visibility = Visibility.Collapsed;
            //
            lineSettingsBlock.Visibility = Visibility.Collapsed;
            lineSettingsBlock.ShowLineStyle = false;
            lineSettingsBlock.ShowLineBeginEnd = false;
            //
            foreach (PropertyTypes prop in properties)
            {
                switch (prop)
                {
                    case PropertyTypes.FillColor:
                        fillSettingsBlock.Visibility = Visibility.Visible;
                        break;
                    case PropertyTypes.LineColor:
                    case PropertyTypes.LineWeight:
                        lineSettingsBlock.Visibility = Visibility.Visible;
                        break;
                    case PropertyTypes.LineStyle:
                        lineSettingsBlock.ShowLineStyle = true;
                        lineSettingsBlock.Visibility = Visibility.Visible;
                        break;
                    case PropertyTypes.LineBeginStyle:
                    case PropertyTypes.LineEndStyle:
                        lineSettingsBlock.ShowLineBeginEnd = true;
                        lineSettingsBlock.Visibility = Visibility.Visible;
                        break;
                    case PropertyTypes.Transparency:
                        transparencySettingsBlock.Visibility = Visibility.Visible;
                        break;
                }

            }
        }

        /// <summary>
        /// The fill and line blocks always get the person, even when hidden; the text block is
        /// filled only when a style exists, since its fields would otherwise be read from null.
        /// </summary>
        private void InitControlsSettings(IPerson person,
            IDictionary<PropertyTypes, AbstractPropertyValue> properties, TextStyle textStyle)
        {
            InitFillSettingBlock(person, properties);
            InitLineSettingBlock(person, properties);
            InitTransparencySettingBlock(properties);
            if (textStyle != null)
                InitTextSettingBlock(person, textStyle);
        }

        /// <summary>
        /// A present but null FillColor means the objects lacked it or disagreed; both show as
        /// transparent.
        /// </summary>
        private void InitFillSettingBlock(IPerson person, IDictionary<PropertyTypes, AbstractPropertyValue> properties)
        {
            fillSettingsBlock.InitSettings(person);
            if (properties.ContainsKey(PropertyTypes.FillColor))
            {
                AbstractPropertyValue fillProperty = properties[PropertyTypes.FillColor];
                if (fillProperty == null)
                    fillSettingsBlock.FillColor = Colors.Transparent;
                else
                {
                    var val = (Color)fillProperty.Value;
                    fillSettingsBlock.FillColor = ToolPaletteHelper.ConvertDrawingColorToWPFColor(val);
                }
                // The flag key is added only when fill colours differ across the selection, so
                // here it turns the block's no-colour state off.
                if (properties.ContainsKey(PropertyTypes.FillColorNoColorFalg))
                {
                    fillSettingsBlock.NoColor = false;
                }
            }
        }

        /// <summary>
        /// Each key present in the merged set is copied into the block; a null value, meaning
        /// missing on some object or not shared, falls back to transparent colour, weight 0, solid
        /// line or no line end.
        /// </summary>
        private void InitLineSettingBlock(IPerson person, IDictionary<PropertyTypes, AbstractPropertyValue> properties)
        {
            lineSettingsBlock.lineColorColorBlock.Person = person;
            if (properties.ContainsKey(PropertyTypes.LineColor))
            {
                Color lineColor;
                if (properties[PropertyTypes.LineColor] != null)
                    lineColor = (Color)properties[PropertyTypes.LineColor].Value;
                else
                    lineColor = Color.Transparent;
                    
                lineSettingsBlock.LineColor = ToolPaletteHelper.ConvertDrawingColorToWPFColor(lineColor);
            }
            if (properties.ContainsKey(PropertyTypes.LineWeight))
            {
                if (properties[PropertyTypes.LineWeight] != null)
                    lineSettingsBlock.LineThickness = Convert.ToDouble(properties[PropertyTypes.LineWeight].Value);
                else
                    lineSettingsBlock.LineThickness = 0;
            }
            if (properties.ContainsKey(PropertyTypes.LineStyle))
            {
                if (properties[PropertyTypes.LineStyle] != null)
                    lineSettingsBlock.LineStyle = (LineStylePropertyValues)properties[PropertyTypes.LineStyle].Value;
                else
                    lineSettingsBlock.LineStyle = LineStylePropertyValues.SolidLine;
            }
            if (properties.ContainsKey(PropertyTypes.LineBeginStyle))
            {
                if (properties[PropertyTypes.LineBeginStyle] != null)
                {
                    lineSettingsBlock.LineBeginStyle =
                        (LineEndPropertyValues)properties[PropertyTypes.LineBeginStyle].Value;
                }
                else
                    lineSettingsBlock.LineBeginStyle = LineEndPropertyValues.Empty;
            }
            if (properties.ContainsKey(PropertyTypes.LineEndStyle))
            {
                if (properties[PropertyTypes.LineEndStyle] != null)
                {
                    lineSettingsBlock.LineEndStyle =
                        (LineEndPropertyValues)properties[PropertyTypes.LineEndStyle].Value;
                }
                else
                    lineSettingsBlock.LineEndStyle = LineEndPropertyValues.Empty;
            }
        }

        /// <summary>
        /// Stored transparency runs 0–255 while the control uses 0–1; for example 128 becomes 128 /
        /// 255 ≈ 0.502. A missing or mixed value shows as fully opaque 0.
        /// </summary>
        private void InitTransparencySettingBlock(IDictionary<PropertyTypes, AbstractPropertyValue> properties)
        {
            if (properties.ContainsKey(PropertyTypes.Transparency) && properties[PropertyTypes.Transparency] != null)
                transparencySettingsBlock.Transparency = Convert.ToDouble(properties[PropertyTypes.Transparency].Value) /
                                                         255.0;
            else
                transparencySettingsBlock.Transparency = 0.0;
        }

        private void InitTextSettingBlock(IPerson person, TextStyle textStyle)
        {
            textSettingsBlock.InitSettings(person);
            textSettingsBlock.TextColor =
                ToolPaletteHelper.ConvertDrawingColorToWPFColor(textStyle.Color);
            textSettingsBlock.TextFontFamily = textStyle.FontName;
            textSettingsBlock.TextFontSize = textStyle.FontSize;
            textSettingsBlock.TextFontStyle = textStyle.Style;
            textSettingsBlock.TextAligment = textStyle.Alignment;
        }

        /// <summary>
        /// Passes the untouched originals together with the edited clones as one ChangeProperties
        /// command, so the change is made through the command manager rather than by the dialog
        /// itself.
        /// </summary>
        private void ApplyAllProperties()
        {
            var p = new GetCommandParams(CommandType.ChangeProperties, CommandStyle.Regular,
                                         m_sourceObjects, m_temporaryObjects, m_controller);
            CommandManager.Instance.ModifySelection(p, PointF.Empty, PointF.Empty, false, m_controller);
        }

        /// <summary>
        /// Clones every selected object so edits never touch the originals, then shifts the clones
        /// so the centre of their common bound sits at the origin for the preview.
        /// </summary>
        private void PrepareSourceObjects(IList<ObjectWithProperties> selection)
        {
            this.m_sourceObjects = selection;
            m_temporaryObjects = new List<ObjectWithProperties>();
            foreach (ObjectWithProperties owp in selection)
            {
                ObjectWithProperties clone = owp.Clone();
                m_temporaryObjects.Add(clone);
            }
            AbstractRectangle selBound = ObjectWithProperties.GetBoundFor(m_temporaryObjects, 100.0F);
            // Centre of the clones' bound; for a bound starting at (10, 20) with width 100 and
            // height 40, dX = 60 and dY = 40, so an object at (30, 30) moves to (-30, -10).
            float dX = selBound.Point1.X + selBound.Width / 2;
            float dY = selBound.Point1.Y + selBound.Height / 2;
            foreach (ObjectWithProperties owp in m_temporaryObjects)
            {
                PointF pos = owp.Position;
                // Lines are moved by both end points rather than by Position, keeping their length
                // and direction.
                if (owp is Line)
                {
                    var lineObject = (Line)owp;
                    lineObject.AbstractLine.Point1 = new PointF(lineObject.AbstractLine.Point1.X - dX, lineObject.AbstractLine.Point1.Y - dY);
                    lineObject.AbstractLine.Point2 = new PointF(lineObject.AbstractLine.Point2.X - dX, lineObject.AbstractLine.Point2.Y - dY);
                }
                else
                {
                    owp.Position = new PointF(pos.X - dX, pos.Y - dY);
                }
            }
        }

        /// <summary>
        /// Merges the supported properties of all objects, groups included, into one set: a key
        /// exists if any object supports it, and its value stays non-null only while every
        /// supporting object agrees on it.
        /// </summary>
        private IDictionary<PropertyTypes, AbstractPropertyValue> GetSelectionProperties(IEnumerable<ObjectWithProperties> selection)
        {
            IDictionary<PropertyTypes, AbstractPropertyValue> properies = new Dictionary<PropertyTypes, AbstractPropertyValue>();
            foreach (ObjectWithProperties owp in selection)
            {
                GetObjectProperties(owp, properies);
            }
            // A differing fill colour found by the separate check overrides the merged value, and
            // the flag key tells InitFillSettingBlock that fills differ.
            if (IsDifferentBackgroundColor(selection))
            {
                properies[PropertyTypes.FillColor] = null;
                properies[PropertyTypes.FillColorNoColorFalg] = null;
            }
            return properies;
        }

        /// <summary>
        /// Compares fill colours of the top-level objects only, not group children; an object
        /// without a fill value counts as white, so a white fill and no fill count as the same
        /// colour.
        /// </summary>
        private static bool IsDifferentBackgroundColor(IEnumerable<ObjectWithProperties> objList)
        {
            Color curColor = Color.Empty;
            foreach (ObjectWithProperties owp in objList)
            {
                // The first object seeds curColor; every later object is compared against it and
                // the first mismatch ends the scan with true.
                if (curColor.IsEmpty)
                {
                    if (owp.Properties[PropertyTypes.FillColor] != null)
                        curColor = (Color) Convert.ChangeType(owp.Properties[PropertyTypes.FillColor].Value, typeof (Color));
                    else
                        curColor = System.Drawing.Color.White;
                }
                else
                {
                    Color newColor;
                    if (owp.Properties[PropertyTypes.FillColor] != null)
                        newColor = (Color) Convert.ChangeType(owp.Properties[PropertyTypes.FillColor].Value, typeof (Color));
                    else
                        newColor = System.Drawing.Color.White;
                    if (!curColor.Equals(newColor))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Groups are walked recursively so only leaf objects contribute values. For a leaf, the
        /// first object supporting a key adds it; any later disagreement or missing value sets it
        /// to null, and once null it stays null.
        /// </summary>
        private void GetObjectProperties(ObjectWithProperties owp, IDictionary<PropertyTypes, AbstractPropertyValue> properties)
        {
            if (owp is Group)
                foreach (ObjectWithProperties child in (Group)owp)
                {
                    GetObjectProperties(child, properties);
                }
            else
            {
                foreach (KeyValuePair<PropertyTypes, AbstractPropertyValue> pair in GetObjectProperties(owp))
                {
                    if (IsSupportedProperty(owp, pair.Key))
                    {
                        if (properties.ContainsKey(pair.Key))
                        {
                            AbstractPropertyValue curProp = properties[pair.Key];
                            AbstractPropertyValue objProp = pair.Value;
                            if (curProp != null)
                            {
                                // Values are compared with Equals on the boxed values, so two
                                // property objects holding equal colours or weights count as
                                // matching.
                                if (objProp == null || !curProp.Value.Equals(objProp.Value))
                                    properties[pair.Key] = null;
                            }
                            //another property is changed - add it
                            if (pair.Key == PropertyTypes.FillColor && !properties.ContainsKey(PropertyTypes.FillColorNoColorFalg))
                            {
                                // Any difference in fill colour between this object and the merged
                                // value so far, including one side being null, adds the flag key
                                // once; the ContainsKey test above prevents a duplicate-key
                                // exception on Add.
                                bool hasChanges = false;
                                if (curProp == null && objProp != null)
                                    hasChanges = true;
                                else if (curProp != null)
                                {
                                    if (objProp == null || !curProp.Value.Equals(objProp.Value))
                                        hasChanges = true;
                                }
                                if (hasChanges)
                                    properties.Add(PropertyTypes.FillColorNoColorFalg, null);
                            }
                        }
                        else
                            properties.Add(pair);
                    }
                }
            }
        }

        /// <summary>
        /// Folds all text objects, groups included, into one style whose fields hold a marker value
        /// where the texts disagree; null when the selection holds no readable text, which hides
        /// the text block.
        /// </summary>
        private static TextStyle GetSelectionTextStyle(IEnumerable<ObjectWithProperties> selection)
        {
            TextStyle properies = null;
            foreach (ObjectWithProperties owp in selection)
            {
                properies = GetObjectTextStyles(owp, properies);
            }
            return properies;
        }

        /// <summary>
        /// Works on a clone of the incoming style so a merged result never changes a style object
        /// handed in. Objects that are neither groups nor texts pass that clone through unchanged.
        /// </summary>
        private static TextStyle GetObjectTextStyles(ObjectWithProperties owp, TextStyle style)
        {
            TextStyle result = null;
            if(style != null)
                result = (TextStyle) style.Clone();
            if (owp is Group)
                foreach (ObjectWithProperties child in (Group)owp)
                {
                    result = GetObjectTextStyles(child, result);
                }
            else if(owp is Text)
            {
                var textOwp = (Text) owp;
                // A text without a textual object is skipped and leaves the incoming style as it
                // was.
                if (textOwp.AbstractTextualObject == null)
                    return style;
                TextStyle curStyle = RTFFormater.GetTextStyle(textOwp.AbstractTextualObject.RTFText);
                // The first text found seeds the style; each later one is merged against it.
                result = style == null ? curStyle : MergeTextStyles(style, curStyle);
            }
            return result;
        }

        /// <summary>
        /// Each field that already differs keeps its marker: alignment becomes UnknownAlignment,
        /// colour transparent, font name empty and size -1. For sizes 12 and 14 the result size is
        /// -1, and merging -1 with a third size stays -1. Font style is not compared, so the first
        /// text's bold, italic and underline are kept.
        /// </summary>
        private static TextStyle MergeTextStyles(TextStyle source, TextStyle dest)
        {
            var mergedStyle = (TextStyle) source.Clone();
            if (!mergedStyle.IsAlignmentUnknown() && mergedStyle.Alignment != dest.Alignment)
            {
                mergedStyle.Alignment = UnknownAlignment;
            }
            if(mergedStyle.Color != Color.Transparent && mergedStyle.Color != dest.Color)
            {
                mergedStyle.Color = Color.Transparent;
            }
            if(mergedStyle.FontName != string.Empty && mergedStyle.FontName != dest.FontName)
            {
                mergedStyle.FontName = string.Empty;
            }
            if(mergedStyle.FontSize != -1 && mergedStyle.FontSize != dest.FontSize)
            {
                mergedStyle.FontSize = -1;
            }
            return mergedStyle;
        }

        /// <summary>
        /// Returns exactly the object's supported keys, with null for those the object does not
        /// carry, so a missing value later counts as a disagreement in the merge.
        /// </summary>
        private AbstractPropertySet GetObjectProperties(ObjectWithProperties owp)
        {
            var result = new AbstractPropertySet();
            AbstractPropertySet objProps = owp.Properties;
            IList<PropertyTypes> supportedProperties = GetSupportedProperties(owp);

            foreach (PropertyTypes typ in supportedProperties)
            {
                if(objProps.ContainsKey(typ))
                    result.Add(typ, objProps[typ]);
                else
                    result.Add(typ, null);
            }
            return result;
        }

        /// <summary>
        /// Checks run in order and the first match wins, so an object that matches several tests
        /// gets the earlier list. Any other kind gets a new empty list and so neither shows nor
        /// receives properties.
        /// </summary>
        private IList<PropertyTypes> GetSupportedProperties(ObjectWithProperties owp)
        {
            if (owp is EldeVel.Model.Drawn.Pen || owp is Line)
                return m_lineSupportedPoperties;
            if (owp is FancyPen)
                return m_fancyPenSupportedPoperties;
            if (owp is FilledObject)
                return m_shapeSupportedPoperties;
            if (owp is Highliter)
                return m_highliterSupportedPoperties;
            if (owp is Text)
                return m_textSupportedPoperties;
            if (owp is ImageObject)
                return m_imageSupportedPoperties;
            return new List<PropertyTypes>();
        }

        private bool IsSupportedProperty(ObjectWithProperties owp, PropertyTypes propertyType)
        {
            IList<PropertyTypes> supportedProperties = GetSupportedProperties(owp);
            return supportedProperties.Contains(propertyType);
        }

        private void ApplyProperty (IEnumerable<ObjectWithProperties> list, PropertyTypes type, AbstractPropertyValue value)
        {
            foreach (ObjectWithProperties owp in list)
            {
                ApplyProperty(owp, type, value);
            }
        }

        /// <summary>
        /// Locked objects are skipped, and a locked group's children are never reached. A group
        /// first passes the value to its children, then is itself tested like any other object.
        /// </summary>
        private void ApplyProperty(ObjectWithProperties owp, PropertyTypes type, AbstractPropertyValue value)
        {
            if (owp.LockMode != LockMode.None)
                return;
            if (owp is Group)
                foreach (ObjectWithProperties child in (Group)owp)
                {
                    ApplyProperty(child, type, value);
                }
            if (!IsSupportedProperty(owp, type))
                return;
            // A null value removes the property, which is how a transparent fill becomes no fill
            // at all.
            if (value == null)
            {
                if (owp.Properties.ContainsKey(type))
                    owp.Properties.Remove(type);
            }
            else
            {
                if (owp.Properties.ContainsKey(type))
                    owp.Properties[type] = value;
                else
                    owp.Properties.Add(type, value);
            }
        }

        /// <summary>
        /// Builds a temporary page around the clones with 20 units of margin on each side, renders
        /// it scaled to fit the border, and shows it unscaled. For a 200 × 100 frame the page is
        /// 240 × 140; a 240 × 240 border at DPI ratio 1 gives scales 1.0 and about 1.71, so the
        /// smaller, 1.0, yields a 240 × 140 image.
        /// </summary>
        private void UpdateSelectionPreview()
        {
            AbstractRectangle frame = ObjectWithProperties.GetBoundFor(m_temporaryObjects, 100.0F);
            float width = frame.Point2.X - frame.Point1.X + 40.0F;
            float height = frame.Point2.Y - frame.Point1.Y + 40.0F;
            var newProps = new AbstractPropertySet();
            newProps.Add(PropertyTypes.FillColor, new ColorPropertyValue(Color.FromArgb(255, 255, 255)));
            // The page gets an explicit white fill so the preview background matches the white
            // border.
            var tmpPage = new Page((uint)width, (uint)height, newProps);
            foreach (ObjectWithProperties owp in m_temporaryObjects)
            {
                // The clones are added to the temporary page, not the originals, so rendering the
                // preview never involves the real drawing.
                tmpPage.Add(owp);
            }
            DpiHelper.InitDpiValues();
            // The border's WPF size is divided by the DPI ratios, which InitDpiValues sets just
            // above, so the rendered bitmap fills the border at the actual screen DPI.
            Size borderSize = new Size(
                (int)(imageBorder.Width / DpiHelper.DpiXRatio),
                (int)(imageBorder.Height / DpiHelper.DpiYRatio));
            double aspectXofImageToContent = borderSize.Width/width;
            double aspectYofImageToContent = borderSize.Height/height;
            // The smaller ratio keeps the aspect ratio and makes both sides fit inside the border.
            double minAspect = Math.Min(aspectXofImageToContent, aspectYofImageToContent);
            if (m_view != null)
            {
                Image newImage = m_view.Engine.ToImageEx(tmpPage, (int)(minAspect * width), (int)(minAspect * height),
                                                         (int)width, (int)height, false);
                previewImage.Source = ImagesHelper.ConvertImageToWPF(newImage);
                // No stretching, because the bitmap was already rendered at the fitted size.
                previewImage.Stretch = Stretch.None;
            }
        }

        #endregion

        #region Event handlers
        /// <summary>
        /// Window loaded event 
        /// </summary>
        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            UpdateSelectionPreview();
        }
        /// <summary>
        /// Transparency changed event handler 
        /// </summary>
        private void OnTransparencySettingsChanged(object sender, RoutedEventArgs e)
        {
            // Converts the control's 0–1 value back to the stored 0–255 range; 0.5 becomes 127.5
            // and is kept as a float without rounding.
            double newTransparency = transparencySettingsBlock.Transparency * 255.0;
            var transparencySpecification = new TransparencyPropertyValue((float)newTransparency);
            ApplyProperty(m_temporaryObjects, PropertyTypes.Transparency, transparencySpecification);
            UpdateSelectionPreview();
        }
        /// <summary>
        /// Line settings block changed
        /// </summary>
        private void OnLineSettingsChanged(object sender, RoutedEventArgs e)
        {
            // Other event argument types are ignored; the event's property type says which single
            // line setting changed, and only that one is written to the clones.
            var lineSettingsChangeEvent = e as Controller.ToolPalette.Settings.SettingChangeEventArgs;
            if (lineSettingsChangeEvent == null)
                return;
            AbstractPropertyValue newValue = null;
            switch (lineSettingsChangeEvent.SettingPropertyType)
            {
                case PropertyTypes.LineColor:
                    Color newLineColor = ToolPaletteHelper.ConvertWPFColorToDrawingColor(lineSettingsBlock.LineColor);
                    newValue = new ColorPropertyValue(newLineColor);
                    break;
                case PropertyTypes.LineWeight:
                    // The weight is rounded to a whole number with Math.Round's default to-even
                    // rule, so 2.5 becomes 2 and 3.5 becomes 4.
                    newValue = new LineWeightPropertyValue((uint)Math.Round(lineSettingsBlock.LineThickness));
                    break;
                case PropertyTypes.LineStyle:
                    newValue = new LineStylePropertyValue(lineSettingsBlock.LineStyle);
                    break;
                case PropertyTypes.LineBeginStyle:
                    newValue = new LineEndPropertyValue(lineSettingsBlock.LineBeginStyle);
                    break;
                case PropertyTypes.LineEndStyle:
                    newValue = new LineEndPropertyValue(lineSettingsBlock.LineEndStyle);
                    break;
            }
            // Property types outside the five handled cases leave the value null and cause neither
            // an update nor a redraw.
            if (newValue != null)
            {
                ApplyProperty(m_temporaryObjects, lineSettingsChangeEvent.SettingPropertyType, newValue);
                UpdateSelectionPreview();
            }
        }
        /// <summary>
        /// Text settings block changed
        /// </summary>
        private void OnTextSettingsChanged(object sender, RoutedEventArgs e)
        {
            // Only the changed aspect, named by the event type, is rewritten in every text clone;
            // other formatting in the text stays as it was.
            var textSettingsChangeEvent = e as TextSettingChangeEventArgs;

            if (textSettingsChangeEvent == null)
                return;
            foreach (ObjectWithProperties owp in m_temporaryObjects)
            {
                SetTextObjectStyle(owp, textSettingsChangeEvent.EventType);
            }
            UpdateSelectionPreview();

        }

        /// <summary>
        /// Groups are walked recursively; non-text objects and texts without a textual object are
        /// left alone.
        /// </summary>
        private void SetTextObjectStyle(ObjectWithProperties owp, EventType eventType)
        {
            if (owp is Group)
            {
                var group = (Group)owp;
                foreach (ObjectWithProperties child in group)
                {
                    SetTextObjectStyle(child, eventType);
                }
                return;
            }
            var textOwp = owp as Text;
            if (textOwp == null || textOwp.AbstractTextualObject == null)
                return;
            AbstractTextualObject abstractText = textOwp.AbstractTextualObject;
            string rtfText = abstractText.RTFText;

            switch (eventType)
            {
                case EventType.TextColor:
                    rtfText = RTFFormater.SetFontColor(ToolPaletteHelper.ConvertWPFColorToDrawingColor(textSettingsBlock.TextColor), rtfText);
                    break;
                case EventType.TextFont:
                    rtfText = RTFFormater.SetFontName(textSettingsBlock.TextFontFamily, rtfText);
                    break;
                case EventType.TextSize:
                    rtfText = RTFFormater.SetFontSize((int)textSettingsBlock.TextFontSize, rtfText);
                    break;
                case EventType.TextAlignment:
                    rtfText = RTFFormater.SetParagrafAlignment(textSettingsBlock.TextAligment, rtfText);
                    break;
                case EventType.TextStyle:
                    FontStyle newStyle = textSettingsBlock.TextFontStyle;
                    // Each of bold, italic and underline is set or cleared separately from its
                    // flag, so all three change together even if only one was toggled.
                    rtfText = RTFFormater.SetFontBold((System.Drawing.FontStyle.Bold & newStyle) != 0, rtfText);
                    rtfText = RTFFormater.SetFontItalic((System.Drawing.FontStyle.Italic & newStyle) != 0, rtfText);
                    rtfText = RTFFormater.SetFontUnderline((System.Drawing.FontStyle.Underline & newStyle) != 0, rtfText);
                    break;
            }
            abstractText.RTFText = rtfText;
            // After reformatting, the text is measured again with the current frame's right edge
            // as the width limit, then centred on the origin; an 80 × 20 result gives points (-40,
            // -10) and (40, 10) and a frame from (0, 0) to (80, 20).
            Size actualSize = Utility.RTF.ActualSize(abstractText.RTFText, true, true, (int)textOwp.Frame.Point2.X);
            abstractText.Point1 = new PointF(-actualSize.Width / 2.0F, -actualSize.Height / 2.0F);
            abstractText.Point2 = new PointF(actualSize.Width / 2.0F, actualSize.Height / 2.0F);
            textOwp.Frame = new AbstractRectangle(new PointF(0, 0), new PointF(actualSize.Width, actualSize.Height));
        }

        /// <summary>
        /// Fill settings block changed
        /// </summary>
        private void OnFillSettingsChanged(object sender, RoutedEventArgs e)
        {
            ColorPropertyValue newFillColor = null;
            // Transparent in the control means no fill, so the value stays null and ApplyProperty
            // removes the fill from every supporting clone.
            if (fillSettingsBlock.FillColor != Colors.Transparent)
            {
                newFillColor = new ColorPropertyValue
                                                         {
                                                             Value =
                                                                 ToolPaletteHelper.ConvertWPFColorToDrawingColor(
                                                                     fillSettingsBlock.FillColor)
                                                         };
            }
            ApplyProperty(m_temporaryObjects, PropertyTypes.FillColor, newFillColor);
            UpdateSelectionPreview();
        }
        /// <summary>
        /// OK button clicked
        /// </summary>
        private void OnOkClick(object sender, RoutedEventArgs e)
        {
            // Applies the edits before closing; Cancel only closes, leaving the clones unused and
            // the originals unchanged.
            ApplyAllProperties();
            Close();
        }
        /// <summary>
        /// Cancel button clicked
        /// </summary>
        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion
    }
}
