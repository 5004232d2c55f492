/*
 * Keeps the application's UI localization state. A single Locale instance, handed out by
 * GetInstance, calls LoadStrings when SetLocalization is given a culture, and then records whether
 * that culture's LCID is Japanese or one of three Chinese sub-languages. The Windows language-ID
 * constants and the PRIMARYLANGID and SUBLANGID helpers split an LCID into the two parts that
 * decision switches on. Static helpers turn menu text that carries ampersand access keys into
 * plain text, into doubled-ampersand text, or into underscore access keys. The long list of public
 * static string fields holds the UI texts, and GetLocalizedShortCut reads the Shortcut_ ones to
 * map a Keys value to display text.
 */
using System;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using ToolLocalizationCS;

namespace EldeVel.Localization 
{
	/// <summary>
	/// Derives from ResourceLoader, which supplies LoadStrings. Instance state (the culture and the
	/// Asian flag) is reached through the single instance. The constants, string fields and text
	/// helpers are static, so they work even before GetInstance is called.
	/// </summary>
	public class Locale : ResourceLoader
	{
		// const from the Windows API
		// Primary language IDs.
		public const int LANG_AFRIKAANS                 = 0x36;
		/// <summary>
		/// Each LANG_ value is a primary language ID, which sits in the low 10 bits of an LCID.
		/// Compare it with PRIMARYLANGID(lcid), never with a whole LCID. For example, LANG_JAPANESE
		/// 0x11 matches LCID 0x0411 because 0x0411 &amp; 0x3ff = 0x11.
		/// </summary>
		public const int LANG_ALBANIAN                  = 0x1c;
		public const int LANG_ARABIC                    = 0x01;
		public const int LANG_ARMENIAN                  = 0x2b;
		public const int LANG_ASSAMESE                  = 0x4d;
		public const int LANG_AZERI                     = 0x2c;
		public const int LANG_BASQUE                    = 0x2d;
		public const int LANG_BELARUSIAN                = 0x23;
		public const int LANG_BENGALI                   = 0x45;

		public const int LANG_BULGARIAN                 = 0x02;
		public const int LANG_CATALAN                   = 0x03;
		public const int LANG_CHINESE                   = 0x04; // used by Simplified Chinese
		/// <summary>
		/// LANG_CROATIAN and LANG_SERBIAN share 0x1a, so a switch over PRIMARYLANGID cannot list
		/// both as case labels; C# rejects duplicate case values.
		/// </summary>
		public const int LANG_CROATIAN                  = 0x1a;
		public const int LANG_CZECH                     = 0x05;
		public const int LANG_DANISH                    = 0x06;
		public const int LANG_DIVEHI                    = 0x65;
		public const int LANG_DUTCH                     = 0x13;
		public const int LANG_ENGLISH                   = 0x09;
		public const int LANG_ESTONIAN                  = 0x25;
		public const int LANG_FAEROESE                  = 0x38;
		public const int LANG_FARSI                     = 0x29;
		public const int LANG_FINNISH                   = 0x0b;
		public const int LANG_FRENCH                    = 0x0c;
		public const int LANG_GALICIAN                  = 0x56;
		public const int LANG_GEORGIAN                  = 0x37;
		public const int LANG_GERMAN                    = 0x07;
		public const int LANG_GREEK                     = 0x08;
		public const int LANG_GUJARATI                  = 0x47;
		public const int LANG_HEBREW                    = 0x0d;
		public const int LANG_HINDI                     = 0x39;
		public const int LANG_HUNGARIAN                 = 0x0e;
		public const int LANG_ICELANDIC                 = 0x0f;
		public const int LANG_INDONESIAN                = 0x21;
		public const int LANG_ITALIAN                   = 0x10;
		/// <summary>
		/// This is the one primary ID that sets the Asian flag in SetLocalization on its own, with
		/// no sub-language test.
		/// </summary>
		public const int LANG_JAPANESE                  = 0x11;
		public const int LANG_KANNADA                   = 0x4b;
		public const int LANG_KASHMIRI                  = 0x60;
		public const int LANG_KAZAK                     = 0x3f;
		public const int LANG_KONKANI                   = 0x57;
		public const int LANG_KOREAN                    = 0x12;
		public const int LANG_KYRGYZ                    = 0x40;
		public const int LANG_LATVIAN                   = 0x26;
		public const int LANG_LITHUANIAN                = 0x27;
		public const int LANG_MACEDONIAN                = 0x2f;   // the Former Yugoslav Republic of Macedonia
		public const int LANG_MALAY                     = 0x3e;
		public const int LANG_MALAYALAM                 = 0x4c;
		public const int LANG_MANIPURI                  = 0x58;
		public const int LANG_MARATHI                   = 0x4e;
		public const int LANG_MONGOLIAN                 = 0x50;
		public const int LANG_NEPALI                    = 0x61;
		public const int LANG_NORWEGIAN                 = 0x14;
		public const int LANG_ORIYA                     = 0x48;
		public const int LANG_POLISH                    = 0x15;
		public const int LANG_PORTUGUESE                = 0x16;
		public const int LANG_PUNJABI                   = 0x46;
		public const int LANG_ROMANIAN                  = 0x18;
		public const int LANG_RUSSIAN                   = 0x19;
		public const int LANG_SANSKRIT                  = 0x4f;
		public const int LANG_SERBIAN                   = 0x1a;
		public const int LANG_SINDHI                    = 0x59;
		public const int LANG_SLOVAK                    = 0x1b;
		public const int LANG_SLOVENIAN                 = 0x24;
		public const int LANG_SPANISH                   = 0x0a;
		public const int LANG_SWAHILI                   = 0x41;
		public const int LANG_SWEDISH                   = 0x1d;
		public const int LANG_SYRIAC                    = 0x5a;   
		public const int LANG_TAMIL                     = 0x49;
		public const int LANG_TATAR                     = 0x44;
		public const int LANG_TELUGU                    = 0x4a;
		public const int LANG_THAI                      = 0x1e;
		public const int LANG_TURKISH                   = 0x1f;
		public const int LANG_UKRAINIAN                 = 0x22;
		public const int LANG_URDU                      = 0x20;
		public const int LANG_UZBEK                     = 0x43;
		public const int LANG_VIETNAMESE                = 0x2a;

		// Sub-language
		public const int SUBLANG_CHINESE_TRADITIONAL     = 0x01;  // Chinese (Taiwan Region) 
		/// <summary>
		/// Sub-language IDs are the bits above the primary ID and mean something only together with
		/// a primary ID. LCID 0x0804 gives sub-language 2 here and primary 4 (LANG_CHINESE).
		/// </summary>
		public const int SUBLANG_CHINESE_SIMPLIFIED      = 0x02;  // Chinese (PRC) 
		/// <summary>
		/// LCID 0x0C04 splits into primary 4 and sub-language 3, which SetLocalization treats as
		/// Asian.
		/// </summary>
		public const int SUBLANG_CHINESE_HONGKONG        = 0x03;  // Chinese (Hong Kong S.A.R., P.R.C.) 
		/// <summary>
		/// LCID 0x1004 splits into primary 4 and sub-language 4. SetLocalization has no case for
		/// this value.
		/// </summary>
		public const int SUBLANG_CHINESE_SINGAPORE       = 0x04;  // Chinese (Singapore) 
		public const int SUBLANG_CHINESE_MACAU           = 0x05;  // Chinese (Macau S.A.R.) 

		/// <summary>
		/// This has the same value, 0x03, as SUBLANG_CHINESE_HONGKONG. A sub-language check must
		/// therefore test the primary ID first, as SetLocalization does with its nested switch.
		/// </summary>
		public const int SUBLANG_FRENCH_CANADIAN         = 0x03;  // French (Canada)

		// Primary and sub-language IDs as enums, for callers that switch on them.
		public enum Languages : ushort { Chinese = LANG_CHINESE, Japanese = LANG_JAPANESE }
		/// <summary>
		/// Both enums are backed by ushort, so an int from PRIMARYLANGID or SUBLANGID needs an
		/// explicit cast. Only SCHinese (0x02) is defined, so casting any other sub-language gives
		/// an unnamed enum value rather than an error.
		/// </summary>
		public enum SubLanguages : ushort { SCHinese = SUBLANG_CHINESE_SIMPLIFIED }

		/// <summary>
		/// Being private, the constructor stops code outside this class from creating instances, so
		/// they go through GetInstance.
		/// </summary>
		private Locale()
		{
		}

		/// <summary>
		/// Creates the instance on the first call and returns that same object on every later call.
		/// Creating it does not call SetLocalization, so the culture stays null and IsAsianLocale
		/// returns false until SetLocalization runs.
		/// </summary>
		public static Locale GetInstance()
		{
			if(m_Instance == null)
			{
				m_Instance = new Locale();
			}

			return m_Instance;
		}

		/// <summary>
		/// Returns the flag left by the most recent SetLocalization call. Before any call it is
		/// false, because the field defaults to false and the constructor does not touch it.
		/// </summary>
		public bool IsAsianLocale()
		{
			return m_bIsAsianLocale;
		}
  
		/// <summary>
		/// The cast to ushort keeps the low 16 bits of the LCID, dropping any sort ID above them.
		/// The 0x3ff mask then keeps the low 10 bits. Example: 0x0804 (2052) gives 2052 &amp; 1023
		/// = 4, which is LANG_CHINESE. 0x00020804 also gives 4, because the cast drops the 0x20000.
		/// </summary>
		public static int PRIMARYLANGID(int lgid) 
		{ 
			return ((int)(ushort)(lgid)) & 0x3ff;
		}

		/// <summary>
		/// After the ushort cast, shifting right by 10 leaves the top 6 bits, so the result is
		/// between 0 and 63. Examples: 0x0804 &gt;&gt; 10 = 2, 0x0C04 &gt;&gt; 10 = 3 and 0x1404
		/// &gt;&gt; 10 = 5.
		/// </summary>
		public static int SUBLANGID(int lgid) 
		{ 
			return ((int)(ushort)(lgid)) >> 10;
		}

		/// <summary>
		/// Stores the culture, calls LoadStrings, then derives the Asian flag from the culture's
		/// LCID. curCulture is passed by ref, so LoadStrings may replace it. If it does, m_Culture
		/// keeps the culture passed in, while the switch below tests the culture left after the
		/// call.
		/// </summary>
		public void SetLocalization(System.Globalization.CultureInfo curCulture)
		{
			m_Culture = curCulture;
			// The resource base name and typeof(Locale) are the same on every call; only
			// curCulture varies between calls.
			LoadStrings("EldeVel.Localization.English", typeof(Locale), ref curCulture);
			// Reset first so that a later call with a non-Asian culture clears a flag left true by
			// an earlier Japanese or Chinese culture.
			m_bIsAsianLocale=false;
			//Look for Asian locales (CJK)
			switch (PRIMARYLANGID(curCulture.LCID))
			{	// from winnt.h
				// Any Japanese LCID counts, whatever its sub-language bits are.
				case (Locale.LANG_JAPANESE):
					m_bIsAsianLocale=true;
					break;
				case (Locale.LANG_CHINESE):
					// Singapore and Macau sub-languages are not listed here, so they fall through
					// and the flag stays false.
					switch (SUBLANGID(curCulture.LCID))
					{
						// Worked example: LCID 0x0C04 gives primary 4, sub-language 3, so the flag
						// becomes true. LCID 0x1404 gives primary 4, sub-language 5, so no inner
						// case matches.
						case (Locale.SUBLANG_CHINESE_SIMPLIFIED)://simplified in winnt.h
						case (Locale.SUBLANG_CHINESE_TRADITIONAL)://traditional in winnt.h
						case (Locale.SUBLANG_CHINESE_HONGKONG)://hong kong in winnt.h
							m_bIsAsianLocale=true;
							break;
					}
					break;
				// Every other primary ID leaves the flag false. That includes LANG_KOREAN and all
				// other constants declared above.
				default:
					break;
			}
		}

		/// <summary>
		/// Being static, this reads the thread's CurrentCulture, not the culture given to
		/// SetLocalization. It is true only when IsResourceExist is true and that culture's
		/// TextInfo.IsRightToLeft is true. Because &amp;&amp; short-circuits, CurrentCulture is not
		/// read at all while IsResourceExist is false. Nothing is cached, so each read reflects the
		/// current values.
		/// </summary>
		public static bool IsRightToLeft
		{
			get 
			{
				return	IsResourceExist
					&&	System.Globalization.CultureInfo.CurrentCulture.TextInfo.IsRightToLeft;
			}
		}

		/// <summary>
		/// Rejects null, empty, and any text whose lowercase form starts with "shortcut_", so
		/// "Shortcut_CtrlS" and "SHORTCUT_DEL" both count as no text. Anything else is accepted,
		/// including whitespace only. ToLower uses the current culture.
		/// </summary>
		private bool IsValidShortcut(string localizedShortcut)
		{
			return (!string.IsNullOrEmpty(localizedShortcut) 
				&& !localizedShortcut.ToLower().StartsWith("shortcut_"));
		}

		/// <summary>
		/// Returns the display text for a shortcut key. It returns null when the key has no entry
		/// here or when its text fails IsValidShortcut. This is an instance method, but every
		/// string it returns comes from the static Shortcut_ fields.
		/// </summary>
		public string GetLocalizedShortCut(Keys shortcut)
		{
			// Keys keeps modifiers in its high bits. Masking with Keys.KeyCode leaves only the
			// key, so Ctrl+S (Control | S) becomes S. The full value stays in shortcut for the
			// Control test below.
			Keys keyCode = shortcut & Keys.KeyCode;

			// The function and navigation keys are matched on keyCode alone, so any modifiers are
			// ignored; Shift+Delete still returns Shortcut_Del. If F1 has no valid text, it falls
			// past the letter tests and ends at null.
			if (keyCode == Keys.F1 && this.IsValidShortcut(Shortcut_F1))
				return Shortcut_F1;
			if (keyCode == Keys.F12 && this.IsValidShortcut(Shortcut_F12))
				return Shortcut_F12;
			if (keyCode == Keys.Next && this.IsValidShortcut(Shortcut_PageDown))
				return Shortcut_PageDown;
			if (keyCode == Keys.Prior && this.IsValidShortcut(Shortcut_PageUp))
				return Shortcut_PageUp;
			if (keyCode == Keys.Delete && this.IsValidShortcut(Shortcut_Del))
				return Shortcut_Del;

			// Letters match only when the Control bit is set. Shift and Alt are not tested, so
			// Ctrl+Shift+Z returns Shortcut_CtrlZ, while a plain Z returns null.
			if ((shortcut & Keys.Control) != 0)
			{
				if (keyCode == Keys.C && this.IsValidShortcut(Shortcut_CtrlC))
					return Shortcut_CtrlC;
				if (keyCode == Keys.G && this.IsValidShortcut(Shortcut_CtrlG))
					return Shortcut_CtrlG;
				if (keyCode == Keys.N && this.IsValidShortcut(Shortcut_CtrlN))
					return Shortcut_CtrlN;
				if (keyCode == Keys.O && this.IsValidShortcut(Shortcut_CtrlO))
					return Shortcut_CtrlO;
				if (keyCode == Keys.P && this.IsValidShortcut(Shortcut_CtrlP))
					return Shortcut_CtrlP;
				if (keyCode == Keys.S && this.IsValidShortcut(Shortcut_CtrlS))
					return Shortcut_CtrlS;
				if (keyCode == Keys.U && this.IsValidShortcut(Shortcut_CtrlU))
					return Shortcut_CtrlU;
				if (keyCode == Keys.V && this.IsValidShortcut(Shortcut_CtrlV))
					return Shortcut_CtrlV;
				if (keyCode == Keys.X && this.IsValidShortcut(Shortcut_CtrlX))
					return Shortcut_CtrlX;
				if (keyCode == Keys.Y && this.IsValidShortcut(Shortcut_CtrlY))
					return Shortcut_CtrlY;
				if (keyCode == Keys.Z && this.IsValidShortcut(Shortcut_CtrlZ))
					return Shortcut_CtrlZ;
			}

			// Reached when no key matched or the matching text was rejected. There is no fallback,
			// so callers must handle null.
			return null;
		}

		/// <summary>
		/// Strips access-key markers from menu text but keeps literal ampersands; null comes back
		/// as null. It drops any whole "(&amp;X)" group, hides "&amp;&amp;" behind a placeholder,
		/// deletes the remaining single ampersands, and turns the placeholder back into one
		/// ampersand. Example: "Save &amp;&amp; E&amp;xit" becomes "Save @@@ E&amp;xit", then "Save
		/// @@@ Exit", then "Save &amp; Exit".
		/// </summary>
		public static string RemoveAmps(string inputStr)
		{
			string outputStr = inputStr;
			if (inputStr != null)
			{
				// Matches an opening parenthesis, optional whitespace, an ampersand, exactly one
				// non-whitespace character, optional whitespace and a closing parenthesis. So
				// "Open(&O)" becomes "Open". "(&Fi)" does not match, because two characters follow
				// the ampersand.
				Regex rx = new Regex(@"\(\s*&\S\s*\)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
				// Replace with no match would return the text unchanged, so the IsMatch check only
				// saves work.
				if ( rx.IsMatch(inputStr) )
				{
					outputStr = rx.Replace(outputStr, "");
				}
				// Order matters here: pairs must be hidden before single ampersands are deleted,
				// or "&&" would vanish completely. Three in a row, "&&&", become "@@@&", then
				// "@@@", then "&".
				outputStr = outputStr.Replace("&&", "@@@");
				// Any ampersand still present at this point is a single access-key marker, because
				// pairs are already hidden.
				outputStr = outputStr.Replace("&", "");
				outputStr = outputStr.Replace("@@@", "&");
			}
			return outputStr;
		}

		/// <summary>
		/// Removes access keys with RemoveAmps, then doubles every remaining ampersand, so WinForms
		/// shows each one literally and underlines nothing. Example: "&amp;Save &amp;&amp; Exit"
		/// becomes "Save &amp; Exit" and then "Save &amp;&amp; Exit". "File(&amp;F)" becomes
		/// "File". Null passes through as null.
		/// </summary>
		public static string RemoveAccelerationKeys(string inputStr)
		{
			string outputStr = Locale.RemoveAmps(inputStr);
			if (outputStr != null)
				outputStr = outputStr.Replace("&", "&&");
			return outputStr;
		}

		/// <summary>
		/// Converts ampersand access keys to WPF's underscore form. "(&amp;F)" becomes "(_F)" with
		/// its whitespace kept, any other single ampersand becomes an underscore, and "&amp;&amp;"
		/// becomes one ampersand. A last step then doubles every ampersand. Example: "&amp;Save
		/// &amp;&amp; Exit" becomes "_Save @@@ Exit", then "_Save &amp; Exit", then "_Save
		/// &amp;&amp; Exit".
		/// </summary>
		public static string FixWPFAccelerationKeys(string inputStr)
		{
			string outputStr = inputStr;
			if (inputStr != null)
			{
				Regex rx = new Regex(@"\(\s*&\S\s*\)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
				if ( rx.IsMatch(inputStr) )
				{
					// This pattern has the same shape as rx, plus two named groups. The groups
					// keep the parenthesis, whitespace and key character, and only the ampersand
					// between them is replaced. So "( &F )" becomes "( _F )", at every match in
					// the string.
					outputStr = System.Text.RegularExpressions.Regex.Replace(outputStr, @"(?<open_par>\(\s*)&(?<close_par>\S\s*\))", "${open_par}" + "_" + "${close_par}");
				}
				outputStr = outputStr.Replace("&&", "@@@");
				// Single ampersands become WPF access-key underscores, so "&Open" becomes "_Open".
				outputStr = outputStr.Replace("&", "_");
				outputStr = outputStr.Replace("@@@", "&");
			}
			// outputStr is null only when inputStr was null, so this guard just passes null
			// through. For any other input, every ampersand restored from the placeholder is
			// doubled here.
			if (outputStr != null)
				outputStr = outputStr.Replace("&", "&&");
			return outputStr;
		}

		/// <summary>
		/// Holds the instance created by GetInstance; it stays null until the first call.
		/// </summary>
		protected static Locale m_Instance = null;
		/// <summary>
		/// Starts false, which keeps IsRightToLeft false whatever the culture. Being internal, it
		/// can be changed only from code in this assembly.
		/// </summary>
		internal static bool IsResourceExist = false;

		/// <summary>
		/// The culture last passed to SetLocalization, saved before LoadStrings can replace the
		/// argument. It is null until the first call.
		/// </summary>
		private System.Globalization.CultureInfo m_Culture;
		/// <summary>
		/// Only SetLocalization writes this: it sets false, then true for Japanese or Chinese
		/// sub-languages 1 to 3. IsAsianLocale reads it.
		/// </summary>
		private bool m_bIsAsianLocale;

		// File commands
		public static string File = null;
		/// <summary>
		/// Every text field in this class is public and static, so one assignment changes the text
		/// for every reader and every instance. Each starts as null, so code that reads one before
		/// it is assigned gets null and must cope with it.
		/// </summary>
		public static string New = null;
		public static string Open = null;
		public static string Save = null;
		public static string SaveAs = null;
		public static string Export = null;
		public static string Image = null;
		public static string HTML = null;
		public static string PrintPreview = null;
		public static string Print = null;
		public static string Setting = null;
		public static string Information = null;
		public static string ExportImage = null;
		public static string SettingFile = null;
		public static string Exit = null;

		// Edit commands
		public static string Edit = null;
		public static string Undo = null;
		public static string Redo = null;
		public static string Cut = null;
		public static string Copy = null;
		public static string Paste = null;
		public static string Delete = null;
		public static string SelectAll = null;
		public static string TextEdit = null;
		public static string DisplayAllShade = null;
		public static string UnlockAll = null;

		//insert
		public static string Insert = null;
		public static string PictureFile = null;

		//add page 
		public static string Page = null;
		public static string AddNewPage = null;
		public static string AddCopyPage = null;
		public static string ClearPage = null;
		public static string DeleteCurrentPage = null;
		public static string GoToNextPage = null;
		public static string GoToPreviousPage = null;
		public static string View = null;
		public static string PageSorter = null;
		public static string Gallery = null;
		public static string Attachments = null;
		public static string ViewToolbar = null;
		public static string FileEditToolbar = null;
		public static string PageToolbar = null;
		public static string ToolToolbar = null;
		public static string ZoomToolbar = null;
		public static string CaptureScreenToolbar = null;
		public static string SpotLightTool = null;
		public static string MagnifierTool = null;
		public static string ScreenShadeTool = null;
		public static string ScreenKeyboard = null;
		public static string FullScreen = null;

		//zoom
		public static string Zoom = null;
		/// <summary>
		/// The zoom names carry percentages, but the text shown is whatever string is assigned;
		/// nothing in this class ties Percent50 to the number 50.
		/// </summary>
		public static string Percent50 = null;
		public static string Percent75 = null;
		public static string Percent100 = null;
		public static string Percent125 = null;
		public static string Percent150 = null;
		public static string Percent200 = null;
		public static string Percent300 = null;
		public static string EntirePage = null;
		public static string PageWidth = null;
		public static string SinglePageDisplay = null;
		public static string DualPageDisplay = null;
		public static string ClampPage = null;

		//window
		public static string IconSetting = null;
		public static string Format = null;
		public static string SetItemProperties = null;
		public static string Group = null;
		public static string Ungroup = null;
		public static string Flip = null;
		public static string RightLeft = null;
		public static string UpDown = null;
		public static string Order = null;
		public static string BringToFront = null;
		public static string SendToBack = null;
		public static string BringToForward = null;
		public static string SendBackward = null;
		public static string Lock = null;
		public static string LockInPlace = null;
		public static string Unlock = null;
		public static string AllowMove = null;
		public static string AllowMoveAndRotate = null;

		// Shade
		public static string ShadeColor = null;
		public static string Shade = null;
		public static string Off = null;
		public static string OnS = null;
		public static string OnU = null;
		public static string Link = null;

		// Tool
		public static string Tool = null;
		public static string Select = null;
		public static string InfiniteClonerSelect = null;
		public static string FancyPen = null;
		public static string FancyPenPattern = null;
		public static string BlackMarker = null;
		public static string RedMarker = null;
		public static string BlueMarker = null;
		public static string GreenMarker = null;
		public static string Highlighter = null;
		public static string YellowHighlighter = null;
		public static string GreenHighlighter = null;
		public static string PinkHighlighter = null;
		public static string CustomizeBlack = null;
		public static string CustomizeRed = null;
		public static string CustomizeBlue = null;
		public static string CustomizeGreen = null;
		public static string CustomizeFancy = null;
		public static string CustomizeHigh = null;
		public static string Eraser = null;
		public static string EraserRadius = null;
		public static string Line = null;
		public static string CustomizeLines = null;
		public static string Shapes = null;
		public static string ShapeRecognition = null;
		public static string TextRecognition = null;
		public static string CustomizeShapes = null;
		
		public static string TextTool = null;
		public static string CustomizeText = null;
		public static string ZoomIn = null;
		public static string ZoomOut = null;
		public static string Help = null;
		public static string HelpTopics = null;
		public static string HelpDownload = null;
		public static string About = null;

		// Launcher
		public static string TTVotingSystem = null;
		public static string TTConferenceSystem = null;

		//eb2k
		public static string TTApplicationLauncher = null;
		//eldeVel
		public static string WarningTitle = null;
		public static string WarningPictureText = null;
		//message box
		public static string FatalUnrecoverable = null;
		public static string FatalOutOfMemory = null;
		public static string PleaseSelectFolder = null;
		//cloner
		public static string Cloner = null;
		public static string SmallScreen = null;

		//toolbar groupbox
		public static string Gnewfolder = null;
		public static string Grename = null;
		public static string Gaddcont = null;
		public static string Ginsertelite = null;
		public static string PopupTool = null;

		public static string WantSave = null;
		public static string WantSaveTo = null;		//file dialogs
		public static string SelectFileToSave = null;
		public static string SelectFileToOpen = null;
		public static string Ttypeeldevel = null;
		public static string Ttypeeldevel_forsave = null;
		public static string Ttypeipb = null;
		public static string Ttypedrawingtool = null;
		public static string Ttypeall = null;
		public static string RecAvitype = null;		//toolbal button
		public static string OutlineColor = null;
		public static string BackColor = null;
		public static string Transparency = null;
		public static string LineThickness = null;
		public static string LineStyle = null;
		public static string LineStart = null;
		public static string LineEnd = null;
		public static string Cancel = null;	//popup
		public static string ObjectProperties = null;
		public static string SelectionProperties = null;
		public static string ResetAll = null;		//popup_pencolor
		public static string WantDelete = null;
		public static string PageProperties = null;
		public static string Color = null;	
		public static string PageSize = null;	
		public static string WidthOfPage = null;	
		public static string HeightOfPage = null;
		public static string FileIsNoExist = null;
		public static string SelectPage = null; // MessageBox caption		
		public static string PasteLink = null;
		public static string WebPage = null;
		public static string PageInThisFile = null;
		public static string ComputerFile = null;
		public static string CurrentAttachments = null;
		public static string DeleteLink = null;
		public static string Preview = null;
		public static string Name = null;
		public static string Note = null;
		public static string Bytes = null;
		public static string Address = null;
		public static string Nwebhint = null;
		public static string Nshortcutattach = null;
		public static string PasteAs = null;
		public static string FileCopy = null;
		public static string FileShortcut = null;
		public static string Brawse = null;
		public static string WindowsShiftDown = null;	
		public static string Recognize = null;
		public static string RecognizeLang = null;
		public static string InsertFileCopy = null;
		public static string InsertShortcut = null;
		public static string InsertHyperlink = null;
		public static string URL = null;
		public static string Hname = null;
		public static string FileSettings = null;
		public static string CreateRecoveryFile = null;
		public static string SaveRecoveryInformationAutomaticallyEvery = null;
		public static string DontShowThisMessageNextTime = null;
		public static string LinkManyFiles = null;

		//export to image form
		public static string Ok = null;
		public static string PDF = null;
		public static string FExportPDF = null;
		public static string FExportImage = null;
		public static string FExportRange = null;
		public static string FAllPages = null;
		public static string Fpages = null;
		public static string Ffrom = null;
		public static string Fto = null;
		public static string FImageInformation = null;
		public static string Fquality = null;
		public static string FpageScale = null;
		public static string FImageSize = null;
		public static string Fsetup = null;
		public static string FExportImageSetup = null;
		public static string FImageFormat = null;
		public static string Fdefault = null;
		public static string Fpercent = null;
		public static string FW = null;
		public static string FH = null;
		public static string FConstrainProportional = null;
		public static string FPageSize = null;
		public static string FTiffComp = null;

		//export to html form
		public static string Fexportexistadd = null;
		public static string Fexportexistrepmany = null;
		public static string Fexportexistrepone = null;
		public static string Fhtmlexistdir = null;
		public static string Fhtmlexist = null;
		public static string Ftitle = null;
		public static string Fcomments = null;
		public static string Fauthor = null;
		public static string FhtmlExport = null;
		public static string Fhtmlfile = null;
		public static string Fhtmlindexfile = null;
		public static string Fhtmlbrowse = null;
		public static string fhtmlcolors = null;
		public static string fhtmlbackground = null;
		public static string fhtmltext = null;
		public static string fhtmltablelabels = null;
		public static string fhtmltableitems = null;
		public static string fhtmlexcont = null;
		public static string fhtmlallpages = null;
		public static string fhtmlpages = null;
		public static string fhtmlpageimage = null;
		public static string fhtmlthumbimage = null;
		public static string Fhcnextpage = null;
		public static string Fhcindex = null;
		public static string Fhcprevpage = null;
		public static string Fhcsummury = null;
		public static string Fhcpage = null;

		//errors
		public static string Ninvalidext = null;
		public static string DoesNotExist = null;
		public static string Ninvalidformat = null;
		public static string Nfolderaccessden = null;
		public static string Nnotrecover1 = null;
		public static string Ninvalidurl = null;
		public static string Neliteversion = null;
		public static string Ncopyrights = null;
		public static string NAboutTitle = null;
		public static string Ntitleerror = null;

		//file dialogs
		public static string Ttypeif_bmp = null;
		public static string Ttypeif_jpg = null;
		public static string Ttypeif_tiff = null;
		public static string Ttypeif_png = null;
		public static string Ttypeif_gif = null;
		public static string Ttypeif_pdf = null;
		public static string Tpfimages = null;
		public static string Tpfwmf = null;
		public static string Tpfemf = null;

		public static string Tinftitle = null;
		public static string Tinfcomments = null;
		public static string Tinfauthor = null;
		public static string Tinftitlename = null;

		public static string Tfsname = null;
		public static string  Tfstoolbar = null;
		public static string Ffailopen = null;
		public static string Ffailsave = null;
		
		public static string PnsPasteFailed = null;
		public static string Fill = null;
		public static string NoColor = null;
		public static string Font = null;
		public static string FirstPage = null;
		public static string LastPage = null;
		public static string NextPage = null;
		public static string PreviousPage = null;
		public static string PageTitles = null;
		public static string LinkedPageIsNotFound = null;
		public static string LinkedFileIsNotFound = null;
		public static string LinkedPageWarning = null;

		public static string SuchNameAlreadyExist = null;
		public static string WDeleteAttachment = null;

		//icon setting
		public static string BIconSetting = null;
		public static string ButtonName = null;
		public static string Size = null;
		public static string ISLarge = null;
		public static string ISSmall = null;
		public static string Display = null;
		public static string NoDisplay = null;

		//page sorter
		public static string spPageSorter = null;
		//message box
		public static string Adobeerror = null;
		public static string Ffailfulldisk = null;
		public static string FfailsaveMemory = null;
		public static string PEBSize2GB = null;
		public static string Options = null;

		//gallery groups
		public static string Gallery_Animal = null;
		public static string Gallery_Animal_general = null;
		public static string Gallery_Minibeats = null;
		public static string Gallery_Building = null;
		public static string Gallery_Character = null;
		public static string Gallery_Equipment = null;
		public static string Gallery_Figure = null;
		public static string Gallery_Food = null;
		public static string Gallery_Map = null;
		public static string Gallery_Music = null;
		public static string Gallery_Plant = null;
		public static string Gallery_Schedule = null;
		public static string Gallery_Science = null;
		public static string Gallery_SpecialOccasion = null;
		public static string Gallery_Sport = null;
		public static string Gallery_Stationary = null;
		public static string Gallery_Transport = null;
		public static string Gallery_Backgrounds = null;
		public static string Gallery_Movies = null;
		public static string Gallery_Sounds = null;
		public static string Gallery_Photos = null;

		public static string Gallery_Education = null;
		public static string Gallery_Anatomy = null;
		public static string Gallery_Botany = null;
		public static string Gallery_Zoology = null;
		public static string Gallery_Biology = null;
		public static string Gallery_Geography = null;
		public static string Gallery_Physics = null;
		public static string Gallery_History = null;
		public static string Gallery_MathematicsFigures = null;
		public static string Gallery_Chemistry = null;
		public static string Gallery_Animals = null;
		public static string Gallery_Mammals = null;
		public static string Gallery_Invertebrates = null;
		public static string Gallery_Birds = null;
		public static string Gallery_Fish = null;
		public static string Gallery_Flowers = null;
		public static string Gallery_LegendMaps = null;
		public static string Gallery_BlankMap = null;
		public static string Gallery_PhysicalMapsRus = null;
		public static string Gallery_PhysicalMapsEng = null;
		public static string Gallery_PoliticalMapsRus = null;
		public static string Gallery_PoliticalMapsEng = null;
		public static string Gallery_NationalFlags = null;
		public static string Gallery_America = null;
		public static string Gallery_Europe = null;
		public static string Gallery_Oceania = null;
		public static string Gallery_MiddleEast = null;
		public static string Gallery_Asia = null;
		public static string Gallery_Africa = null;
		public static string Gallery_People = null;
		public static string Gallery_Occupation = null;
		public static string Gallery_Portraits = null;
		public static string Gallery_FeelingActions = null;
		public static string Gallery_Nationality = null;
		public static string Gallery_SportsPE = null;
		public static string Gallery_FoodDrink = null;
		public static string Gallery_BackgroundsIcons = null;
		public static string Gallery_ComputerEquipment = null;
		public static string Gallery_ScienceEquipment = null;
		public static string Gallery_School = null;
		public static string Gallery_BuildingsFamousPlaces = null;
		public static string Gallery_CyrillicAlphabet = null;
		public static string Gallery_RomanAlphabet = null;
		public static string Gallery_Numbers = null;
		public static string Gallery_Clothes = null;
		public static string Gallery_PaperDolls = null;
		public static string Gallery_HumanEnvironment = null;
		public static string Gallery_Cooking = null;
		public static string Gallery_Park = null;
		public static string Gallery_Beach = null;
		public static string Gallery_Town = null;
		public static string Gallery_Mountains = null;
		public static string Gallery_Yard = null;
		public static string Gallery_HomePersonalPossessions = null;
		public static string Gallery_Farm = null;
		public static string Gallery_ToolsBuilding = null;
		public static string Gallery_Industry = null;
		public static string Gallery_Materials = null;
		public static string Gallery_Pets = null;
		public static string Gallery_Vehicle = null;
		public static string Gallery_RoadSign = null;
		public static string Gallery_Nature = null;
		public static string Gallery_Seasons = null;
		public static string Gallery_NaturalPhenomena = null;
		public static string Gallery_Weather = null;
		public static string Gallery_Planets = null;
		public static string Gallery_Constellations = null;
		public static string Gallery_Children = null;
		public static string Gallery_StoryCharacters = null;
		public static string Gallery_ToysGames = null;
		public static string Gallery_Clock = null;
		public static string Gallery_TimeAnalogClock = null;
		public static string Gallery_TimeDigitalClock = null;
		public static string Gallery_Flash = null;
		public static string Gallery_PrimarySchool = null;
		public static string Gallery_English = null;
		public static string Gallery_Mathematics = null;

		public static string DeletePageBackground = null;
		public static string AddBackgroundImage = null;
		public static string BackgroundImage = null;
		public static string TfsnameToolbar = null;

		public static string LineAngle = null;
		public static string LineAdjustableAngle = null;
		public static string LineFixedAngle = null;
		public static string ShapeAspectRatio = null;
		public static string ShapeFixedAspectRatio = null;
		public static string FadeLabelText = null;

		public static string MyContent = null;
		public static string Yes = null;
		public static string No = null;
		//media files
		public static string ShadeColorAsBackground = null;
		public static string Tpfmedia = null;
		public static string Tpfvideo = null;
		public static string Tpfvideoflash = null;
		public static string Tpfflash = null;
		public static string Tpfwmperror = null;
		public static string Tpfflasherror = null;
		public static string Tpfwmperroropen = null;
		public static string Tpfflasherroropen = null;
		public static string ErrorFreeSpace = null;
		public static string CopyMediaObject = null;
		public static string ApplyAllPages = null;
		public static string ApplyOnePage = null;
		public static string TpfPlay = null;
		public static string TpfPause = null;
		public static string TpfStop = null;
		public static string TpfBackward = null;
		public static string TpfForward = null;
		public static string TpfLoop = null;
		public static string TpfMediaContext = null;
		public static string Settings = null;
		public static string VideoSizeErr = null;
		public static string RecorderTitle = null;
		public static string SaveProgressTitle = null;
		public static string OpenProgressTitle = null;

		//cloner
		public static string Default = null;
		public static string Csall = null;
		public static string Cswindow = null;
		public static string Csrect = null;
		public static string Csnewpage = null;
		public static string Cschoosemonitor = null;
		public static string Csclicktotarget = null;
		public static string Cserror = null;
		//spotlight
		public static string SpotlightClick = null;
		public static string SpotlightSelectDisplay = null;
		public static string SpotlightErrorMessage = null;

		public static string ChooseDoubleClickMode = null;
		public static string DefaultMode = null;

		//link
		public static string OpenLink = null;
		public static string RfWillBeRestored = null;

		public static string EBProtectionString = null;
		public static string EliteSoftHelpFile = null;
		public static string EldeVelHelpFile = null;
		public static string PenMenuHelpFile = null;
		public static string StylusMenuHelpFile = null;

		public static string AVCEliteSoftHelpFile = null;
		public static string AVCEldeVelHelpFile = null;
		public static string AVCPenMenuHelpFile = null;
	  
		//
		// HContent Control
		//
		public static string TPChangeSizeFull = null;
		public static string TPChangeSizeNormal = null;
		public static string TPClose = null;

		//
		// PPT
		//
		public static string TPMouse = null;
		public static string PPTSaveAs = null;
		public static string EliteVeltetorSoftware = null;
		public static string EldeVel = null;
		public static string DTPowerPoint = null;

		public static string DTWrongColorDepth = null;
		public static string DisplaySettingsOfMenu = null;
		public static string ToolPaletteIconPattern = null;
		public static string ToolPalettePattern1 = null;
		public static string ToolPalettePattern2 = null;
		public static string SizeOfPenMenu = null;
		public static string SmallToolPaletteIcons = null;
		public static string BigToolPaletteIcons = null;
		public static string ToolPalettePenMenuStyle = null;
		public static string ToolPaletteFingerMenuStyle = null;

		public static string PPTCanNotRunMsg = null;
		public static string PPTCanNotRunFileMsg = null;
		public static string PPTThereIsNoSlidesMsg = null;
		public static string PPTFoundDrawingsFileMsg = null;
		public static string PPTNeedSaveDrawingsMsgTmpl = null;
		public static string PPTFileExistsMsgTmpl = null;
		public static string PPTCanNotSaveFileMsgTmpl = null;
		/// <summary>
		/// This has no initializer, but as a static string it still starts as null, like its
		/// neighbours.
		/// </summary>
		public static string PPTChooseAnotherFolderConfirmMsg;
		public static string FileNameMsgTmpl = null;
		public static string FolderNameMsgTmpl = null;

		public static string CaptureScreenConfirmDialogTitle = null;

		public static string PPTEraseAllMsg = null;
		public static string EraseAllMsg = null;
		public static string AllClear = null;
		public static string AllStrokesErasedMsg = null;

		/// <summary>
		/// Drawing Tool Application Command
		/// </summary>
		public static string DocCamera = null;
		public static string DrawingTool = null;
		public static string DTExpand = null;
		public static string DTShrink = null;
		public static string DTIconSize = null;
		public static string DTRedraw = null;
		public static string DTWhiteBackground = null;
		public static string Recorder = null;

		public static string DTArrow = null;
		public static string DTCapture = null;
		public static string DTPrevPage = null;
		public static string DTNextPage = null;
		public static string DTOpenFile = null;
		public static string DTSelected = null;
		public static string DTSetting = null;
		public static string DTPrint = null;
		public static string DTMarkerEraserSettings = null;
		public static string DTThicknessAndColor = null;
		public static string DTBlack = null;
		public static string DTRed = null;
		public static string DTBlue = null;
		public static string DTGreen = null;
		public static string DTPoint = null;
		public static string DTSameWidth = null;
		public static string DTClickToChangeColor = null;
		public static string DTTransparent = null;
		public static string DTEraserRadius = null;
		public static string DTApplyMarkerChangesTo = null;
		public static string DTAllStrokes = null;
		public static string DTNewStrokes = null;

		/// <summary>
		/// Text Recognition
		/// </summary>
		public static string TextRecogRecognizeLang = null;
		public static string TextRecogFont = null;

		/// <summary>
		/// TryTime Launcher
		/// </summary>
		public static string TTCalibrate = null;
		public static string TTOptionsMenu = null;
		public static string ElectronicPen = null;
		public static string StylusPen = null;
		public static string TTOptionsDialog = null;
		public static string TTCalibrateOnStartup = null;
		public static string TTDrawingToolCapture = null;
		public static string TTJpegQuality = null;
		public static string TTTiff = null;
		public static string TTTiffCompression = null;
		public static string TTAutosave = null;
		public static string TTSaveFolder = null;
		public static string TTBrowseSaveFolder = null;
		public static string TTFileFormat = null;
		public static string TTBitmap = null;
		public static string TTJpeg = null;
		public static string TTTiffWithExt = null;
		public static string TTExample = null;
		public static string TTDisplayVerification = null;
		public static string TTDrawingDataFile = null;
		public static string TTDrawingDataFileText = null;
		public static string TTBrowseDrawingDataFile = null;
		public static string TTDocumentCameraPath = null;
		public static string TTVotingSystemPath = null;
		public static string TTConferenceSystemPath = null;
		public static string TTBrowseDocumentCameraPath = null;
		public static string TTBrowseVotingSystemPath = null;
		public static string TTBrowseConferenceSystemPath = null;
		public static string TTPaletteTabPosition = null;
		public static string TTPaletteTabBothSides = null;
		public static string TTPaletteTabRight = null;
		public static string TTPaletteTabLeft = null;
		public static string TTAboutTitle = null;
		public static string TTCopyright = null;

		public static string EldevelExeDoesntExist = null;


		// Shortcut Strings

		public static string Shortcut_CtrlN = null;
		/// <summary>
		/// GetLocalizedShortCut reads these. Each Shortcut_Ctrl letter maps to that letter with
		/// Control, Shortcut_PageDown to Keys.Next, Shortcut_PageUp to Keys.Prior, and Shortcut_Del
		/// to Delete. A value that is null, empty, or starts with "shortcut_" in any case makes
		/// that lookup return null.
		/// </summary>
		public static string Shortcut_CtrlO = null;
		public static string Shortcut_CtrlS = null;
		public static string Shortcut_F1 = null;
		public static string Shortcut_F12 = null;
		public static string Shortcut_CtrlP = null;
		public static string Shortcut_CtrlZ = null;
		public static string Shortcut_CtrlY = null;
		public static string Shortcut_CtrlX = null;
		public static string Shortcut_CtrlC = null;
		public static string Shortcut_CtrlV = null;
		public static string Shortcut_Del = null;
		public static string Shortcut_PageDown = null;
		public static string Shortcut_PageUp = null;
		public static string Shortcut_CtrlG = null;
		public static string Shortcut_CtrlU = null;

		public static string WhiteBackgroundRewriteConfirmMsg = null;
		public static string WhiteBackgroundExitConfirmMsg = null;

		/// <summary>
		/// Color Picker
		/// </summary>
		public static string ColorPickerTitle = null;
		public static string ColorPickerDefaultColors = null;
		public static string ColorPickerMoreColors = null;
		public static string ColorPickerPreview = null;
		public static string ColorPickerR = null;
		public static string ColorPickerG = null;
		public static string ColorPickerB = null;
		public static string ColorPickerH = null;
		public static string ColorPickerS = null;
		public static string ColorPickerL = null;
		public static string ColorPickerShowAdvanced = null;
		public static string ColorPickerHex = null;
	}
}
