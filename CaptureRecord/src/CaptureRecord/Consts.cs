using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Drawing;
using EldeVel.Utility;

namespace CaptureRecord
{
	public class Consts
	{
	
		private XmlDocument doc = new XmlDocument();
	    private static Consts m_consts = null;
		
		/// <summary>
		/// Static, so every Consts instance reads and writes the same settings.
		/// </summary>
		private static Hashtable constsTable;	
		private XmlElement rootElement;
		 
		private	XmlElement elem;
		
		private XmlAttribute attr;


		static Consts()
		{
			Consts.m_consts = null;
			Consts.constsTable = new Hashtable();
		}
		
		/// <summary>
		/// Returns one shared instance, created on first call.
		/// </summary>
		public static Consts  GetInstance()
		{
			if(m_consts == null)
			{
				m_consts = new Consts();
			}
			return m_consts;
		}

		/// <summary>
		/// Load the default configuration to the hash table
		/// </summary>
		private void SetDefaultConfiguration()
		{
			constsTable.Add("nVideoQuality","4");
			constsTable.Add("nFrameRate","2");
			constsTable.Add("bFPSCustom","False");
            constsTable.Add("nFPSCustom", "30");
            constsTable.Add("nFps", "5");
            constsTable.Add("szTmpDir", "");
			constsTable.Add("bMinRecStart","True");
			constsTable.Add("bMinSysTray","True");
            constsTable.Add("nVideoFormat", "0");
            constsTable.Add("nWMVProfile", "0");
            constsTable.Add("sWMVDefPIndex", "0");			
			constsTable.Add("bUseHWAcceleration", "False");
			constsTable.Add("bCaptureMouse", "True");
            constsTable.Add("nWMVQuality", "4");
			constsTable.Add("Language","English");			
		}

		/// <summary>
		/// Loads the configuration to the hash table from the xml file
		/// </summary>
		public void LoadConfigurationFromFile(string fileName)
		{
            doc = new XmlDocument();
            // Disables resolving external DTDs and entities while the settings file is parsed.
            doc.XmlResolver = null;
            try
            {
                doc.Load(fileName);//Loads the xml document           
                AddNodesFromFile();
            }
            catch (Exception e)
            {
                ExceptionService.Instance.HandleException("TODO: change message here", e);
                constsTable.Clear();
                SetDefaultConfiguration();

            }
			// Runs after both the file and the default paths, so every known key exists afterwards
			// and the getters find a value even when an older file lacks newer keys.
			UpdateConfigurationToHashtbl();
		}
		
		public void UpdateConfigurationToHashtbl()
		{
			if(!constsTable.ContainsKey("nVideoQuality"))//Update config file if config file are mismatch(old file exist)
			{
				constsTable.Add("nVideoQuality","4");
			}
			if(!constsTable.ContainsKey("nFrameRate"))//Update config file if config file are mismatch(old file exist)
			{
				constsTable.Add("nFrameRate","2");
			}
			if(!constsTable.ContainsKey("bFPSCustom"))//Update config file if config file are mismatch(old file exist)
			{
				constsTable.Add("bFPSCustom","False");
			}
            if (!constsTable.ContainsKey("nFPSCustom"))
            {//Update config file if config file are mismatch(old file exist)
                constsTable.Add("nFPSCustom", "30");
            }
			if(!constsTable.ContainsKey("nFps"))//Update config file if config file are mismatch(old file exist)
			{
				constsTable.Add("nFps","5");
			}
			if(!constsTable.ContainsKey("szTmpDir"))//Update config file if config file are mismatch(old file exist)
			{			
				constsTable.Add("szTmpDir","");			
			}			
			if(!constsTable.ContainsKey("bMinRecStart"))//Update config file if config file are mismatch(old file exist)
			{			
				constsTable.Add("bMinRecStart","True");			
			}			
			if(!constsTable.ContainsKey("bMinSysTray"))//Update config file if config file are mismatch(old file exist)
			{			
				constsTable.Add("bMinSysTray","True");			
			}
            if (!constsTable.ContainsKey("nVideoFormat"))
            {//Update config file if config file are mismatch(old file exist)			
                constsTable.Add("nVideoFormat", "0");
            }
			if(!constsTable.ContainsKey("nWMVProfile"))//Update config file if config file are mismatch(old file exist)
			{
                constsTable.Add("nWMVProfile", "0");
			}
			if(!constsTable.ContainsKey("sWMVDefPIndex"))//Update config file if config file are mismatch(old file exist)
			{			
				constsTable.Add("sWMVDefPIndex","0");
			}			
			if(!constsTable.ContainsKey("bUseHWAcceleration"))//Update config file if config file are mismatch(old file exist)
			{			
				constsTable.Add("bUseHWAcceleration","False");			
			}				
			if(!constsTable.ContainsKey("bCaptureMouse"))//Update config file if config file are mismatch(old file exist)
			{			
				constsTable.Add("bCaptureMouse","True");			
			}				
			
			if(!constsTable.ContainsKey("Language"))//Update config file if config file are mismatch(old file exist)
			{			
				constsTable.Add("Language","English");			
			}				
			if(!constsTable.ContainsKey("nWMVQuality"))//Update config file if config file are mismatch(old file exist)
			{
                constsTable.Add("nWMVQuality", "4");
			}	
		}
		
		/// <summary>
		///Saves the configuration from the hash table to the Xml file
		/// </summary>
		public void SaveConfigurationToFile(string xmlFile) 
		{
			doc = new XmlDocument();
			doc.AppendChild( doc.CreateXmlDeclaration("1.0", "utf-8", null));	
							
			rootElement = doc.CreateElement("Consts");		
			doc.AppendChild(rootElement);
				
			LoadConfigurationToFile();
            try
            {
                // The folder is created if absent; a failed save is reported through
                // ExceptionService and does not reach the caller.
                doc.Save(Consts.CheckEldeVelConfigFolderExist() + "\\" + xmlFile);
            }
            catch (Exception e)
            {
                ExceptionService.Instance.HandleException("TODO: change message here", e);
            }
        }
		/// <summary>
		/// Adds the child nodes to be saved to the xml file
		/// </summary>
		private void LoadConfigurationToFile() 
		{
			XmlNode newElem = doc.CreateNode(XmlNodeType.Element,"config",""); 
			rootElement.AppendChild(newElem);
			// Hashtable enumeration order is unspecified, so the order of elements in the saved
			// file can differ between saves.
			foreach ( DictionaryEntry de in constsTable )
			{ 
				elem = doc.CreateElement(de.Key.ToString());
				newElem.AppendChild(elem);
				attr = doc.CreateAttribute("Value");
				// Values are written with ToString, so a Color appears as its signed ARGB number,
				// for example -16777216 for opaque black.
				attr.Value = de.Value.ToString();
				elem.Attributes.Append(attr);
			}			
		}
				
		/// <summary>
		/// Check if the configuration folder exist or not 
		/// </summary>
        static public string CheckEldeVelConfigFolderExist()
        {
            String sPath;
            // Resolves to the roaming application data folder plus "\Lorvolin\Video Recorder\",
            // ending in a backslash so the file name can be appended directly.
            sPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Lorvolin\\Video Recorder\\";
            if (!Directory.Exists(sPath))
            {
                Directory.CreateDirectory(sPath);
            }
            return sPath;
        }

		/// <summary>
		///Add the document node to hashtable
		/// </summary>		
		private void AddNodesFromFile()
		{
			// Replaces the shared table, so after a load it holds only the file's keys plus
			// whatever UpdateConfigurationToHashtbl adds.
			constsTable = new Hashtable();         
			foreach(XmlNode myNode in doc.DocumentElement.ChildNodes)
			{
				if( myNode.Name == "config")
				{
					foreach(XmlNode n in myNode)
					{
						// Only children of "config" elements are read; other elements are ignored.
						// A repeated element name or a child without a Value attribute throws, and
						// the load then takes the default path.
						constsTable.Add(n.Name,n.Attributes["Value"].Value);                        
					}
				}
			}
			
		}
        public int GetIntValue(string key)
        {
            // A missing key gives -1; a stored value that is not a whole number makes
            // Convert.ToInt32 throw.
            if (constsTable.ContainsKey(key.ToString()))
                return System.Convert.ToInt32(constsTable[key]);
            return -1;

        }
        public string GetStringValue(string key)
        {
            if (constsTable.ContainsKey(key.ToString()))
                return constsTable[key].ToString();
            // A missing key gives an empty string; callers cannot tell it apart from the stored
            // empty szTmpDir.
            return "";

        }
        public float GetFloatValue(string key)
        {
            if (constsTable.ContainsKey(key.ToString()))
                return (float)System.Convert.ToDouble(constsTable[key]);
            // A missing key gives -1, the same sentinel as GetIntValue.
            return -1;
        }

        public void SetValue(string key, object val)
        {
            // Removing first lets Add act as an overwrite, since Hashtable.Add throws on an
            // existing key.
            if (constsTable.ContainsKey(key))
            {
                constsTable.Remove(key);
            }
            if (val is Color)
            {
                // A Color is stored as its ARGB integer, so it saves as a plain number and can be
                // read back with GetIntValue and Color.FromArgb.
                constsTable.Add(key, ((System.Drawing.Color)val).ToArgb());
                return;
            }
            constsTable.Add(key, val);

        }

    }

}
