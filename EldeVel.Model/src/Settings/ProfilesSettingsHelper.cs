/*
 * Reads and writes each tool's property sets for a person to and from XML, and keeps a shared
 * table of default property sets per tool. On read, the Tool attribute of each Profile element
 * picks a profiler on person.Profile through GetProfileByName. That profiler is cleared, then
 * refilled with property sets built from Properties/Property elements: ParsePropertyType turns
 * each Name into a PropertyTypes member and GetPropertyValue turns each Value into a typed value.
 * Writing reverses this, turning each profiler into a Profile element with one Property per
 * key/value pair. The "New" reader and writer add a leading SelectedIndex element that carries the
 * profiler's current index. Defaults live in a static dictionary keyed by tool name, filled by the
 * constructor or lazily by ReplaceProfilesByDefault.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using EldeVel.Model.Interface;
using EldeVel.Utility;
using EldeVel.Model.Property;
using EldeVel.Model.Profiler;
using EldeVel.Configuration;
using System.Xml;
using System.Globalization;

namespace EldeVel.Model.Settings
{
    /// <summary>
    /// Помощник при работе с профилями.
    /// </summary>
    public class ProfilesSettingsHelper
    {
        #region xml-constants
        /// <summary>
        /// Element names of the layout Profile &gt; [SelectedIndex] &gt; Properties &gt; Property;
        /// the readers pass each child node to CheckNodeName with one of these before using it.
        /// </summary>
        private const string XML_TAG_PROFILE = "Profile";
        private const string XML_TAG_PROPERTIES = "Properties";
        private const string XML_TAG_PROPERTY = "Property";
        private const string XML_TAG_SELECTED_INDEX = "SelectedIndex";
        //
        private const string XML_ATTR_NAME = "Name";
        /// <summary>
        /// Name holds a PropertyTypes member name, Value holds the text form of the value, and Tool
        /// on a Profile element holds one of the tool names below.
        /// </summary>
        private const string XML_ATTR_VALUE = "Value";
        private const string XML_ATTR_TOOL = "Tool";
        //
        private const string TOOL_NAME_BLACKPEN = "blackpen";
        /// <summary>
        /// Tool keys used both in the Tool attribute and as keys of the defaults dictionary;
        /// GetProfileByName lowercases the attribute before matching, so these constants must stay
        /// lowercase to match at all. The three eraser names all resolve to the same EraserProfile.
        /// </summary>
        private const string TOOL_NAME_BLUEPEN = "bluepen";
        private const string TOOL_NAME_REDPEN = "redpen";
        private const string TOOL_NAME_GREENPEN = "greenpen";
        private const string TOOL_NAME_LINE = "line";
        private const string TOOL_NAME_SHAPE = "shape";
        private const string TOOL_NAME_HIGHLIGHTER = "highlighter";
        private const string TOOL_NAME_YELLOWHIGHLIGHTER = "yellowhighlighter";
        private const string TOOL_NAME_GREENHIGHLIGHTER = "greenhighlighter";
        private const string TOOL_NAME_PINKHIGHLIGHTER = "pinkhighlighter";
        private const string TOOL_NAME_TEXT = "text";
        private const string TOOL_NAME_TEXT_RECOGNITION = "textrecognition";        
        private const string TOOL_NAME_ERASER = "eraser";
        private const string TOOL_NAME_ERASER3 = "eraser3";
        private const string TOOL_NAME_ERASER_EB_MOUSE = "eraserebmouse";
        private const string TOOL_NAME_FANCY_PEN = "fancypen";
        private const string TOOL_NAME_SETTINGS_OF_MENU = "settingsofmenu";
        #endregion

        /// <summary>
        /// Default property sets per tool name, shared by every instance because it is static; it
        /// stays null until the constructor or ReplaceProfilesByDefault builds it. The dictionary
        /// uses the default string comparer, so lookups by tool key are case-sensitive.
        /// </summary>
        private static Dictionary<string, List<AbstractPropertySet>> defaultProfileList;

        /// <summary>
        /// Each construction builds a new dictionary and overwrites the static one, so the
        /// isMousePerson passed by the most recent construction decides which eraser defaults are
        /// stored.
        /// </summary>
        public ProfilesSettingsHelper(bool isMousePerson)
        {
            defaultProfileList = new Dictionary<string, List<AbstractPropertySet>>();

            SetDefaultProfiles(defaultProfileList, isMousePerson);
        }

        /// <summary>
        /// Заменить наборы свойств на значения по умолчанию.
        /// </summary>
        public static void ReplaceProfilesByDefault(string tableKey, AbstractProfiler oldProfiles, bool isMousePerson)
        {
            // The profiler is cleared before the lookup, so a tableKey with no entry leaves it
            // empty. The defaults build entries only for the keys set in SetDefaultProfiles, so
            // keys such as textrecognition, settingsofmenu or eraser3 end up empty this way.
            oldProfiles.Clear();

            // All defaults are built when no instance has been constructed yet; otherwise only the
            // eraser defaults are rebuilt for the given isMousePerson.
            if (defaultProfileList == null)
            {
                defaultProfileList = new Dictionary<string, List<AbstractPropertySet>>();
                SetDefaultProfiles(defaultProfileList, isMousePerson);
            }
            else
            {
                SetDefaultProfilesForEraser(defaultProfileList, isMousePerson);
            }

            //Repopulate old profiles with new ones
            List<AbstractPropertySet> newProfile;

            // Each stored set goes through Clone before it is added, so the profiler does not
            // receive the dictionary's own set instances.
            if (defaultProfileList.TryGetValue(tableKey, out newProfile))
            {
                foreach (AbstractPropertySet propertySet in newProfile)
                {
                    oldProfiles.Add(propertySet.Clone());
                }
            }
        }

        #region Person profiles parsing
        /// <summary>
        /// Считывает профили пера.
        /// </summary>
        /// <param name="person">IPerson, для которого считываются профили.</param>
        /// <param name="profilesNode">OwnerDocument должен быть привязан к файлу Pens.xml</param>
        public static void ReadPersonProfiles(IPerson person, XmlNode profilesNode)
        {
            //проходим по всем профилям
            foreach (XmlNode profileNode in profilesNode.ChildNodes)
            {
                // Each direct child of profilesNode is expected to be a Profile element; the name
                // check runs before any attribute is read.
                XmlHelper.CheckNodeName(profileNode, XML_TAG_PROFILE);

                // GetProfileByName throws for an unknown Tool, which stops the whole read.
                // Profilers handled earlier in the loop keep their newly read sets.
                string toolName = XmlHelper.GetAttribute(profileNode, XML_ATTR_TOOL);
                AbstractProfiler profile = GetProfileByName(person, toolName);
                // Any sets already in the profiler are discarded, so after the read the profiler
                // holds exactly the sets found in the file, subject to the eraser cap below.
                profile.Clear();

                // Counts the property sets added so far for this Profile element; the eraser
                // branches use it to stop reading early.
                int tabsCount = 0;

                foreach (XmlNode propertiesNode in profileNode.ChildNodes)
                {
                    // For eraser3, no more than three sets are kept: with five Properties
                    // children, the fourth sees tabsCount 3 and ends the loop. For eraser, the
                    // same cap applies only in the Professional app type or for a pen person;
                    // otherwise every set is read. Any other tool name, eraserebmouse included,
                    // has no cap.
                    if (toolName.ToLower() == TOOL_NAME_ERASER3)
                    {
                        if (tabsCount >= 3)
                        {
                            break;
                        }
                    }
                    else if (toolName.ToLower() == TOOL_NAME_ERASER)
                    {
                        if (tabsCount >= 3 && GlobalSettings.AppType == GlobalSettings.ApplicationType.Professional)
                            break;
                        else
                            if (tabsCount >= 3 && person.IsPenPerson)
                                break;
                    }

                    // The cap check comes before this name check, so children past the cap are
                    // never validated.
                    XmlHelper.CheckNodeName(propertiesNode, XML_TAG_PROPERTIES);

                    AbstractPropertySet propertySet = new AbstractPropertySet();

                    // Property elements are added in document order; what Add does with a repeated
                    // PropertyTypes key is up to AbstractPropertySet.
                    foreach (XmlNode node in propertiesNode.ChildNodes)
                    {
                        XmlHelper.CheckNodeName(node, XML_TAG_PROPERTY);

                        PropertyTypes propertyType = ParsePropertyType(XmlHelper.GetAttribute(node, XML_ATTR_NAME));

                        AbstractPropertyValue propertyValue = GetPropertyValue(propertyType, XmlHelper.GetAttribute(node, XML_ATTR_VALUE));

                        propertySet.Add(propertyType, propertyValue);
                    }

                    // Only sets read for an EraserProfile go through the width correction,
                    // whichever of the three eraser tool names selected it.
                    if (profile is EraserProfile)
                        CorrectEraserWidthFor_4_2(propertySet);

                    profile.Add(propertySet);
                    // The counter is raised only after a set is added, so it equals the number of
                    // sets stored when the next cap check runs.
                    tabsCount++;
                }
            }
        }

        /// <summary>
        /// Считывает новые профили - с пунктом "толщина по умолчанию"
        /// Если профилей в person нет (profilesNode.ChildNodes.Count == 0), возвращает false.
        /// </summary>
        /// <param name="person">IPerson, для которого считываются профили.</param>
        /// <param name="profilesNode">OwnerDocument должен быть привязан к файлу Pens.xml</param>
        /// <returns>true - если были считаны профили из файла, false - если не были.</returns>
        public static bool ReadPersonProfilesNew(IPerson person, XmlNode profilesNode)
        {
            // An empty node returns false before any profiler is touched, so every profiler of the
            // person keeps its current sets.
            if (profilesNode.ChildNodes.Count == 0)
            {
                return false;
            }

            foreach (XmlNode profileNode in profilesNode.ChildNodes)
            {
                XmlHelper.CheckNodeName(profileNode, XML_TAG_PROFILE);

                string toolName = XmlHelper.GetAttribute(profileNode, XML_ATTR_TOOL);
                AbstractProfiler prof = GetProfileByName(person, toolName);
                prof.Clear();
                // The first child must be SelectedIndex. Its Value is parsed with Convert.ToInt32
                // before any set is read, so non-numeric text throws FormatException after the
                // profiler has already been cleared.
                XmlNode selectedIndexNode = profileNode.ChildNodes[0];
                XmlHelper.CheckNodeName(selectedIndexNode, XML_TAG_SELECTED_INDEX);
                int selectedIndex = Convert.ToInt32(XmlHelper.GetAttribute(selectedIndexNode, XML_ATTR_VALUE));

                // The loop starts at 1 because child 0 is the SelectedIndex element; the
                // Properties elements follow it.
                for (int i = 1; i < profileNode.ChildNodes.Count; i++)
                {
                    // Here i is the child position, not a set count: sets at positions 1, 2 and 3
                    // are read and i = 4 breaks, so eraser3 keeps at most three sets. This reader
                    // has no cap for the plain eraser name and does not check the app type or pen
                    // person.
                    if (toolName.ToLower() == TOOL_NAME_ERASER3)
                    {
                        if (i > 3)
                        {
                            break;
                        }
                    }

                    AbstractPropertySet propSet = new AbstractPropertySet();
                    XmlNode propertiesNode = profileNode.ChildNodes[i];
                    XmlHelper.CheckNodeName(propertiesNode, XML_TAG_PROPERTIES);

                    foreach (XmlNode node in propertiesNode.ChildNodes)
                    {
                        XmlHelper.CheckNodeName(node, XML_TAG_PROPERTY);

                        PropertyTypes propertyType = ParsePropertyType(XmlHelper.GetAttribute(node, XML_ATTR_NAME));
                        AbstractPropertyValue propertyValue = GetPropertyValue(propertyType, XmlHelper.GetAttribute(node, XML_ATTR_VALUE));

                        propSet.Add(propertyType, propertyValue);
                    }

                    // Every set read for the eraser profiler is raised to the minimum width, as in
                    // ReadPersonProfiles.
                    if (prof is EraserProfile)
                        CorrectEraserWidthFor_4_2(propSet);

                    prof.Add(propSet);
                }

                // The stored index is applied only after all sets are added, and it is not
                // compared with the set count here; how an out-of-range value is handled depends
                // on CurrentIndexSet.
                prof.CurrentIndexSet = selectedIndex;
            }

            // Returns true once at least one Profile element was handled; an exception in any
            // element stops the loop and no value is returned.
            return true;
        }

        /// <summary>
        /// Raises an eraser's LineWeight to at least 10: a stored weight of 4 becomes 10, while 12
        /// stays 12. The cast needs the set to hold a LineWeightPropertyValue under LineWeight; any
        /// other value type there throws InvalidCastException.
        /// </summary>
        private static void CorrectEraserWidthFor_4_2(AbstractPropertySet propertySet)
        {
            LineWeightPropertyValue lw = (LineWeightPropertyValue)propertySet[PropertyTypes.LineWeight];
            if (lw.Weight < 10)
                ((LineWeightPropertyValue)propertySet[PropertyTypes.LineWeight]).Weight = 10;
        }

        /// <summary>
        /// Вернуть профайлер по имени инструмента.
        /// </summary>
        /// <param name="toolName">Имя инструмента.</param>
        /// <returns></returns>
        private static AbstractProfiler GetProfileByName(IPerson person, string toolName)
        {
            // Matches against the lowercased tool name, so "BlackPen" and "blackpen" both select
            // the black pen profiler. eraser3, eraserebmouse and eraser all return the same
            // EraserProfile, so either name written by WrirePersonProfiles reads back into it.
            switch (toolName.ToLower())
            {
                case TOOL_NAME_BLACKPEN:
                    return person.Profile.BlackPenProfile;

                case TOOL_NAME_BLUEPEN:
                    return person.Profile.BluePenProfile;

                case TOOL_NAME_REDPEN:
                    return person.Profile.RedPenProfile;

                case TOOL_NAME_GREENPEN:
                    return person.Profile.GreenPenProfile;

                case TOOL_NAME_LINE:
                    return person.Profile.LineProfile;

                case TOOL_NAME_SHAPE:
                    return person.Profile.ShapeProfile;

                case TOOL_NAME_HIGHLIGHTER:
                    return person.Profile.HighlighterProfile;

                case TOOL_NAME_YELLOWHIGHLIGHTER:
                    return person.Profile.YellowHighlighterProfile;

                case TOOL_NAME_GREENHIGHLIGHTER:
                    return person.Profile.GreenHighlighterProfile;

                case TOOL_NAME_PINKHIGHLIGHTER:
                    return person.Profile.PinkHighlighterProfile;

                case TOOL_NAME_TEXT:
                    return person.Profile.TextProfile;

                case TOOL_NAME_ERASER3:
                case TOOL_NAME_ERASER_EB_MOUSE:
                case TOOL_NAME_ERASER:
                    return person.Profile.EraserProfile;

                case TOOL_NAME_FANCY_PEN:
                    return person.Profile.FancyPenProfile;

                case TOOL_NAME_TEXT_RECOGNITION:
                    return person.Profile.TextRecognitionProfile;

                case TOOL_NAME_SETTINGS_OF_MENU:
                    return person.Profile.SettingsOfMenuProfile;

                default:
                    // An unknown name, including an empty one, throws a plain Exception that
                    // carries the name.
                    throw new Exception("Unknown tool name: '" + toolName + "'");
            }
        }

        /// <summary>
        /// Читает тип свойства из строки.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private static PropertyTypes ParsePropertyType(string name)
        {
            try
            {
                // Parsing ignores case, so "linecolor" and "LineColor" give the same member.
                // Enum.Parse also accepts a numeric string, even one that matches no member.
                PropertyTypes t = (PropertyTypes)Enum.Parse(typeof(PropertyTypes), name, true);
                return t;
            }
            catch (ArgumentException)
            {
                // An unknown name or an empty one raises ArgumentException; a null name raises
                // ArgumentNullException, which derives from it. Both are rethrown as a plain
                // Exception that carries the name.
                throw new Exception("Unknown property '" + name + "'");
            }
        }

        /// <summary>
        /// Читает значение свойства.
        /// </summary>
        /// <param name="propertyType"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private static AbstractPropertyValue GetPropertyValue(PropertyTypes propertyType, string value)
        {
            // Assigned only by the cases that end in break, and read by the final return; every
            // other case returns directly or throws.
            AbstractPropertyValue propertyValue;

            switch (propertyType)
            {
                case PropertyTypes.LineColor:
                    // Colors are stored as the signed ARGB integer the writer gets from ToArgb.
                    // For example, opaque red is 0xFFFF0000, which is written as -65536 and read
                    // back here as the same color.
                    return new ColorPropertyValue(Color.FromArgb(Convert.ToInt32(value)));

                case PropertyTypes.HighlighterColor:
                    return new ColorPropertyValue(Color.FromArgb(Convert.ToInt32(value)));

                // Parsed as unsigned, so a negative weight such as "-1" throws OverflowException,
                // which is not caught here.
                case PropertyTypes.LineWeight:
                    return new LineWeightPropertyValue(Convert.ToUInt32(value));

                case PropertyTypes.BeginCap:
                    return new LineEndPropertyValue(ParseLineEndValue(value));

                case PropertyTypes.EndCap:
                    return new LineEndPropertyValue(ParseLineEndValue(value));

                // The enum cases wrap only ArgumentException from Enum.Parse, so an unknown member
                // name becomes a plain Exception naming the value.
                case PropertyTypes.LineStyle:
                    try
                    {
                        propertyValue = new LineStylePropertyValue((LineStylePropertyValues)Enum.Parse(typeof(LineStylePropertyValues), value, true));
                        break;
                    }
                    catch (ArgumentException)
                    {
                        throw new Exception("Unknown line style property value '" + value + "'");
                    }

                case PropertyTypes.Transparency:
                    // Parsed with the invariant culture to match the writer, so "0.5" reads as one
                    // half even where the current culture uses a comma as the decimal separator.
                    return new TransparencyPropertyValue(Convert.ToSingle(value, CultureInfo.InvariantCulture));
                case PropertyTypes.FontSize:
                    // Same unsigned parse as LineWeight, so negative text throws
                    // OverflowException.
                    return new FontSizePropertyValue(Convert.ToUInt32(value));
                case PropertyTypes.FontDecoration:
                    try
                    {
                        propertyValue = new FontDecorationPropertyValue((FontDecorationPropertyValues)Enum.Parse(typeof(FontDecorationPropertyValues), value, true));
                        break;
                    }
                    catch (ArgumentException)
                    {
                        throw new Exception("Unknown font decoration property value '" + value + "'");
                    }

                case PropertyTypes.FontFamily:
                    // The family name is kept as the raw attribute text, with no check that such a
                    // font exists.
                    return new FontFamilyPropertyValue(value);

                case PropertyTypes.FontAlignment:
                    try
                    {
                        propertyValue = new FontAlignmentPropertyValue((FontAlignmentPropertyValues)Enum.Parse(typeof(FontAlignmentPropertyValues), value, true));
                        break;
                    }
                    catch (ArgumentException)
                    {
                        throw new Exception("Unknown font alignment property value '" + value + "'");
                    }

                case PropertyTypes.EraserType:
                    try
                    {
                        propertyValue = new EraserTypePropertyValue((EraserTypePropertyValues)Enum.Parse(typeof(EraserTypePropertyValues), value, true));
                        break;
                    }
                    catch (ArgumentException)
                    {
                        throw new Exception("Unknown eraser property value '" + value + "'");
                    }

                // Convert.ToBoolean accepts "True" or "false" in any letter case. Other text
                // raises FormatException, which is rethrown here with the value.
                case PropertyTypes.ConstProportion:
                    try
                    {
                        propertyValue = new ConstProportionPropertyValue(Convert.ToBoolean(value));
                        break;
                    }
                    catch (FormatException)
                    {
                        throw new Exception("Unknown constrain proportion property value '" + value + "'");
                    }

                case PropertyTypes.FixedAngle:
                    try
                    {
                        propertyValue = new FixedAnglePropertyValue(Convert.ToBoolean(value));
                        break;
                    }
                    catch (FormatException)
                    {
                        throw new Exception("Unknown fixed angle property value '" + value + "'");
                    }

                // Unlike ConstProportion and FixedAngle, the font flag cases do not wrap
                // FormatException, so bad text surfaces as that exception.
                case PropertyTypes.FontBold:
                    return new FontBoldPropertyValue(Convert.ToBoolean(value));
                case PropertyTypes.FontItalic:
                    return new FontItalicPropertyValue(Convert.ToBoolean(value));
                case PropertyTypes.FontUnderline:
                    return new FontUnderlinePropertyValue(Convert.ToBoolean(value));

                // The language is stored as an integer identifier and parsed with Convert.ToInt32.
                case PropertyTypes.TextRecognitionLanguage:
                    return new LanguageIdPropertyValue(Convert.ToInt32(value));
                case PropertyTypes.TextRecognitionEnabled:
                // Both flags share one generic bool holder rather than a dedicated value type.
                case PropertyTypes.TextRecognitionFreezeResults:
                    return new SimplePropertyValue<bool>(Convert.ToBoolean(value));
                case PropertyTypes.IsFaderPen:
                    return new IsFaderPenPropertyValue(Convert.ToBoolean(value));

                // Any PropertyTypes member not listed above makes the read throw, even when its
                // name parsed correctly.
                default:
                    throw new Exception("Can't parse value for property type '" + propertyType.ToString() + "'");
            }

            // Reached only through the break in the enum and bool cases that wrap their parse
            // errors.
            return propertyValue;
        }

        /// <summary>
        /// Читает значение свойства.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static LineEndPropertyValues ParseLineEndValue(string value)
        {
            try
            {
                // Case-insensitive parse shared by BeginCap and EndCap, so both read from the same
                // set of names.
                return (LineEndPropertyValues)Enum.Parse(typeof(LineEndPropertyValues), value, true);
            }
            catch (ArgumentException)
            {
                throw new Exception("Unknown line start/end property value '" + value + "'");
            }
        }
        #endregion

        #region Person profiles storing

        /// <summary>
        /// Записывает профили пера.
        /// </summary>
        /// <param name="person">IPerson, для которого записываются профили.</param>
        /// <param name="parentNode">XML-узел, к которому привязан OwnerDocument (Pens.xml).</param>
        public static void WrirePersonProfiles(IPerson person, XmlNode parentNode)
        {
            // Removes all child nodes and, for an element, its attributes as well, so the Id
            // attribute below is the only one left afterwards.
            parentNode.RemoveAll();

            XmlAttribute idAttr = parentNode.OwnerDocument.CreateAttribute("Id");
            idAttr.Value = person.PersonID.ToString();

            parentNode.Attributes.Append(idAttr);

            // Profile elements are written in this fixed order. The readers look each one up by
            // its Tool attribute, so the order matters only for how the file looks.
            WritePersonProfile(person.Profile.BlackPenProfile, TOOL_NAME_BLACKPEN, parentNode);
            WritePersonProfile(person.Profile.BluePenProfile, TOOL_NAME_BLUEPEN, parentNode);
            WritePersonProfile(person.Profile.RedPenProfile, TOOL_NAME_REDPEN, parentNode);
            WritePersonProfile(person.Profile.GreenPenProfile, TOOL_NAME_GREENPEN, parentNode);
            WritePersonProfile(person.Profile.LineProfile, TOOL_NAME_LINE, parentNode);
            WritePersonProfile(person.Profile.ShapeProfile, TOOL_NAME_SHAPE, parentNode);
            WritePersonProfile(person.Profile.HighlighterProfile, TOOL_NAME_HIGHLIGHTER, parentNode);
            WritePersonProfile(person.Profile.YellowHighlighterProfile, TOOL_NAME_YELLOWHIGHLIGHTER, parentNode);
            WritePersonProfile(person.Profile.GreenHighlighterProfile, TOOL_NAME_GREENHIGHLIGHTER, parentNode);
            WritePersonProfile(person.Profile.PinkHighlighterProfile, TOOL_NAME_PINKHIGHLIGHTER, parentNode);
            WritePersonProfile(person.Profile.TextProfile, TOOL_NAME_TEXT, parentNode);
            // For a mouse person in the Education app type, the eraser is written as
            // eraserebmouse, which ReadPersonProfiles reads with no cap. In every other case it is
            // written as eraser3, which is capped at three sets on read.
            if (!person.IsPenPerson && GlobalSettings.AppType == GlobalSettings.ApplicationType.Education)
            {
                WritePersonProfile(person.Profile.EraserProfile, TOOL_NAME_ERASER_EB_MOUSE, parentNode);
            }
            else
            {
                WritePersonProfile(person.Profile.EraserProfile, TOOL_NAME_ERASER3, parentNode);
            }
            WritePersonProfile(person.Profile.FancyPenProfile, TOOL_NAME_FANCY_PEN, parentNode);
            WritePersonProfile(person.Profile.TextRecognitionProfile, TOOL_NAME_TEXT_RECOGNITION, parentNode);
            WritePersonProfile(person.Profile.SettingsOfMenuProfile, TOOL_NAME_SETTINGS_OF_MENU, parentNode);
        }

        /// <summary>
        /// Записывает профили пера.
        /// </summary>
        /// <param name="person">IPerson, для которого записываются профили.</param>
        /// <param name="parentNode">XML-узел, к которому привязан OwnerDocument (Pens.xml).</param>
        public static void WrirePersonProfilesNew(IPerson person, XmlNode parentNode)
        {
            // Same layout as WrirePersonProfiles, but each Profile element starts with
            // SelectedIndex, as ReadPersonProfilesNew expects.
            parentNode.RemoveAll();

            XmlAttribute idAttr = parentNode.OwnerDocument.CreateAttribute("Id");
            idAttr.Value = person.PersonID.ToString();

            parentNode.Attributes.Append(idAttr);

            WritePersonProfileNew(person.Profile.BlackPenProfile, TOOL_NAME_BLACKPEN, parentNode);
            WritePersonProfileNew(person.Profile.BluePenProfile, TOOL_NAME_BLUEPEN, parentNode);
            WritePersonProfileNew(person.Profile.RedPenProfile, TOOL_NAME_REDPEN, parentNode);
            WritePersonProfileNew(person.Profile.GreenPenProfile, TOOL_NAME_GREENPEN, parentNode);
            WritePersonProfileNew(person.Profile.LineProfile, TOOL_NAME_LINE, parentNode);
            WritePersonProfileNew(person.Profile.ShapeProfile, TOOL_NAME_SHAPE, parentNode);
            WritePersonProfileNew(person.Profile.HighlighterProfile, TOOL_NAME_HIGHLIGHTER, parentNode);
            WritePersonProfileNew(person.Profile.YellowHighlighterProfile, TOOL_NAME_YELLOWHIGHLIGHTER, parentNode);
            WritePersonProfileNew(person.Profile.GreenHighlighterProfile, TOOL_NAME_GREENHIGHLIGHTER, parentNode);
            WritePersonProfileNew(person.Profile.PinkHighlighterProfile, TOOL_NAME_PINKHIGHLIGHTER, parentNode);
            WritePersonProfileNew(person.Profile.TextProfile, TOOL_NAME_TEXT, parentNode);
            // The eraser is always written as eraser3 here, so ReadPersonProfilesNew keeps at most
            // three of its sets whatever the person or app type.
            WritePersonProfileNew(person.Profile.EraserProfile, TOOL_NAME_ERASER3, parentNode);
            WritePersonProfileNew(person.Profile.FancyPenProfile, TOOL_NAME_FANCY_PEN, parentNode);
            WritePersonProfileNew(person.Profile.TextRecognitionProfile, TOOL_NAME_TEXT_RECOGNITION, parentNode);
            WritePersonProfileNew(person.Profile.SettingsOfMenuProfile, TOOL_NAME_SETTINGS_OF_MENU, parentNode);
        }

        /// <summary>
        /// Записывает данные профиля инструмента.
        /// </summary>
        /// <param name="profile"></param>
        /// <param name="toolName"></param>
        private static void WritePersonProfile(AbstractProfiler profile, string toolName, XmlNode parentNode)
        {
            //добавляем  новый node профиля
            XmlNode profileNode = XmlHelper.AddChildNode(parentNode, XML_TAG_PROFILE);
            //пишем имя профиля
            XmlHelper.SetAttribute(profileNode, XML_ATTR_TOOL, toolName);

            //проходим по всем наборам свойств в профайлере
            foreach (AbstractPropertySet propertySet in profile)
            {
                //добавляем узел с набором свойств этого профиля
                XmlNode propertiesNode = XmlHelper.AddChildNode(profileNode, XML_TAG_PROPERTIES);

                //проходим по {свойство:значение} в наборе
                foreach (KeyValuePair<PropertyTypes, AbstractPropertyValue> pair in propertySet)
                {
                    //добавляем node свойста
                    XmlNode propertyNode = XmlHelper.AddChildNode(propertiesNode, XML_TAG_PROPERTY);
                    // The key is written by its enum name, which ParsePropertyType parses back
                    // ignoring case.
                    XmlHelper.SetAttribute(propertyNode, XML_ATTR_NAME, pair.Key.ToString());

                    // Colors become signed ARGB integers, the form GetPropertyValue reads back
                    // with Convert.ToInt32 and Color.FromArgb.
                    if (pair.Value.Value is Color)
                    {
                        int argb = ((Color)pair.Value.Value).ToArgb();
                        XmlHelper.SetAttribute(propertyNode, XML_ATTR_VALUE, argb.ToString());
                    }
                    else if (pair.Value.Value is float)
                    {
                        float fval = (float)pair.Value.Value;

                        // Floats use the invariant culture so the Transparency reader gets a dot
                        // decimal on any machine.
                        XmlHelper.SetAttribute(propertyNode, XML_ATTR_VALUE, fval.ToString(CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        // Other values use ToString: bools give "True" or "False" and enums give
                        // their member names, both of which the reader's parsers accept.
                        XmlHelper.SetAttribute(propertyNode, XML_ATTR_VALUE, pair.Value.Value.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Записывает данные профиля инструмента вместе с выбранным индексом.
        /// </summary>
        /// <param name="profile"></param>
        /// <param name="toolName"></param>
        /// <param name="parentNode"></param>
        private static void WritePersonProfileNew(AbstractProfiler profile, string toolName, XmlNode parentNode)
        {
            //добавляем  новый node профиля
            XmlNode profileNode = XmlHelper.AddChildNode(parentNode, XML_TAG_PROFILE);
            //пишем имя профиля
            XmlHelper.SetAttribute(profileNode, XML_ATTR_TOOL, toolName);

            // SelectedIndex is written before any Properties element because ReadPersonProfilesNew
            // reads it from ChildNodes[0]. It takes its value from CurrentIndex, while the reader
            // restores it through CurrentIndexSet.
            XmlNode selectedIndexNode = XmlHelper.AddChildNode(profileNode, XML_TAG_SELECTED_INDEX);
            XmlHelper.SetAttribute(selectedIndexNode, XML_ATTR_VALUE, profile.CurrentIndex.ToString());

            //проходим по всем наборам свойств в профайлере
            foreach (AbstractPropertySet propertySet in profile)
            {
                //добавляем узел с набором свойств этого профиля
                XmlNode propertiesNode = XmlHelper.AddChildNode(profileNode, XML_TAG_PROPERTIES);

                //проходим по {свойство:значение} в наборе
                foreach (KeyValuePair<PropertyTypes, AbstractPropertyValue> pair in propertySet)
                {
                    //добавляем node свойста
                    XmlNode propertyNode = XmlHelper.AddChildNode(propertiesNode, XML_TAG_PROPERTY);
                    XmlHelper.SetAttribute(propertyNode, XML_ATTR_NAME, pair.Key.ToString());

                    // The values are formatted the same way as in WritePersonProfile, so both
                    // readers parse Property elements alike.
                    if (pair.Value.Value is Color)
                    {
                        int argb = ((Color)pair.Value.Value).ToArgb();
                        XmlHelper.SetAttribute(propertyNode, XML_ATTR_VALUE, argb.ToString());
                    }
                    else if (pair.Value.Value is float)
                    {
                        float fval = (float)pair.Value.Value;

                        XmlHelper.SetAttribute(propertyNode, XML_ATTR_VALUE, fval.ToString(CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        XmlHelper.SetAttribute(propertyNode, XML_ATTR_VALUE, pair.Value.Value.ToString());
                    }
                }
            }
        }
        #endregion

        #region Defaults

        /// <summary>
        /// Задает наборы свойств по умолчанию.
        /// </summary>
        private static void SetDefaultProfiles(IDictionary<string, List<AbstractPropertySet>> dictionary, bool isMousePerson)
        {
            // Each helper below removes its key before adding it, so calling this again replaces
            // the entries rather than failing on duplicate keys. No entries are made for text
            // recognition or settings of menu.
            SetDefaultProfilesForLine(dictionary);
            SetDefaultProfilesForBlackPen(dictionary);
            SetDefaultProfilesForBluePen(dictionary);
            SetDefaultProfilesForRedPen(dictionary);
            SetDefaultProfilesForGreenPen(dictionary);
            SetDefaultProfilesForShape(dictionary);
            SetDefaultProfilesForHighlighters(dictionary);
            SetDefaultProfilesForText(dictionary);
            SetDefaultProfilesForEraser(dictionary, isMousePerson);
            SetDefaultProfilesForFancyPen(dictionary);
        }

        /// <summary>
        /// Задает наборы свойств инструмента "ручка черная" по умолчанию.
        /// </summary>
        private static void SetDefaultProfilesForBlackPen(IDictionary<string, List<AbstractPropertySet>> dictionary)
        {
            // Dictionary.Add throws ArgumentException on an existing key, so the old entry is
            // removed first. This lets ReplaceProfilesByDefault rebuild entries in the shared
            // dictionary.
            if (dictionary.ContainsKey(TOOL_NAME_BLACKPEN))
            {
                dictionary.Remove(TOOL_NAME_BLACKPEN);
            }
            
            BlackPenProfile profile = new BlackPenProfile();
            
            dictionary.Add(TOOL_NAME_BLACKPEN, profile.GetDefaultValues());
        }
        /// <summary>
        /// Задает наборы свойств инструмента "ручка синяя" по умолчанию.
        /// </summary>
        private static void SetDefaultProfilesForBluePen(IDictionary<string, List<AbstractPropertySet>> dictionary)
        {
            if (dictionary.ContainsKey(TOOL_NAME_BLUEPEN))
            {
                dictionary.Remove(TOOL_NAME_BLUEPEN);
            }
            
            BluePenProfile profile = new BluePenProfile();
            
            dictionary.Add(TOOL_NAME_BLUEPEN, profile.GetDefaultValues());
        }
        /// <summary>
        /// Задает наборы свойств инструмента "ластик" по умолчанию.
        /// </summary>
        private static void SetDefaultProfilesForEraser(IDictionary<string, List<AbstractPropertySet>> dictionary, bool isMousePerson)
        {
            // The eraser defaults depend on isMousePerson and are stored only under "eraser", not
            // under eraser3 or eraserebmouse. This method alone is rerun by
            // ReplaceProfilesByDefault once the dictionary exists.
            if (dictionary.ContainsKey(TOOL_NAME_ERASER))
            {
                dictionary.Remove(TOOL_NAME_ERASER);
            }
            
            EraserProfile profile = new EraserProfile(isMousePerson);
            
            dictionary.Add(TOOL_NAME_ERASER, profile.GetDefaultValues());
        }
        /// <summary>
        /// Задает наборы свойств инструмента "ручка зеленая" по умолчанию.
        /// </summary>
        private static void SetDefaultProfilesForGreenPen(IDictionary<string, List<AbstractPropertySet>> dictionary)
        {
            if (dictionary.ContainsKey(TOOL_NAME_GREENPEN))
            {
                dictionary.Remove(TOOL_NAME_GREENPEN);
            }
            
            GreenPenProfile profile = new GreenPenProfile();
            
            dictionary.Add(TOOL_NAME_GREENPEN, profile.GetDefaultValues());
        }
        /// <summary>
        /// Задает наборы свойств инструмента "маркер" по умолчанию.
        /// </summary>
        private static void SetDefaultProfilesForHighlighters(IDictionary<string, List<AbstractPropertySet>> dictionary)
        {
            if (dictionary.ContainsKey(TOOL_NAME_HIGHLIGHTER))
            {
                dictionary.Remove(TOOL_NAME_HIGHLIGHTER);
            }
            
            // The generic highlighter gets Color.Empty, and the three colored ones below get
            // opaque colors from FromArgb(r, g, b), whose alpha is 255.
            HighlighterProfile profile = new HighlighterProfile(Color.Empty);
            
            dictionary.Add(TOOL_NAME_HIGHLIGHTER, profile.GetDefaultValues());

            if (dictionary.ContainsKey(TOOL_NAME_YELLOWHIGHLIGHTER))
            {
                dictionary.Remove(TOOL_NAME_YELLOWHIGHLIGHTER);
            }
            
            profile = new HighlighterProfile(Color.FromArgb(255, 255, 0));
            
            dictionary.Add(TOOL_NAME_YELLOWHIGHLIGHTER, profile.GetDefaultValues());

            if (dictionary.ContainsKey(TOOL_NAME_GREENHIGHLIGHTER))
            {
                dictionary.Remove(TOOL_NAME_GREENHIGHLIGHTER);
            }
            
            profile = new HighlighterProfile(Color.FromArgb(0, 255, 0));
            
            dictionary.Add(TOOL_NAME_GREENHIGHLIGHTER, profile.GetDefaultValues());

            if (dictionary.ContainsKey(TOOL_NAME_PINKHIGHLIGHTER))
            {
                dictionary.Remove(TOOL_NAME_PINKHIGHLIGHTER);
            }
            
            profile = new HighlighterProfile(Color.FromArgb(255, 0, 255));
            
            dictionary.Add(TOOL_NAME_PINKHIGHLIGHTER, profile.GetDefaultValues());
        }
        /// <summary>
        /// Задает наборы свойств инструмента "линия" по умолчанию.
        /// </summary>
        private static void SetDefaultProfilesForLine(IDictionary<string, List<AbstractPropertySet>> dictionary)
        {
            if (dictionary.ContainsKey(TOOL_NAME_LINE))
            {
                dictionary.Remove(TOOL_NAME_LINE);
            }
            // Default sets come from a fresh profiler's GetDefaultValues, and the list it returns
            // is stored directly as the entry.
            LineProfile profile = new LineProfile();
            
            dictionary.Add(TOOL_NAME_LINE, profile.GetDefaultValues());
        }
        /// <summary>
        /// Задает наборы свойств инструмента "ручка красная" по умолчанию.
        /// </summary>
        private static void SetDefaultProfilesForRedPen(IDictionary<string, List<AbstractPropertySet>> dictionary)
        {
            if (dictionary.ContainsKey(TOOL_NAME_REDPEN))
            {
                dictionary.Remove(TOOL_NAME_REDPEN);
            }
            
            RedPenProfile profile = new RedPenProfile();
            
            dictionary.Add(TOOL_NAME_REDPEN, profile.GetDefaultValues());
        }
        
        /// <summary>
        /// Задает наборы свойств инструмента "фигура" по умолчанию.
        /// </summary>
        private static void SetDefaultProfilesForShape(IDictionary<string, List<AbstractPropertySet>> dictionary)
        {
            if (dictionary.ContainsKey(TOOL_NAME_SHAPE))
            {
                dictionary.Remove(TOOL_NAME_SHAPE);
            }
            
            ShapeProfile profile = new ShapeProfile();
            
            dictionary.Add(TOOL_NAME_SHAPE, profile.GetDefaultValues());
        }

        /// <summary>
        /// Задает наборы свойств инструмента "Текст" по умолчанию.
        /// </summary>
        private static void SetDefaultProfilesForText(IDictionary<string, List<AbstractPropertySet>> dictionary)
        {
            if (dictionary.ContainsKey(TOOL_NAME_TEXT))
            {
                dictionary.Remove(TOOL_NAME_TEXT);
            }
            
            TextProfile profile = new TextProfile();
            
            dictionary.Add(TOOL_NAME_TEXT, profile.GetDefaultValues());
        }

        /// <summary>
        /// Задает наборы свойств инструмента "Полиручка" по умолчанию.
        /// </summary>
        private static void SetDefaultProfilesForFancyPen(IDictionary<string, List<AbstractPropertySet>> dictionary)
        {
            if (dictionary.ContainsKey(TOOL_NAME_FANCY_PEN))
            {
                dictionary.Remove(TOOL_NAME_FANCY_PEN);
            }
            
            // The fancy pen entry is built last in SetDefaultProfiles, after the eraser entry.
            FancyPenProfile profile = new FancyPenProfile();
            
            dictionary.Add(TOOL_NAME_FANCY_PEN, profile.GetDefaultValues());
        }

        #endregion
    }
}
