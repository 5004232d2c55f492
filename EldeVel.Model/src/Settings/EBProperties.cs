/*
 * Typed settings whose values live in one string-keyed Hashtable, plus two colour fields held
 * outside it. Each keyed property reads through a Get*Value helper, which converts the stored
 * object to the property's type. When the key is missing, the helper builds a fresh table of
 * defaults and reads the value from that. Setters go through SetValue, which replaces any existing
 * entry and stores colours as ARGB ints. Call SetDefaultConfiguration, or assign HashTable, before
 * touching any keyed property. Set the colour fields first if the defaults for "BackColor" and
 * "FrontColor" should come from them.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using EldeVel.Configuration;

namespace EldeVel.Model.Settings
{
	/// <summary>
	/// Copying this struct copies the two colour fields but shares the same Hashtable reference, so
	/// keyed settings changed through one copy show in every copy, while BackColor and FrontColor
	/// stay separate.
	/// </summary>
	public struct EBProperties : IEBProperties
	{
		/// <summary>
		/// Null in a default-constructed struct, so every keyed getter or setter throws
		/// NullReferenceException until SetDefaultConfiguration or the HashTable setter gives it a
		/// table.
		/// </summary>
		Hashtable m_hashTable;
		/// <summary>
		/// Plain field, not stored in the table; its value is read only once
		/// SetDefaultConfiguration runs, where it becomes the default for the "FrontColor" key.
		/// </summary>
		public Color m_frontColor;
		public Color m_backColor;
		#region	プロパティ
		/// <summary>
		/// Independent of SettingsBackColor: changing this after defaults are built does not update
		/// the "BackColor" entry in the table.
		/// </summary>
		public Color BackColor
		{
			get{return m_backColor;}
			set{m_backColor = value;}
		}
		public Color FrontColor	
		{
			get{return m_frontColor;}
			set{m_frontColor = value;}
		}

		public int RecognitionLanguage
		{
			get{return GetIntValue("RecognitionLanguage");}
			set{SetValue("RecognitionLanguage", value);}
		}
		public int DefaultHighlighterTransrency
		{
			get{return GetIntValue("DefaultHighlighterTransrency");}
			set{SetValue("DefaultHighlighterTransrency", value);}                     
		}
		public bool MicrosoftInkNotInstalledMessageDontShow
		{
			get{return GetBoolValue("MicrosoftInkNotInstalledMessageDontShow");}
			set{SetValue("MicrosoftInkNotInstalledMessageDontShow", value);}                     
		}
		public bool SpellCheckDontShowMessageWord97
		{
			get{return GetBoolValue("SpellCheckDontShowMessageWord97");}
			set{SetValue("SpellCheckDontShowMessageWord97", value);}                     
		}
		public bool SpellCheckDontShowMessageWordAbsent
		{
			get{return GetBoolValue("SpellCheckDontShowMessageWordAbsent");}
			set{SetValue("SpellCheckDontShowMessageWordAbsent", value);}                     
		}
		public bool SpellCheckDontShowMessageWordSCAbsent
		{
			get{return GetBoolValue("SpellCheckDontShowMessageWordSCAbsent");}
			set{SetValue("SpellCheckDontShowMessageWordSCAbsent", value);}                     
		}
		public int SpellCheckLangID
		{
			get{return GetIntValue("SpellCheckLangID");}
			set{SetValue("SpellCheckLangID", value);}
		}
		/// <summary>
		/// Reads the "BackColor" key, stored as an ARGB int. Setting Color.Red stores -65536
		/// (0xFFFF0000). Reading it back gives Color.FromArgb(-65536), which has the same ToArgb()
		/// but is not a known colour, so == against Color.Red is false.
		/// </summary>
		public Color SettingsBackColor
		{
			get{return GetColorValue("BackColor");}
			set{SetValue("BackColor", value);}
		}
		public Color SettingsFrontColor
		{
			get{return GetColorValue("FrontColor");}
			set{SetValue("FrontColor", value);}
		}
		public int FileReturnOk
		{
			get{return GetIntValue("FileReturnOk");}
			set{SetValue("FileReturnOk", value);}
		}
		public int FileReturnEg
		{
			get{return GetIntValue("FileReturnEg");}
			set{SetValue("FileReturnEg", value);}
		}
		public int TopLayersBlockReserved
		{
			get{return GetIntValue("TopLayersBlockReserved");}
			set{SetValue("TopLayersBlockReserved", value);}
		}
		public int BottomLayersBlockReserved
		{
			get{return GetIntValue("BottomLayersBlockReserved");}
			set{SetValue("BottomLayersBlockReserved", value);}
		}
		public int TopLayerMax
		{
			get{return GetIntValue("TopLayerMax");}
			set{SetValue("TopLayerMax", value);}
		}
		public int BottomLayerMin
		{
			get{return GetIntValue("BottomLayerMin");}
			set{SetValue("BottomLayerMin", value);}
		}
		/// <summary>
		/// The default is stored as a boxed int 5 and turned into a uint by Convert.ToUInt32. A
		/// negative int placed in the table through HashTable would make this getter throw
		/// OverflowException.
		/// </summary>
		public uint LineWeight
		{
			get{return GetUIntValue("LineWeight");}
			set{SetValue("LineWeight", value);}
		}
		public uint PenWeight
		{
			get{return GetUIntValue("PenWeight");}
			set{SetValue("PenWeight", value);}
		}
		public uint SlimLineWeight
		{
			get{return GetUIntValue("SlimLineWeight");}
			set{SetValue("SlimLineWeight", value);}
		}
		public uint MarkerLineWeight
		{
			get{return GetUIntValue("MarkerLineWeight");}
			set{SetValue("MarkerLineWeight", value);}
		}
		public int EraserLineWeight
		{
			get{return GetIntValue("EraserLineWeight");}
			set{SetValue("EraserLineWeight", value);}
		}
		public int HighliterTransparency
		{
			get{return GetIntValue("HighliterTransparency");}
			set{SetValue("HighliterTransparency", value);}
		}
		/// <summary>
		/// The property name differs from its key: the table entry is "FontSize".
		/// </summary>
		public uint SettingsFontSize
		{
			get{return GetUIntValue("FontSize");}
			set{SetValue("FontSize", value);}
		}
		public string FontFamily
		{
			get{return GetStringValue("FontFamily");}
			set{SetValue("FontFamily", value);}
		}
		public Color HighliterColor
		{
			get{return GetColorValue("HighliterColor");}
			set{SetValue("HighliterColor", value);}
		}
		public string Language
		{
			get{return GetStringValue("Language");}
			set{SetValue("Language", value);}
		}
		public string RecoveryFolder
		{
			get{return GetStringValue("RecoveryFolder");}
			set{SetValue("RecoveryFolder", value);}
		}
		public int SaveTimer
		{
			get{return GetIntValue("SaveTimer");}
			set{SetValue("SaveTimer", value);}
		}
		public bool CreateRecovery
		{
			get{return GetBoolValue("CreateRecovery");}
			set{SetValue("CreateRecovery", value);}
		}
		public bool SameAsOriginalFile
		{
			get{return GetBoolValue("SameAsOriginalFile");}
			set{SetValue("SameAsOriginalFile", value);}
		}
		public bool TBSizeBig
		{
			get{return GetBoolValue("TBSizeBig");}
			set{SetValue("TBSizeBig", value);}
		}
		public bool TBTextShow
		{
			get{return GetBoolValue("TBTextShow");}
			set{SetValue("TBTextShow", value);}
		}
		public int ExImgCodec
		{
			get{return GetIntValue("ExImgCodec");}
			set{SetValue("ExImgCodec", value);}
		}
		public int ExImgQual
		{
			get{return GetIntValue("ExImgQual");}
			set{SetValue("ExImgQual", value);}
		}		
		public int ExImgScale
		{
			get{return GetIntValue("ExImgScale");}
			set{SetValue("ExImgScale", value);}
		}		
		public int ExImgSizeMode
		{
			get{return GetIntValue("ExImgSizeMode");}
			set{SetValue("ExImgSizeMode", value);}
		}		
		public int ExImgW
		{
			get{return GetIntValue("ExImgW");}
			set{SetValue("ExImgW", value);}
		}		
		public int ExImgH
		{
			get{return GetIntValue("ExImgH");}
			set{SetValue("ExImgH", value);}
		}		
		public int ExImgPACK
		{
			get{return GetIntValue("ExImgPACK");}
			set{SetValue("ExImgPACK", value);}
		}		
		public int ExImgCP
		{
			get{return GetIntValue("ExImgCP");}
			set{SetValue("ExImgCP", value);}
		}		
		public string ExImgDirName
		{
			get{return GetStringValue("ExImgDirName");}
			set{SetValue("ExImgDirName", value);}
		}
		public int ExHTMLScaleI
		{
			get{return GetIntValue("ExHTMLScaleI");}
			set{SetValue("ExHTMLScaleI", value);}
		}
		public int ExHTMLScaleT
		{
			get{return GetIntValue("ExHTMLScaleT");}
			set{SetValue("ExHTMLScaleT", value);}
		}

		public int ExHTMLSizeMode
		{
			get{return GetIntValue("ExHTMLSizeMode");}
			set{SetValue("ExHTMLSizeMode", value);}
		}
		public int ExHTMLWI
		{
			get{return GetIntValue("ExHTMLWI");}
			set{SetValue("ExHTMLWI", value);}
		}
		public int ExHTMLHI
		{
			get{return GetIntValue("ExHTMLHI");}
			set{SetValue("ExHTMLHI", value);}
		}
		public int ExHTMLWT
		{
			get{return GetIntValue("ExHTMLWT");}
			set{SetValue("ExHTMLWT", value);}
		}
		public int ExHTMLHT
		{
			get{return GetIntValue("ExHTMLHT");}
			set{SetValue("ExHTMLHT", value);}
		}
		public int ExHTMLCP
		{
			get{return GetIntValue("ExHTMLCP");}
			set{SetValue("ExHTMLCP", value);}
		}
		public string ExHTMLDirName
		{
			get{return GetStringValue("ExHTMLDirName");}
			set{SetValue("ExHTMLDirName", value);}
		}
		public int ContentTitle
		{
			get{return GetIntValue("ContentTitle");}
			set{SetValue("ContentTitle", value);}
		}
		public int ContentComm
		{
			get{return GetIntValue("ContentComm");}
			set{SetValue("ContentComm", value);}
		}
		public int ContentAuthor
		{
			get{return GetIntValue("ContentAuthor");}
			set{SetValue("ContentAuthor", value);}
		}
		public int Color1
		{
			get{return GetIntValue("Color1");}
			set{SetValue("Color1", value);}
		}
		public int Color2
		{
			get{return GetIntValue("Color2");}
			set{SetValue("Color2", value);}
		}
		public int Color3
		{
			get{return GetIntValue("Color3");}
			set{SetValue("Color3", value);}
		}
		public int Color4
		{
			get{return GetIntValue("Color4");}
			set{SetValue("Color4", value);}
		}
		/// <summary>
		/// Returns the stored object with no conversion, so callers get whatever was set, or the
		/// default empty string.
		/// </summary>
		public object PrintDocument
		{
			get{return GetValue("PrintDocument");}
			set{SetValue("PrintDocument", value);}
		}
		public int EraserType
		{
			get{return GetIntValue("EraserType");}
			set{SetValue("EraserType", value);}
		}
		/// <summary>
		/// Backed by the key "PEBX", with default ".peb", not by a key matching the property name.
		/// </summary>
		public string PEBXextension
		{
			get{return GetStringValue("PEBX");}
			set{SetValue("PEBX", value);}
		}
		public string OpenPictureFolder
		{
			get{return GetStringValue("OpenPictureFolder");}
			set{SetValue("OpenPictureFolder", value);}
		}
		public string LinkFileDirectory
		{
			get{return GetStringValue("LinkFileDirectory");}
			set{SetValue("LinkFileDirectory", value);}
		}
		public string AttachDirectory
		{
			get{return GetStringValue("AttachDirectory");}
			set{SetValue("AttachDirectory", value);}
		}
		public string TempDirectory
		{
			get{return GetStringValue("TempDirectory");}
			set{SetValue("TempDirectory", value);}
		}
		public string FlashControl
		{
			get{return GetStringValue("FlashControl");}
			set{SetValue("FlashControl", value);}
		}
		public string VideoControl
		{
			get{return GetStringValue("VideoControl");}
			set{SetValue("VideoControl", value);}
		}
		public string ExPDFDirName
		{
			get{return GetStringValue("ExPDFDirName");}
			set{SetValue("ExPDFDirName", value);}
		}

		public string Layout
		{
			get{return GetStringValue("Layout");}
			set{SetValue("Layout", value);}
		}
		public bool IsMaximized
		{
			get{return GetBoolValue("IsMaximized");}
			set{SetValue("IsMaximized", value);}
		}
		public string SideBarLayout
		{
			get{return GetStringValue("SideBarLayout");}
			set{SetValue("SideBarLayout", value);}
		}
		#endregion

		/// <summary>
		/// ハッシュテーブルを取得・設定
		/// </summary>
		public Hashtable HashTable
		{
			// Assigning a table makes this struct use the caller's instance directly, so later
			// changes through either side are seen by both.
			set{m_hashTable = value;}
			get{return m_hashTable;}
		}
		/// <summary>
		/// 初期値を設定
		/// </summary>
		public void SetDefaultConfiguration()
		{
			// Reuses an existing table by clearing it rather than replacing it. Any other holder
			// of that same table also loses its entries. Clearing is required because the Add
			// calls below throw on duplicate keys.
			if (m_hashTable == null)
			{
				m_hashTable = new Hashtable();
			}
			else
			{
				m_hashTable.Clear();
			}
			SetDefaultConfiguration(m_hashTable);
		}
		/// <summary>
		/// Fills the table with 69 default entries using Add, so it must start empty. uint settings
		/// are boxed as int here, and colours are stored as ARGB ints to match what SetValue and
		/// GetColorValue expect.
		/// </summary>
		void SetDefaultConfiguration(Hashtable hTable)
		{
			hTable.Add("DefaultHighlighterTransrency"		, 0);
			hTable.Add("RecognitionLanguage"				, 1033);//en-US
			hTable.Add("MicrosoftInkNotInstalledMessageDontShow"	, false);
			hTable.Add("SpellCheckDontShowMessageWord97"	, false);
			hTable.Add("SpellCheckDontShowMessageWordAbsent", false);
			hTable.Add("SpellCheckDontShowMessageWordSCAbsent", false);
			hTable.Add("SpellCheckLangID"					, 1033);//en-US
			// Taken from the BackColor field at call time. In a default struct that field is
			// Color.Empty, whose ToArgb() is 0, so SettingsBackColor would read back as fully
			// transparent black.
			hTable.Add("BackColor"							, BackColor.ToArgb());
			hTable.Add("FrontColor"							, FrontColor.ToArgb());
			hTable.Add("FileReturnOk"						, 0);
			// The unchecked cast turns 0xFFFFFFFF into -1. That is the same value
			// GetDefaultIntValue returns for an unknown key.
			hTable.Add("FileReturnEg"						, unchecked((int)0xFFFFFFFF));
			hTable.Add("TopLayersBlockReserved"				, 100);
			hTable.Add("BottomLayersBlockReserved"			, 100);
			// Extreme int limits are the defaults for the top and bottom layer bounds.
			hTable.Add("TopLayerMax"						, int.MaxValue);
			hTable.Add("BottomLayerMin"						, int.MinValue);
			hTable.Add("LineWeight"							, 5);
			hTable.Add("PenWeight"							, 10);
			hTable.Add("SlimLineWeight"						, 2);
			hTable.Add("MarkerLineWeight"					, 20);
			hTable.Add("EraserLineWeight"					, 20);
			// An alpha of 127 is about half of the 0 to 255 range.
			hTable.Add("HighliterTransparency"				, 127);//Alpha 0～255 
			hTable.Add("FontSize"							, 16);
			hTable.Add("FontFamily"							, "Times New Roman");
			hTable.Add("HighliterColor"						, Color.Yellow.ToArgb());
			hTable.Add("Language"							, "English");
			// Evaluated every time a defaults table is built, so each fallback lookup calls
			// GlobalSettings.GetEldevelDirectory again.
			hTable.Add("RecoveryFolder"						, GlobalSettings.GetEldevelDirectory());
			hTable.Add("SaveTimer"							, 5);
			hTable.Add("CreateRecovery"						, true);
			hTable.Add("SameAsOriginalFile"					, true);
			hTable.Add("TBSizeBig"							, true);
			hTable.Add("TBTextShow"							, false);
			hTable.Add("ExImgCodec"							, 1);
			hTable.Add("ExImgQual"							, 70);
			hTable.Add("ExImgScale"							, 100);
			hTable.Add("ExImgSizeMode"						, 1);
			hTable.Add("ExImgW"								, 800);
			hTable.Add("ExImgH"								, 600);
			hTable.Add("ExImgPACK"							, 0);
			hTable.Add("ExImgCP"							, 1);
			hTable.Add("ExImgDirName"						, "");
			hTable.Add("ExHTMLScaleI"						, 100);
			hTable.Add("ExHTMLScaleT"						, 20);
			hTable.Add("ExHTMLSizeMode"						, 1);
			hTable.Add("ExHTMLWI"							, 800);
			hTable.Add("ExHTMLHI"							, 600);
			hTable.Add("ExHTMLWT"							, 160);
			hTable.Add("ExHTMLHT"							, 120);
			hTable.Add("ExHTMLCP"							, 1);
			hTable.Add("ExHTMLDirName"						, "");
			hTable.Add("ContentTitle"						, 1);
			hTable.Add("ContentComm"						, 1);
			hTable.Add("ContentAuthor"						, 1);
			hTable.Add("Color1"								, Color.White.ToArgb());
			hTable.Add("Color2"								, Color.Lime.ToArgb());
			hTable.Add("Color3"								, Color.Black.ToArgb());
			hTable.Add("Color4"								, Color.White.ToArgb());
			hTable.Add("PrintDocument"						, "");
			hTable.Add("EraserType"							, 1);
			hTable.Add("Layout"								, "");
			hTable.Add("IsMaximized"						, false);
			hTable.Add("PEBX"								, ".peb");
			hTable.Add("OpenPictureFolder"					, "");
			hTable.Add("LinkFileDirectory"					, "");
			hTable.Add("AttachDirectory"					, "");
			// Path.GetTempPath is likewise called whenever the defaults are rebuilt, including on
			// every fallback read of any missing key.
			hTable.Add(					"TempDirectory"		, Path.GetTempPath());
			hTable.Add("ExPDFDirName"						, "");
			hTable.Add("SideBarLayout"						, "");
			hTable.Add("FlashControl"						, "");
			hTable.Add("VideoControl"						, "");
		}

		/// <summary>
		/// Each GetDefault* helper builds a complete new defaults table just to read one key, so a
		/// single miss costs all 69 Adds. A key that is not among the defaults yields "" here.
		/// </summary>
		string GetDefaultStringValue(string key)
		{
			Hashtable defaultHashTable = new Hashtable();
			SetDefaultConfiguration(defaultHashTable);
			if(true == defaultHashTable.ContainsKey(key))
			{
				return defaultHashTable[key].ToString();
			}
			else
			{
				return "";
			}
		}
		/// <summary>
		/// Falls back to -1 for keys with no default. Callers cannot tell that apart from a real
		/// -1, such as the FileReturnEg default.
		/// </summary>
		int GetDefaultIntValue(string key)
		{
			Hashtable defaultHashTable = new Hashtable();
			SetDefaultConfiguration(defaultHashTable);
			if(true == defaultHashTable.ContainsKey(key))
			{
				return Convert.ToInt32(defaultHashTable[key]);
			}
			else
			{
				return -1;
			}
		}
		/// <summary>
		/// An unknown key gives 0. A negative int default would throw OverflowException on
		/// conversion, though every uint key shown has a positive default.
		/// </summary>
		uint GetDefaultUIntValue(string key)
		{
			Hashtable defaultHashTable = new Hashtable();
			SetDefaultConfiguration(defaultHashTable);
			if(true == defaultHashTable.ContainsKey(key))
			{
				return Convert.ToUInt32(defaultHashTable[key]);
			}
			else
			{
				return 0;
			}
		}
		/// <summary>
		/// Converts through double so that int, float or string defaults all narrow to float. An
		/// unknown key gives -1.0F.
		/// </summary>
		float GetDefaultFloatValue(string key)
		{
			Hashtable defaultHashTable = new Hashtable();
			SetDefaultConfiguration(defaultHashTable);
			if(true == defaultHashTable.ContainsKey(key))
			{
				return (float)Convert.ToDouble(defaultHashTable[key]);
			}
			else
			{
				return -1.0F;
			}
		}
		/// <summary>
		/// Convert.ToBoolean maps stored ints as nonzero to true. An unknown key gives false.
		/// </summary>
		bool GetDefaultBoolValue(string key)
		{
			Hashtable defaultHashTable = new Hashtable();
			SetDefaultConfiguration(defaultHashTable);
			if(true == defaultHashTable.ContainsKey(key))
			{
				return Convert.ToBoolean(defaultHashTable[key]);
			}
			else
			{
				return false;
			}
		}
		/// <summary>
		/// Rebuilds the Color from the stored ARGB int. An unknown key gives Color.Empty, whose
		/// ToArgb() is 0.
		/// </summary>
		Color GetDefaultColorValue(string key)
		{
			Hashtable defaultHashTable = new Hashtable();
			SetDefaultConfiguration(defaultHashTable);
			if(true == defaultHashTable.ContainsKey(key))
			{
				return Color.FromArgb(Convert.ToInt32(defaultHashTable[key]));
			}
			else
			{
				return Color.Empty;
			}
		}
		/// <summary>
		/// Returns the raw default object, or null when the key has no default.
		/// </summary>
		object GetDefaultValue(string key)
		{
			Hashtable defaultHashTable = new Hashtable();
			SetDefaultConfiguration(defaultHashTable);
			if (defaultHashTable.ContainsKey(key))
			{
				return defaultHashTable[key];
			}
			return null;
		}
		/// <summary>
		/// Convert.ToInt32 accepts any convertible stored value: a string "42" set through SetValue
		/// reads back as 42 and true reads as 1, while "abc" throws FormatException.
		/// </summary>
		int GetIntValue(string key)
		{
			if(true == m_hashTable.ContainsKey(key))
			{
				return Convert.ToInt32(this.m_hashTable[key]);
			}
			else
			{
				return GetDefaultIntValue(key);
			}
		}
		/// <summary>
		/// Reads a stored int or uint as uint. A stored -1 throws OverflowException rather than
		/// wrapping to 4294967295.
		/// </summary>
		uint GetUIntValue(string key)
		{
			if(true == m_hashTable.ContainsKey(key))
			{
				return Convert.ToUInt32(this.m_hashTable[key]);
			}
			else
			{
				return GetDefaultUIntValue(key);
			}
		}
		/// <summary>
		/// A stored string must be "True" or "False" in any case; any other text throws
		/// FormatException.
		/// </summary>
		bool GetBoolValue(string key)
		{
			if(true == m_hashTable.ContainsKey(key))
			{
				return Convert.ToBoolean(this.m_hashTable[key]);
			}
			else
			{
				return GetDefaultBoolValue(key);
			}
		}
		/// <summary>
		/// Calls ToString on whatever is stored, so ints come back as their decimal text. A stored
		/// null throws NullReferenceException.
		/// </summary>
		string GetStringValue(string key)
		{
			if(true == m_hashTable.ContainsKey(key))
			{
				return this.m_hashTable[key].ToString();
			}
			else
			{
				return GetDefaultStringValue(key);
			}
		}
		/// <summary>
		/// Uses the same convert-then-fallback pattern as the other typed readers, going through
		/// double and then narrowing to float.
		/// </summary>
		float GetFloatValue(string key)
		{
			if(true == m_hashTable.ContainsKey(key))
			{
				return (float)Convert.ToDouble(this.m_hashTable[key]);
			}
			else
			{
				return GetDefaultFloatValue(key);
			}
		}
		/// <summary>
		/// Expects an int ARGB value. Because SetValue converts a Color before storing it, writing
		/// a colour and reading it back round-trips through ToArgb and FromArgb.
		/// </summary>
		Color GetColorValue(string key)
		{
			if(true == m_hashTable.ContainsKey(key))
			{
				return Color.FromArgb(Convert.ToInt32(this.m_hashTable[key]));
			}
			else
			{
				return GetDefaultColorValue(key);
			}
		}
		/// <summary>
		/// Unlike the typed readers, this returns the stored object uncast. Null is returned only
		/// when the key is absent both here and in the defaults.
		/// </summary>
		object GetValue(string key)
		{
			if (m_hashTable.ContainsKey(key))
			{
				return m_hashTable[key];
			}
			else
			{
				return GetDefaultValue(key);
			}
		}
		/// <summary>
		/// Removes the old entry before adding, because Hashtable.Add throws ArgumentException on
		/// an existing key. Null is stored as given, since Hashtable accepts null values.
		/// </summary>
		void SetValue(string key, object val)
		{
			if(true == m_hashTable.ContainsKey(key))
			{
				m_hashTable.Remove(key);
			}
			// Colours are unwrapped to ARGB ints before storage. A boxed Color would make later
			// Convert.ToInt32 calls in GetColorValue throw InvalidCastException, because Color
			// does not implement IConvertible.
			if (val is System.Drawing.Color)
			{
				m_hashTable.Add(key, ((System.Drawing.Color)val).ToArgb());
				return;
			}
			m_hashTable.Add(key, val);
		}
	}
}
