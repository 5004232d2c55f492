using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using EldeVel.Utility;
using System.Globalization;

namespace InkNote.Utility
{
	/// <summary>
	/// Holds settings as string keys mapped to values; one shared table backs every instance, since
	/// constsTable is static.
	/// </summary>
	public class Consts
	{
		static Consts m_consts = null;
		// consts
		XmlDocument doc = new XmlDocument();
		static Hashtable constsTable;
		XmlElement rootElement;
		XmlElement elem;
		XmlAttribute attr;

		#region << Constructors  >>

		// singleton pattern...
		static Consts()
		{
			constsTable = new Hashtable();
		}

		public Consts(){}

		/// <summary>
		/// Access to the one and only Global Application Instance.
		/// </summary>
		/// <returns>The one and only Global Application Instance.</returns>
		public static Consts GetInstance()
		{
			// Not locked, so two threads calling at once could each create an instance; both still
			// share the same static table.
			if (m_consts == null)
			{
				m_consts = new Consts();
			}

			return m_consts;
		}
		#endregion
	

		void SetDefaultConfiguration()
		{
			// Hashtable.Add throws on a duplicate key, so this relies on the table being empty
			// when called.
			constsTable.Add ("nTextSelect", "1");
			// Language information is added.
			int lcid = System.Globalization.CultureInfo.CurrentCulture.LCID;
			constsTable.Add ("Language", lcid);
		}

		public string GetFullFileName()
		{
			// Returns the empty string when the folder cannot be created; callers get no file name
			// in that case.
			string fn = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Panasonic\InkNote\";
			try {
				if (!Directory.Exists(fn))
				{
					Directory.CreateDirectory(fn);
				}
				fn = fn + "Config.xml";
			} catch (Exception ex){
				ExceptionHandler.Instance.HandleException("TODO: change message here", ex);
				fn = @"";
				return fn;
			}
			return fn;
		}

		public void LoadConfigurationFromFile(string fileName)
		{
			doc = new XmlDocument();
			bool loaded = false;
			if (File.Exists(fileName))
			{
				try
				{
					doc.Load(fileName);
					AddNodesFromFile();
					loaded = true;
				}
				catch(Exception ex)
				{
					ExceptionHandler.Instance.HandleException("TODO: change message here", ex);
				}
			}
			if (loaded == false) 
			{
				// A missing file or any load failure discards whatever was parsed so far and falls
				// back to the defaults only.
				constsTable = new Hashtable();
				SetDefaultConfiguration();
			}
		}

		/// <param name="xmlFile">xml file name</param>
		public void SaveConfigurationToFile(string xmlFile)
		{
			doc = new XmlDocument();
			XmlNode rootNode = doc.CreateXmlDeclaration("1.0", "utf-8", null);
			doc.AppendChild(rootNode);

			rootElement = doc.CreateElement("Consts");
			doc.AppendChild(rootElement);

			// Must run after rootElement is appended, because it writes under rootElement.
			LoadConfigurationToFile();

			try
			{
				doc.Save(xmlFile);
			}
			catch(Exception ex)
			{
				ExceptionHandler.Instance.HandleException("TODO: change message here", ex);
			}

		}

		/// <summary>
		/// Loads the configuration into file.
		/// </summary>
		void LoadConfigurationToFile()
		{
			XmlNode aNode    = doc.CreateNode(XmlNodeType.Element, "config", "");
			rootElement.AppendChild(aNode);

			foreach (DictionaryEntry entry in constsTable)
			{
	
				// Keys become element names, so a key that is not a valid XML name throws here and
				// nothing is saved.
				elem = doc.CreateElement(entry.Key.ToString());
				aNode.AppendChild(elem);

				attr = doc.CreateAttribute("Value");
				attr.Value = entry.Value.ToString();

				elem.Attributes.Append(attr);
			}
		}


		/// <summary>
		/// Adds the nodes into hashtable from file.
		/// </summary>
		void AddNodesFromFile()
		{
			constsTable = new Hashtable();

			foreach(XmlNode node in doc.DocumentElement.ChildNodes) //config node
			{
				if(node.Name == "config")
				{
					foreach (XmlNode child  in node)
					{
						// A repeated element name or a child without a Value attribute throws,
						// which makes the whole load fall back to defaults.
						constsTable.Add(child.Name, child.Attributes["Value"].Value);
					}
				}
			}
		}

		/// <summary>
		/// Gets the int value.
		/// </summary>
		/// <param name="key">The key.</param>
		public int GetIntValue(string key)
		{
			// Returns -1 for a missing key or a value that does not parse, so -1 cannot be told
			// apart from a stored -1.
			int ret = -1;
			try
			{
				if (constsTable.ContainsKey(key.ToString()))
				{
					ret = Convert.ToInt32(constsTable[key]);
				}
			}
			catch{}

			return ret;
		}

		/// <summary>
		/// Gets the string value.
		/// </summary>
		/// <param name="key">The key.</param>
		public string GetStringValue(string key)
		{
			string ret = "";
			if (constsTable.ContainsKey(key.ToString()))
			{
				ret = constsTable[key].ToString();
			}
			return ret;
		}

		/// <summary>
		/// Gets the float value.
		/// </summary>
		/// <param name="key">The key.</param>
		public float GetFloatValue(string key)
		{
			float ret = -1;
			if (constsTable.ContainsKey(key.ToString()))
			{
				// Unlike GetIntValue, a value that does not parse throws to the caller here.
				ret = (float)Convert.ToDouble(constsTable[key]);
			}

			return ret;
		}

		/// <summary>
		/// Sets the value.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="val">The value.</param>
		public void SetValue(string key, object val)
		{
			if (constsTable.ContainsKey(key) == true)
			{
				constsTable.Remove(key);
			}

			//1.color
			if (val is System.Drawing.Color)
			{
				// Colors are stored as ARGB integers, so they read back through GetIntValue and
				// not as Color.
				constsTable.Add(key, ((Color)val).ToArgb());
			}
			else
			{
				constsTable.Add(key, val);
			}
		}
	}
}
