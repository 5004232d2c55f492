/*
 * Stores each drawing tool's profiles as a list of property sets under a tool key, moving them
 * between an XML file in the configuration folder and the per-tool profile singletons.
 * LoadFromFile parses the file into profileList and fills any tool key the file lacks with that
 * tool's defaults, or uses defaults for all tools if the file is absent or fails to parse. It then
 * hands every list to its tool through AssignProfiles, empties profileList and rebuilds
 * defaultProfileList. SaveToFile goes the other way: it refills profileList from the tools and
 * writes it out. ReplaceProfilesByDefault reads defaultProfileList, which is filled only at the
 * end of LoadFromFile.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using EldeVel.Configuration;
using EldeVel.Model.Property;
using EldeVel.Utility;

namespace EldeVel.Model.Profiler
{
	/// <summary>
	/// ProfilleController class is the central propertyset storage class in which all kind of profiler class have been registered on generation of property value
	/// by managing with a dictionary structure which thereby seek using a key value. It also provides save and load support.
	/// </summary>
	/// <remarks>Class 'ProfilleController' is singleonton, therefore instance can be created only once, connect to 'Instance' propertyset
	/// to return this unique instance
	/// example;
	/// ProfileController profileController = ProfileController.Instance;
	/// </remarks>
	public sealed class ProfileController
	{
		#region Public Member Variables

		///<summary>
		///current instance of ProfilecController
		///</summary>
		private static ProfileController profileController;
		/// <summary>
		/// Tool key mapped to that tool's default property sets; stays empty until the first
		/// LoadFromFile finishes, and callers receive Clone() results of its sets rather than the
		/// stored sets.
		/// </summary>
		private readonly Dictionary<string, List<AbstractPropertySet>> defaultProfileList;
		/// <summary>
		/// Working table shared by the load and save paths: filled while loading and emptied
		/// afterwards, then refilled from the tool singletons by each save.
		/// </summary>
		private readonly Dictionary<string, List<AbstractPropertySet>> profileList;

		/// <summary>
		/// Private, so the only way to get an object is through Instance.
		/// </summary>
		private ProfileController()
		{
			profileList = new Dictionary<string, List<AbstractPropertySet>>();
			defaultProfileList = new Dictionary<string, List<AbstractPropertySet>>();
		}

		/// <summary>
		/// Returns ProfilleController's current instance object
		/// </summary>
		public static ProfileController Instance
		{
			get
			{
				// The object is created on the first access and the same one is returned on every
				// later access.
				if ( ProfileController.profileController == null )
				{
					ProfileController.profileController = new ProfileController();
				}
				return ProfileController.profileController;
			}
		}

		#endregion

		/// <summary>
		/// Gets all file profiles';
		/// 1- Checkes user profile SETTINGS folder to check the configuration file.If file does not exist,set all profiles to their default values.

		///</summary>
		///<param name="fileName"> Full file path </param>
		public void LoadFromFile(string fileName)
		{
			// fileName is appended to the configuration folder with a backslash, so it is a name
			// inside that folder; SaveToFile builds the path the same way, so a name saved there
			// loads back here.
			string folderName = GlobalSettings.CheckEldeVelConfigFolderExist() + "\\" + fileName;
			// Set true only after the XML has loaded and every table has been parsed without an
			// exception.
			bool bValidExistingFile = false;
			// Emptied first because AddNodesFromFile uses Dictionary.Add, which throws on a key
			// that is already present.
			profileList.Clear();

			if ( System.IO.File.Exists(folderName) )
			{
				try
				{
					var doc = new XmlDocument();
					doc.Load(folderName);

					// If parsing throws partway, the tables already added stay in profileList; the
					// defaults branch below then replaces all nine tool keys, and any other parsed
					// keys are never read.
					AddNodesFromFile(doc);
					bValidExistingFile = true;
				}
				catch ( Exception Ex )
				{
					// Any load or parse failure, such as malformed XML, a missing Value attribute,
					// an unconvertible number or a duplicate table name, ends up here and leaves
					// bValidExistingFile false.
					ExceptionHandler.Instance.HandleException("TODO: change message here", Ex);
				}
			}

			// A file can still be valid if it lacks some tool tables. Those missing tables are
			// filled with defaults, while a failed or absent file gets defaults for every tool.
			if ( bValidExistingFile == false )
			{
				SetDefaultProfiles(profileList);
			}
			else
			{
				var defaults = new Dictionary<string, List<AbstractPropertySet>>();
				SetDefaultProfiles(defaults);
				foreach ( KeyValuePair<string, List<AbstractPropertySet>> aDefault in defaults )
				{
					// Tables read from the file take precedence; a default is added only for a
					// missing key. For example, a file holding only "line" and "text" gets the
					// seven other tools' default tables.
					if ( !profileList.ContainsKey(aDefault.Key) )
						profileList.Add(aDefault.Key, aDefault.Value);
				}
			}

			// Both branches above leave all nine keys AssignProfiles looks up, so its indexer
			// lookups do not throw KeyNotFoundException.
			AssignProfiles();

			// The tools now hold the lists; this only removes the dictionary entries so the next
			// save starts from an empty table.
			profileList.Clear();
			// Rebuilt on every load; each per-tool helper removes its key before adding, so
			// repeated loads do not throw on duplicate keys.
			SetDefaultProfiles(defaultProfileList);
		}

		///<summary>
		///Replaces all profiles by default
		///<param name="tableKey"> Profile key value </param>
		///<param name="oldProfiles"> All profiles to be replaced! </param>
		///</summary>
		public void ReplaceProfilesByDefault(string tableKey, List<AbstractPropertySet> oldProfiles)
		{
			// The caller's list is emptied first, so an unknown key, or a call made before any
			// LoadFromFile, leaves it empty.
			oldProfiles.Clear();

			List<AbstractPropertySet> newProfiles;
			if ( defaultProfileList.TryGetValue(tableKey, out newProfiles) )
			{
				foreach ( AbstractPropertySet  propertySet in newProfiles )
				{
					// Adds a Clone() of each default set instead of the stored set itself.
					oldProfiles.Add(propertySet.Clone());
				}
			}
		}

		/// <summary>
		/// This method saves profile definitions to a file with 'xml' format
		///</summary>
		/// <param name="xmlFile"> Full file path </param>
		public void SaveToFile(string xmlFile)
		{
			// Must run before LoadConfigurationToFile, which writes whatever profileList holds.
			GetAllProfiles();
			var doc = new XmlDocument();
			doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
			// The file is the XML declaration followed by one "Profiles" root; AddNodesFromFile
			// reads the document's last child, which is this root in a file written here.
			XmlElement root = doc.CreateElement("Profiles");
			doc.AppendChild(root);

			LoadConfigurationToFile(doc);
			try
			{
				doc.Save(GlobalSettings.CheckEldeVelConfigFolderExist() + "\\" + xmlFile);
			}
			catch ( Exception Ex )
			{
				// A write failure is passed to the exception handler and not rethrown, so the
				// caller is not told the save failed.
				ExceptionHandler.Instance.HandleException("TODO: change message here", Ex);
			}
		}

		#region Private methods

		/// <summary>
		/// Walks three levels below the root: each child element is a tool table keyed by its
		/// element name, each of its children is one property set, and each grandchild is one
		/// property whose element name picks a case below and whose Value attribute holds the data.
		/// Names that match no case, and enum text that matches no listed name, add nothing, so the
		/// set simply lacks that property.
		/// </summary>
		private void AddNodesFromFile(XmlDocument doc)
		{
			var props = new List<AbstractPropertySet>();

			int i = 0;
			// A fresh set is started after every propertySet element so the sets in a table are
			// separate objects; props is renewed per table for the same reason.
			var singlePropertySet = new AbstractPropertySet();
			for ( ; i < doc.LastChild.ChildNodes.Count; i++ )
			{
				XmlNode tablelNode = doc.LastChild.ChildNodes[i];

				for ( int j = 0, nPropertySet = tablelNode.ChildNodes.Count; j < nPropertySet; j++ )
				{
					XmlNode parentNode = tablelNode.ChildNodes[j];

					for ( int k = 0, nPropertyNode = parentNode.ChildNodes.Count; k < nPropertyNode; k++ )
					{
						XmlNode node = parentNode.ChildNodes[k];
						// Reading Value throws if the attribute is missing, which aborts the whole
						// load into the defaults path.
						string value = node.Attributes["Value"].Value;

						switch ( node.Name )
						{
							// Colors are stored as the signed integer from Color.ToArgb in
							// LoadConfigurationToFile, and FromArgb reverses it; for example,
							// opaque red is written as -65536 and read back as the same color.
							case "TypeOutliningColor":
								singlePropertySet.Add(PropertyTypes.TypeOutliningColor,
								                      new ColorPropertyValue(
									                      System.Drawing.Color.FromArgb(Convert.ToInt32(node.Attributes["Value"].Value))));
								break;
							case "TypeBackgroundColor":
								singlePropertySet.Add(PropertyTypes.TypeBackgroundColor,
								                      new ColorPropertyValue(
									                      System.Drawing.Color.FromArgb(Convert.ToInt32(node.Attributes["Value"].Value))));
								break;
							case "TypeLineWeight":
								// The text is parsed as a signed int and then cast to uint; in
								// C#'s default unchecked context a stored -1 becomes 4294967295.
								singlePropertySet.Add(PropertyTypes.TypeLineWeight,
								                      new LineWeightPropertyValue(( uint ) Convert.ToInt32(node.Attributes["Value"].Value)));
								break;
							case "TypeLineEnd":
								// Matches the enum member names exactly, including letter case,
								// because the writer stores the value's ToString text.
								if ( value == LineEndPropertyValues.Arrow.ToString() )
									singlePropertySet.Add(PropertyTypes.TypeLineEnd,
									                      new LineEndPropertyValue(LineEndPropertyValues.Arrow));
								else if ( value == LineEndPropertyValues.Butt.ToString() )
									singlePropertySet.Add(PropertyTypes.TypeLineEnd,
									                      new LineEndPropertyValue(LineEndPropertyValues.Butt));
								else if ( value == LineEndPropertyValues.None.ToString() )
									singlePropertySet.Add(PropertyTypes.TypeLineEnd,
									                      new LineEndPropertyValue(LineEndPropertyValues.None));
								else if ( value == LineEndPropertyValues.Round.ToString() )
									singlePropertySet.Add(PropertyTypes.TypeLineEnd,
									                      new LineEndPropertyValue(LineEndPropertyValues.Round));
								else if ( value == LineEndPropertyValues.Square.ToString() )
									singlePropertySet.Add(PropertyTypes.TypeLineEnd,
									                      new LineEndPropertyValue(LineEndPropertyValues.Square));
								else if ( value == LineEndPropertyValues.Triangle.ToString() )
									singlePropertySet.Add(PropertyTypes.TypeLineEnd,
									                      new LineEndPropertyValue(LineEndPropertyValues.Triangle));
								else if ( value == LineEndPropertyValues.Diamond.ToString() )
									singlePropertySet.Add(PropertyTypes.TypeLineEnd,
									                      new LineEndPropertyValue(LineEndPropertyValues.Diamond));
								break;
							case "TypeLineStart":
								if ( value == LineEndPropertyValues.Arrow.ToString() )
									singlePropertySet.Add(PropertyTypes.TypeLineStart,
									                      new LineEndPropertyValue(LineEndPropertyValues.Arrow));
								else if ( value == LineEndPropertyValues.Butt.ToString() )
									singlePropertySet.Add(PropertyTypes.TypeLineStart,
									                      new LineEndPropertyValue(LineEndPropertyValues.Butt));
								else if ( value == LineEndPropertyValues.None.ToString() )
									singlePropertySet.Add(PropertyTypes.TypeLineStart,
									                      new LineEndPropertyValue(LineEndPropertyValues.None));
								else if ( value == LineEndPropertyValues.Round.ToString() )
									singlePropertySet.Add(PropertyTypes.TypeLineStart,
									                      new LineEndPropertyValue(LineEndPropertyValues.Round));
								else if ( value == LineEndPropertyValues.Square.ToString() )
									singlePropertySet.Add(PropertyTypes.TypeLineStart,
									                      new LineEndPropertyValue(LineEndPropertyValues.Square));
								else if ( value == LineEndPropertyValues.Triangle.ToString() )
									singlePropertySet.Add(PropertyTypes.TypeLineStart,
									                      new LineEndPropertyValue(LineEndPropertyValues.Triangle));
								else if ( value == LineEndPropertyValues.Diamond.ToString() )
									singlePropertySet.Add(PropertyTypes.TypeLineStart,
									                      new LineEndPropertyValue(LineEndPropertyValues.Diamond));
								break;
							case "TypeLineStyle":
								// Only the five line styles listed here are recognised; any other
								// text leaves the set without a line style.
								if ( value == LineStylePropertyValues.Dotted.ToString() )
								{
									singlePropertySet.Add(PropertyTypes.TypeLineStyle,
									                      new LineStylePropertyValue(LineStylePropertyValues.Dotted));
								}
								else if ( value == LineStylePropertyValues.Custom.ToString() )
								{
									singlePropertySet.Add(PropertyTypes.TypeLineStyle,
									                      new LineStylePropertyValue(LineStylePropertyValues.Custom));
								}
								else if ( value == LineStylePropertyValues.DotDashDot.ToString() )
								{
									singlePropertySet.Add(PropertyTypes.TypeLineStyle,
									                      new LineStylePropertyValue(LineStylePropertyValues.DotDashDot));
								}
								else if ( value == LineStylePropertyValues.Dashed.ToString() )
								{
									singlePropertySet.Add(PropertyTypes.TypeLineStyle,
									                      new LineStylePropertyValue(LineStylePropertyValues.Dashed));
								}
								else if ( value == LineStylePropertyValues.Solid.ToString() )
								{
									singlePropertySet.Add(PropertyTypes.TypeLineStyle,
									                      new LineStylePropertyValue(LineStylePropertyValues.Solid));
								}
								break;
							case "TypeTransparency":
								// Parsed as a double and then narrowed to float.
								singlePropertySet.Add(PropertyTypes.TypeTransparency,
								                      new TransparencyPropertyValue(( float ) Convert.ToDouble(node.Attributes["Value"].Value)));
								break;
							case "TypeFontSize":
								singlePropertySet.Add(PropertyTypes.TypeFontSize,
								                      new FontSizePropertyValue(( uint ) Convert.ToInt32(node.Attributes["Value"].Value)));
								break;
							case "TypeFontDecoration":
								if ( value == FontDecorationPropertyValues.Strikeout.ToString() )
									singlePropertySet.Add(PropertyTypes.TypeFontDecoration,
									                      new FontDecorationPropertyValue(FontDecorationPropertyValues.Strikeout));
								else if ( value == FontDecorationPropertyValues.Rotate.ToString() )
									singlePropertySet.Add(PropertyTypes.TypeFontDecoration,
									                      new FontDecorationPropertyValue(FontDecorationPropertyValues.Rotate));
								else if ( value == FontDecorationPropertyValues.None.ToString() )
									singlePropertySet.Add(PropertyTypes.TypeFontDecoration,
									                      new FontDecorationPropertyValue(FontDecorationPropertyValues.None));
								else if ( value == FontDecorationPropertyValues.Light.ToString() )
									singlePropertySet.Add(PropertyTypes.TypeFontDecoration,
									                      new FontDecorationPropertyValue(FontDecorationPropertyValues.Light));
								break;
							// Convert.ToBoolean accepts "True" or "False" in any letter case; any
							// other text throws and sends the whole load to defaults.
							case "TypeBoldFont":
								singlePropertySet.Add(PropertyTypes.TypeBoldFont,
								                      new FontBoldPropertyValue(Convert.ToBoolean(node.Attributes["Value"].Value)));
								break;
							case "TypeItalicFont":
								singlePropertySet.Add(PropertyTypes.TypeItalicFont,
								                      new FontItalicPropertyValue(Convert.ToBoolean(node.Attributes["Value"].Value)));
								break;
							case "TypeUnderlineFont":
								singlePropertySet.Add(PropertyTypes.TypeUnderlineFont,
								                      new FontUnderlinePropertyValue(Convert.ToBoolean(node.Attributes["Value"].Value)));
								break;
							case "TypeFontFamily":
								// The family name is kept as the raw attribute text, with no check
								// that such a font exists.
								singlePropertySet.Add(PropertyTypes.TypeFontFamily, new FontFamilyPropertyValue(value));
								break;
							case "TypeFontAlignment":
								// Only the three middle alignments are recognised here.
								if ( value == FontAlignmentPropertyValues.MiddleLeft.ToString() )
									singlePropertySet.Add(PropertyTypes.TypeFontAlignment,
									                      new FontAlignmentPropertyValue(FontAlignmentPropertyValues.MiddleLeft));
								else if ( value == FontAlignmentPropertyValues.MiddleRight.ToString() )
									singlePropertySet.Add(PropertyTypes.TypeFontAlignment,
									                      new FontAlignmentPropertyValue(FontAlignmentPropertyValues.MiddleRight));
								else if ( value == FontAlignmentPropertyValues.MiddleCenter.ToString() )
									singlePropertySet.Add(PropertyTypes.TypeFontAlignment,
									                      new FontAlignmentPropertyValue(FontAlignmentPropertyValues.MiddleCenter));
								break;
							case "TypeEraser":
								if ( value == EraserTypePropertyValues.Point.ToString() )
									singlePropertySet.Add(PropertyTypes.TypeEraser,
									                      new EraserTypePropertyValue(EraserTypePropertyValues.Point));
								else if ( value == EraserTypePropertyValues.Rectangular.ToString() )
									singlePropertySet.Add(PropertyTypes.TypeEraser,
									                      new EraserTypePropertyValue(EraserTypePropertyValues.Rectangular));
								break;
						}
					}
					props.Add(singlePropertySet);
					singlePropertySet = new AbstractPropertySet();
				}
				// The element name becomes the tool key, for example an element named blackpen; a
				// second table with the same name makes Add throw.
				profileList.Add(tablelNode.Name, props);
				props = new List<AbstractPropertySet>();
			}
		}

		///<summary>
		///AssignProfiles method assigns profile values to each tools
		///</summary>
		private void AssignProfiles()
		{
			// Looks up nine fixed keys by indexer; a missing key would throw KeyNotFoundException,
			// which LoadFromFile prevents by merging defaults first.
			BlackPenProfile.Instance.SetProfiles(profileList["blackpen"]);

			BluePenProfile.Instance.SetProfiles(profileList["bluepen"]);

			RedPenProfile.Instance.SetProfiles(profileList["redpen"]);

			GreenPenProfile.Instance.SetProfiles(profileList["greenpen"]);

			LineProfile.Instance.SetProfiles(profileList["line"]);

			ShapeProfile.Instance.SetProfiles(profileList["shape"]);

			HighlighterProfile.Instance.SetProfiles(profileList["highlighter"]);

			TextProfile.Instance.SetProfiles(profileList["text"]);

			EraserProfile.Instance.SetProfiles(profileList["eraser"]);
		}

		///<summary>
		///GetAllProfiles method collects all profile values of each tools
		///</summary>
		private void GetAllProfiles()
		{
			// Cleared so that the Add calls below do not throw on keys left over from an earlier
			// save.
			profileList.Clear();

			profileList.Add("blackpen", BlackPenProfile.Instance.GetProfiles());

			profileList.Add("bluepen", BluePenProfile.Instance.GetProfiles());

			profileList.Add("redpen", RedPenProfile.Instance.GetProfiles());

			profileList.Add("greenpen", GreenPenProfile.Instance.GetProfiles());

			profileList.Add("line", LineProfile.Instance.GetProfiles());

			profileList.Add("shape", ShapeProfile.Instance.GetProfiles());

			profileList.Add("highlighter", HighlighterProfile.Instance.GetProfiles());

			profileList.Add("text", TextProfile.Instance.GetProfiles());

			profileList.Add("eraser", EraserProfile.Instance.GetProfiles());
		}

		///<summary>
		///Writes the tools' profile values into the configuration document
		///</summary>
		///<param name="doc"> current document </param>
		private void LoadConfigurationToFile(XmlDocument doc)
		{
			// Writes one element per tool key under the root, one "propertySet" child per set, and
			// inside it one element per property named by its PropertyTypes member; these are the
			// element names whose cases AddNodesFromFile handles.
			foreach ( KeyValuePair<string, List<AbstractPropertySet>> aKeyValue in profileList )
			{
				XmlNode parentNode = doc.CreateNode(XmlNodeType.Element, aKeyValue.Key, "");
				doc.DocumentElement.AppendChild(parentNode);

				List<AbstractPropertySet> propertySet = aKeyValue.Value;

				for ( int j = 0; j < propertySet.Count; j++ )
				{
					AbstractPropertySet abstractPropertySet = propertySet[j];

					XmlNode node = doc.CreateNode(XmlNodeType.Element, "propertySet", "");
					parentNode.AppendChild(node);

					foreach ( KeyValuePair<PropertyTypes, AbstractPropertyValue> aPair in abstractPropertySet )
					{
						XmlElement typeElement = doc.CreateElement(aPair.Key.ToString());
						node.AppendChild(typeElement);
						XmlAttribute attr = doc.CreateAttribute("Value");

						object value = aPair.Value.Value;

						// Colors are written as a signed ARGB integer so that FromArgb on load
						// rebuilds them; every other value is written with ToString, which gives
						// the text the enum and boolean cases compare against.
						if ( value is System.Drawing.Color )
						{
							attr.Value = ( ( System.Drawing.Color ) value ).ToArgb().ToString();
						}
						else
						{
							attr.Value = value.ToString();
						}
						typeElement.Attributes.Append(attr);
					}
				}
			}
		}

		/// <summary>
		/// Accepts an empty or a filled dictionary, because each helper replaces its own key;
		/// afterwards all nine tool keys are present.
		/// </summary>
		private static void SetDefaultProfiles(IDictionary<string, List<AbstractPropertySet>> dictionary)
		{
			SetDefaultProfilesForLine(dictionary);

			SetDefaultProfilesForBlackPen(dictionary);

			SetDefaultProfilesForBluePen(dictionary);

			SetDefaultProfilesForRedPen(dictionary);

			SetDefaultProfilesForGreenPen(dictionary);
			SetDefaultProfilesForShape(dictionary);

			SetDefaultProfilesForHighlighter(dictionary);
			SetDefaultProfilesForText(dictionary);

			SetDefaultProfilesForEraser(dictionary);
		}

		/// <summary>
		/// Sets default values for the black pen profiles
		/// </summary>
		private static void SetDefaultProfilesForBlackPen(IDictionary<string, List<AbstractPropertySet>> dictionary)
		{
			// Removing first lets the following Add succeed even if the key exists; every helper
			// below uses the same remove-then-add step.
			if ( dictionary.ContainsKey("blackpen") )
				dictionary.Remove("blackpen");

			dictionary.Add("blackpen", BlackPenProfile.Instance.GetDefaultValues());
		}

		/// <summary>
		/// Sets default values for the blue pen profiles
		/// </summary>
		private static void SetDefaultProfilesForBluePen(IDictionary<string, List<AbstractPropertySet>> dictionary)
		{
			if ( dictionary.ContainsKey("bluepen") )
				dictionary.Remove("bluepen");

			dictionary.Add("bluepen", BluePenProfile.Instance.GetDefaultValues());
		}

		/// <summary>
		/// Sets default values for the eraser profiles
		/// </summary>
		private static void SetDefaultProfilesForEraser(IDictionary<string, List<AbstractPropertySet>> dictionary)
		{
			if ( dictionary.ContainsKey("eraser") )
				dictionary.Remove("eraser");

			dictionary.Add("eraser", EraserProfile.Instance.GetDefaultValues());
		}

		/// <summary>
		/// Sets default values for the green pen profiles
		/// </summary>
		private static void SetDefaultProfilesForGreenPen(IDictionary<string, List<AbstractPropertySet>> dictionary)
		{
			if ( dictionary.ContainsKey("greenpen") )
				dictionary.Remove("greenpen");

			dictionary.Add("greenpen", GreenPenProfile.Instance.GetDefaultValues());
		}

		/// <summary>
		/// Sets default values for the highlighter profiles
		/// </summary>
		private static void SetDefaultProfilesForHighlighter(IDictionary<string, List<AbstractPropertySet>> dictionary)
		{
			if ( dictionary.ContainsKey("highlighter") )
				dictionary.Remove("highlighter");

			dictionary.Add("highlighter", HighlighterProfile.Instance.GetDefaultValues());
		}

		/// <summary>
		/// Sets default values for the line profiles
		/// </summary>
		private static void SetDefaultProfilesForLine(IDictionary<string, List<AbstractPropertySet>> dictionary)
		{
			if ( dictionary.ContainsKey("line") )
				dictionary.Remove("line");

			dictionary.Add("line", LineProfile.Instance.GetDefaultValues());
		}

		/// <summary>
		/// Sets default values for the red pen profiles
		/// </summary>
		private static void SetDefaultProfilesForRedPen(IDictionary<string, List<AbstractPropertySet>> dictionary)
		{
			if ( dictionary.ContainsKey("redpen") )
				dictionary.Remove("redpen");

			dictionary.Add("redpen", RedPenProfile.Instance.GetDefaultValues());
		}

		/// <summary>
		/// Sets default values for the shape profiles
		/// </summary>
		private static void SetDefaultProfilesForShape(IDictionary<string, List<AbstractPropertySet>> dictionary)
		{
			if ( dictionary.ContainsKey("shape") )
				dictionary.Remove("shape");

			dictionary.Add("shape", ShapeProfile.Instance.GetDefaultValues());
		}

		/// <summary>
		/// Sets default values for the text profiles
		/// </summary>
		private static void SetDefaultProfilesForText(IDictionary<string, List<AbstractPropertySet>> dictionary)
		{
			if ( dictionary.ContainsKey("text") )
				dictionary.Remove("text");

			dictionary.Add("text", TextProfile.Instance.GetDefaultValues());
		}

		#endregion
	}
}
