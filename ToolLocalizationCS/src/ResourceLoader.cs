/*
 * Finds and reads .resx files from a ToolLocalization folder beside the running assembly and
 * copies their entries into the static string fields of a given type. LoadStrings asks
 * CultureFileManager.GetForCulture for a manager, which first scans the files for the default one
 * (an LCID entry of 0), then looks for a file whose LCID matches the requested language. The
 * manager parses its resx files into name-to-text dictionaries when constructed, and GetString
 * answers lookups from them. LoadStrings then gives every string field the entry named after it,
 * or the field's own name, and passes the culture actually chosen back through its ref parameter.
 */
using System;
using System.IO;
using System.Globalization;
using System.Xml;
using System.Reflection;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace ToolLocalizationCS
{
	public abstract class ResourceLoader
	{
		public class CultureFileManager
		{

			XmlDocument m_xmlDoc;
			XmlDocument m_xmlDefDoc;

			Dictionary<string,string> xmlDict = new Dictionary<string,string>();		
			Dictionary<string,string> defXmlDict = new Dictionary<string,string>();	

			/// <summary>
			/// Finds the top-level root element and moves to its first data child, past any schema
			/// and resheader entries. It then reads every sibling from there on, storing each name
			/// attribute with the element's InnerText, which is all of its descendant text. Names
			/// already stored keep their first value, so a file read earlier wins.
			/// </summary>
			void ReadXmlDocument(XmlDocument doc, ref Dictionary<string,string> dict) 
			{
				dict.Clear();

				XmlNode node = doc.FirstChild;
				while(node.Name != "root")
					node = node.NextSibling;

				node = node.FirstChild;

				while(node.Name != "data")		// skip schema info
				{
					// If root has no data child, the walk stops on its last child, which is then
					// read like an entry.
					if(node.NextSibling == null)
						break;
					node = node.NextSibling;
				}

				while(node != null)
				{
					string name = string.Empty;

					if(node.Attributes.Count >0)
					foreach(XmlAttribute att in node.Attributes)
					{
                        if (att.Name == "name")
                        {
                            name = att.Value;
                        }
					}					

					if(!xmlDict.ContainsKey(name))
					{
						if(!string.IsNullOrEmpty(name))
						{
							xmlDict.Add(name, node.InnerText);
						}
					}
					
					node = node.NextSibling;
				}			
				
			}

			/// <summary>
			/// Replaced by every constructor with the culture the manager was built for;
			/// LoadStrings hands it back to its caller.
			/// </summary>
			public CultureInfo LoadedCulture = CultureInfo.CurrentCulture;

			public CultureFileManager(string cultureFileName, CultureInfo culture)
			{

				XmlDocument xmlDoc = new XmlDocument();

				xmlDoc.Load(cultureFileName);

				ReadXmlDocument(xmlDoc, ref xmlDict);

				LoadedCulture = culture;

			}

			/// <summary>
			/// The culture file is read before the default file, so where both define a name, the
			/// culture file's text is kept.
			/// </summary>
			public CultureFileManager(string cultureFileName, string defaultCultureFileName, CultureInfo culture)
			{

				m_xmlDoc = new XmlDocument();
				m_xmlDoc.Load(cultureFileName);

				m_xmlDefDoc = new XmlDocument();
				m_xmlDefDoc.Load(defaultCultureFileName);

				LoadedCulture = culture;

				xmlDict.Clear();
				defXmlDict.Clear();

				ReadXmlDocument(m_xmlDoc, ref xmlDict);
				ReadXmlDocument(m_xmlDefDoc, ref defXmlDict);
				
			}

            /// <summary>
            /// Checks xmlDict first and defXmlDict second. It returns null when neither holds the
            /// key, and LoadStrings turns that null into the key itself.
            /// </summary>
            public string GetString(string key)
            {
                if (xmlDict.ContainsKey(key))
                {
                    return xmlDict[key];
                }

                if (defXmlDict.ContainsKey(key))
                {
                    return defXmlDict[key];
                }

                return null;
            }

			public static int PRIMARYLANGID(int lgid)
			{
				return ((int)( (ushort)(lgid) &0x3ff)); 
			}

			public static int SUBLANGID(int lgid)
			{ 
				return ((int)((ushort)(lgid)>>10)); 
			}

			/// <summary>
			/// Throws if the ToolLocalization folder does not exist, since Directory.GetFiles is
			/// not wrapped in a try. Unreadable files and non-numeric LCID values are skipped
			/// silently.
			/// </summary>
			public static CultureFileManager GetForCulture(CultureInfo ci)
			{
                string[] resxPaths = Directory.GetFiles(
                    Path.GetDirectoryName(
                        System.Reflection.Assembly.GetExecutingAssembly().Location) + @"\ToolLocalization", "*.resx");

				// The first pass stops at the file whose LCID entry is 0. currentLCID ends as the
				// last nonzero LCID read in files scanned before that file, or as the requested
				// LCID if there was none; it only matters for the fallback at the end.
				string defaultCultureFileName = "";
				
				int currentLCID = ci.LCID;
				int currentLCID2 = 0;

				foreach (string resxPath in resxPaths)
				{
                    try
					{
						XmlDocument xmlDoc = new XmlDocument();
						xmlDoc.Load(resxPath);

						XmlNodeList nodes = 
							xmlDoc.GetElementsByTagName("data");

						foreach (XmlNode node in nodes)
						{
							if(node.Attributes.Count >0)
							{
								XmlAttribute att = node.Attributes["name"];
                                if (att != null && att.Value == "LCID")
								{
									try
									{
										int index = int.Parse(node.FirstChild.InnerText); 
										
										if (index == 0)
										{
											defaultCultureFileName = resxPath;
										}
										else currentLCID2 =index;
									}
									catch
									{
									}
								}								
							}

							if(defaultCultureFileName !="" && currentLCID2 !=0)
							{
								currentLCID = currentLCID2;
								break;
							}

						}


					}
					catch
					{
					}

					if(defaultCultureFileName !="")
						break;


				}

                // Returns the first file whose primary language equals the requested one and whose
                // sublanguage either matches it or is 0 on either side. For fr-CA (0x0C0C: primary
                // 12, sub 3), a file with LCID 12 matches, but one with 1036 (0x040C, sub 1) does
                // not.
                foreach (string resxPath in resxPaths)
				{
					
					try
					{

						XmlDocument xmlDoc = new XmlDocument();
						xmlDoc.Load(resxPath);

						XmlNodeList nodes = 
							xmlDoc.GetElementsByTagName("data");

						foreach (XmlNode node in nodes)
						{
							if(node.Attributes.Count >0)
							{
								XmlAttribute att = node.Attributes["name"];
                                if (att != null && att != null && att.Value == "LCID")
                                {
                                    try
                                    {
                                        int nLCID = int.Parse(node.FirstChild.InnerText);

                                        if (PRIMARYLANGID(nLCID) == PRIMARYLANGID(ci.LCID))
                                        {
                                            if (SUBLANGID(nLCID) == 0 || SUBLANGID(ci.LCID) == 0)
                                            {
                                                // The culture handed back is the file's own LCID,
                                                // not the requested one.
                                                return new CultureFileManager(resxPath, defaultCultureFileName, new CultureInfo(nLCID));
                                            }
                                            else if (SUBLANGID(nLCID) == SUBLANGID(ci.LCID))
                                            {
                                                return new CultureFileManager(resxPath, defaultCultureFileName, new CultureInfo(nLCID));
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
							}
						}
					}
					catch
					{
					}
				}

				// With no match, falls back to the default file alone, or returns null when no
				// file carries LCID 0.
				if(defaultCultureFileName != "")
					return new CultureFileManager(defaultCultureFileName, new CultureInfo(currentLCID));
				else
					return null;

			}
		}
		
		/// <summary>
		/// Reads every static field declared on ctype itself, not inherited ones. It returns false
		/// without any lookup when there are none, and true otherwise, even if no resx file was
		/// found. ci is replaced by the manager's LoadedCulture only when a manager exists.
		/// </summary>
		public static bool LoadStrings(string resourceName, Type ctype, ref CultureInfo ci)
		{
            FieldInfo[] fields = ctype.GetFields(BindingFlags.Public |
                                                 BindingFlags.NonPublic |
                                                 BindingFlags.Static |
                                                 BindingFlags.DeclaredOnly);

			if(fields.Length == 0)
				return false;

			CultureFileManager lm = CultureFileManager.GetForCulture(ci);

			if(lm != null)
				ci = lm.LoadedCulture;


			// Only string fields are written; fields of other types, such as the int language ids,
			// are skipped.
			foreach(FieldInfo fi in fields)
			{
				if(fi.FieldType == typeof(string))
				{
					string key = fi.Name;
					
					string val; 
					try
					{
						if(lm == null)
							val = null;
						else
							val = lm.GetString(key);
					}
					catch
					{
						val = null;
					}

					// A missing or failed lookup stores the field's own name, so untranslated text
					// shows its key.
					if(val == null)
						val = key;

					// replace "\n" with "\r\n" in string value which is read 
					// from resx file. This valuse is for easy management of resx file only.
					val = val.Replace("\\n", "\n"); 

					// Assigned after the conversion above, so the field holds real newline
					// characters wherever the resx text had a backslash followed by n.
					fi.SetValue(null, val);
				}
			}


			return true;
		}
	}
}
