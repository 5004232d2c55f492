/*
 * Holds the tool's user-interface text as public static string fields, which
 * ResourceLoader.LoadStrings fills by reflection by matching each field name to a resx entry of
 * the same name. A caller gets the shared instance through GetInstance and calls SetLocalization
 * with the wanted culture. That call loads the strings, then records whether the culture actually
 * loaded is Japanese or one of three Chinese variants. A string with no translation keeps its own
 * field name, and GetLocalizedShortCut relies on this to spot missing shortcut labels. The static
 * helpers split an LCID into its primary and sublanguage parts and strip WinForms accelerator
 * ampersands from menu text.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace ToolLocalizationCS
{
    public class Locale : ResourceLoader
    {
        /// <summary>
        /// Primary language identifiers, compared against PRIMARYLANGID of an LCID, which is its
        /// low ten bits; for example, LANG_JAPANESE 17 is 0x11, taken from ja-JP's 0x0411.
        /// LoadStrings skips these because it only assigns string fields.
        /// </summary>
        public const int LANG_AFRIKAANS = 54;
        public const int LANG_ALBANIAN = 28;
        public const int LANG_ARABIC = 1;
        public const int LANG_ARMENIAN = 43;
        public const int LANG_ASSAMESE = 77;
        public const int LANG_AZERI = 44;
        public const int LANG_BASQUE = 45;
        public const int LANG_BELARUSIAN = 35;
        public const int LANG_BENGALI = 69;
        public const int LANG_BULGARIAN = 2;
        public const int LANG_CATALAN = 3;
        public const int LANG_CHINESE = 4;
        /// <summary>
        /// LANG_CROATIAN and LANG_SERBIAN share the value 26, so a primary-language test alone
        /// cannot tell them apart.
        /// </summary>
        public const int LANG_CROATIAN = 26;
        public const int LANG_CZECH = 5;
        public const int LANG_DANISH = 6;
        public const int LANG_DIVEHI = 101;
        public const int LANG_DUTCH = 19;
        public const int LANG_ENGLISH = 9;
        public const int LANG_ESTONIAN = 37;
        public const int LANG_FAEROESE = 56;
        public const int LANG_FARSI = 41;
        public const int LANG_FINNISH = 11;
        public const int LANG_FRENCH = 12;
        public const int LANG_GALICIAN = 86;
        public const int LANG_GEORGIAN = 55;
        public const int LANG_GERMAN = 7;
        public const int LANG_GREEK = 8;
        public const int LANG_GUJARATI = 71;
        public const int LANG_HEBREW = 13;
        public const int LANG_HINDI = 57;
        public const int LANG_HUNGARIAN = 14;
        public const int LANG_ICELANDIC = 15;
        public const int LANG_INDONESIAN = 33;
        public const int LANG_ITALIAN = 16;
        public const int LANG_JAPANESE = 17;
        public const int LANG_KANNADA = 75;
        public const int LANG_KASHMIRI = 96;
        public const int LANG_KAZAK = 63;
        public const int LANG_KONKANI = 87;
        public const int LANG_KOREAN = 18;
        public const int LANG_KYRGYZ = 64;
        public const int LANG_LATVIAN = 38;
        public const int LANG_LITHUANIAN = 39;
        public const int LANG_MACEDONIAN = 47;
        public const int LANG_MALAY = 62;
        public const int LANG_MALAYALAM = 76;
        public const int LANG_MANIPURI = 88;
        public const int LANG_MARATHI = 78;
        public const int LANG_MONGOLIAN = 80;
        public const int LANG_NEPALI = 97;
        public const int LANG_NORWEGIAN = 20;
        public const int LANG_ORIYA = 72;
        public const int LANG_POLISH = 21;
        public const int LANG_PORTUGUESE = 22;
        public const int LANG_PUNJABI = 70;
        public const int LANG_ROMANIAN = 24;
        public const int LANG_RUSSIAN = 25;
        public const int LANG_SANSKRIT = 79;
        public const int LANG_SERBIAN = 26;
        public const int LANG_SINDHI = 89;
        public const int LANG_SLOVAK = 27;
        public const int LANG_SLOVENIAN = 36;
        public const int LANG_SPANISH = 10;
        public const int LANG_SWAHILI = 65;
        public const int LANG_SWEDISH = 29;
        public const int LANG_SYRIAC = 90;
        public const int LANG_TAMIL = 73;
        public const int LANG_TATAR = 68;
        public const int LANG_TELUGU = 74;
        public const int LANG_THAI = 30;
        public const int LANG_TURKISH = 31;
        public const int LANG_UKRAINIAN = 34;
        public const int LANG_URDU = 32;
        public const int LANG_UZBEK = 67;
        public const int LANG_VIETNAMESE = 42;
        /// <summary>
        /// Sublanguage identifiers, compared against SUBLANGID (bits 10 to 15 of an LCID). They
        /// only have meaning together with their primary language, which is why
        /// SUBLANG_CHINESE_HONGKONG and SUBLANG_FRENCH_CANADIAN can both be 0x03.
        /// </summary>
        public const int SUBLANG_CHINESE_TRADITIONAL = 0x01;    // Chinese (Taiwan)
        public const int SUBLANG_CHINESE_SIMPLIFIED = 0x02;     // Chinese (PR China)
        public const int SUBLANG_CHINESE_HONGKONG = 0x03;       // Chinese (Hong Kong S.A.R.)
        public const int SUBLANG_CHINESE_SINGAPORE = 0x04;      // Chinese (Singapore)
        public const int SUBLANG_CHINESE_MACAU = 0x05;          // Chinese (Macau S.A.R.)
        public const int SUBLANG_FRENCH_CANADIAN = 0x03;        // French (Canada)

        /// <summary>
        /// Holds the single object returned by GetInstance; it is null until the first call.
        /// </summary>
        protected static Locale m_Instance = null;

        private CultureInfo m_Culture;
        /// <summary>
        /// Set only by SetLocalization and read through IsAsianLocale; it is false until
        /// SetLocalization runs.
        /// </summary>
        private bool m_bIsAsianLocale = false;

        /// <summary>
        /// Each public static string below is a resource key. LoadStrings looks up an entry named
        /// exactly like the field, so renaming a field changes which entry it receives, and a field
        /// with no entry ends up holding its own name.
        /// </summary>
        public static string Brawse;
        public static string Ok;
        public static string Cancel;
        public static string Exit;
        public static string Nfolderaccessden;
        public static string RecAvitype;
        public static string Ttypeall;
        public static string Ffailsave;
        public static string PPTFoundDrawingsFileMsg;
        public static string PPTCanNotLoadFileMsgTmpl;

        #region RecorTool
        public static string RecorderTitle;
        public static string RecordScreen;
        public static string RecordWindow;
        public static string RecordRegion;
        public static string Pause;
        public static string RecResume;
        public static string Stop;
        public static string RecShow;
        public static string Settings;
        public static string Click;
        public static string SelectDisplay;
        public static string RecordInitError;
        public static string AddFrame;
        public static string FreeSpaceErr;
        public static string tmpDirNameErr;
        public static string StatusStopped;
        public static string StatusPaused;
        public static string StatusRecording;
        public static string MinRecStart; // minimize the recording start
        public static string MinSysTray;/// minimize to system tray
        public static string VAQuality;
        public static string FrameRate;
        public static string Custom;
        public static string tmpFileDir;
        public static string RecTime;
        public static string Default;
        public static string DeleteRecord;
        public static string SaveRecord;
        public static string LowFreeSpace;
        public static string VideoSizeErr;
        public static string AddAudioErr;
        public static string VAQ_Low_wA;
        public static string VAQ_Low;
        public static string VAQ_Normal_wA;
        public static string VAQ_Normal;
        public static string VAQ_High_wA;
        public static string VAQ_High;
        public static string RecFat32AudioErr;
        public static string FAT32FileSizeLimitation;
        public static string SaveProgressTitle;
        public static string OpenProgressTitle;

        public static string RecWMVtype;
        public static string VideoFormat;
        public static string FormatAVI;
        public static string FormatWMV;
        public static string MsgNoSoundRecordConfirm;
        #endregion //RecorTool

        #region InkAwareTool
        public static string InkAwareToolbarCaption;
        public static string InkAwareToolbarInsertAsImage;
        public static string InkAwareToolbarInsertAsText;
        public static string InkAwareToolbarSetting;
        public static string InkAwareTooltipInsertAsImage;
        public static string InkAwareTooltipInsertAsText;
        public static string InkAwareTooltipSetting;

        public static string InkAwareSettingFormTitle;
        public static string InkAwareLanguageSelect;
        public static string InkAwareTextSelect;
        public static string InkAwareTextSelectAuto;
        public static string InkAwareTextSelectFromList;

        public static string InkAwareMsgCaption;
        public static string InkAwareMsgFontRecognizerNotInstall;
        public static string InkAwareMsgOnlyOutlineModeCan;
        public static string InkAwareMsgSlideShowDataSaveConfirm;
        public static string InkAwareMsgPanaboardIsNotRuning;
        public static string InkAwareMsgNoData;
        public static string InkAwareMsgError;
        public static string InkAwareMsgWordSettoPrintView;
        public static string InkAwareMsgLogonASAdmin;
        public static string InkAwareMsgExitEditModePlease;
        public static string InkAwareMsgCanNotEditText;
        /// <summary>
        /// Because this field is a bool, LoadStrings does not touch it, since it only assigns
        /// string fields; it stays false until something assigns it.
        /// </summary>
        public static bool IsOfficeRightToLeft;
        #endregion //InkAwareTool
         
        #region ShortcutKey
        /// <summary>
        /// Display texts for keyboard shortcuts, returned by GetLocalizedShortCut. An untranslated
        /// one holds its field name, such as Shortcut_CtrlN, which IsValidShortcut rejects.
        /// </summary>
        public static string Shortcut_CtrlN;
        public static string Shortcut_CtrlO;
        public static string Shortcut_CtrlS;
        public static string Shortcut_F1;
        public static string Shortcut_F12;
        public static string Shortcut_CtrlP;
        public static string Shortcut_CtrlZ;
        public static string Shortcut_CtrlY;
        public static string Shortcut_CtrlX;
        public static string Shortcut_CtrlC;
        public static string Shortcut_CtrlV;
        public static string Shortcut_Del;
        public static string Shortcut_PageDown;
        public static string Shortcut_PageUp;
        public static string Shortcut_CtrlG;
        public static string Shortcut_CtrlU;
        #endregion

        /// <summary>
        /// Private, so instances come only from GetInstance.
        /// </summary>
        private Locale()
        {
        }

        /// <summary>
        /// Creates the instance on the first call and returns that same object afterwards. The
        /// strings themselves are static and are filled only once SetLocalization has been called.
        /// </summary>
        public static Locale GetInstance()
        {
            if (m_Instance == null)
            {
                m_Instance = new Locale();
            }

            return m_Instance;
        }

        /// <summary>
        /// Reflects the culture chosen by the last SetLocalization call, not the one passed in when
        /// LoadStrings substituted another.
        /// </summary>
        public bool IsAsianLocale()
        {
            return m_bIsAsianLocale;
        }

        /// <summary>
        /// Keeps the low ten bits of the 16-bit language id; for example, 0x0804 (Chinese, PRC)
        /// gives 0x004 = 4, which is LANG_CHINESE. The ushort cast first drops any sort-order bits
        /// above bit 15.
        /// </summary>
        public static int PRIMARYLANGID(int lgid)
        {
            return ((int)((ushort)(lgid) & 0x3ff));
        }

        /// <summary>
        /// Shifts the 16-bit language id right by ten; for example, 0x0804 &gt;&gt; 10 = 2, which
        /// is SUBLANG_CHINESE_SIMPLIFIED, and 0x0C04 (Hong Kong) gives 3.
        /// </summary>
        public static int SUBLANGID(int lgid)
        {
            return ((int)((ushort)(lgid) >> 10));
        }

        /// <summary>
        /// Loads the strings first, because curCulture is passed by ref and afterwards holds the
        /// culture actually loaded. The Asian flag is then derived anew from that culture.
        /// </summary>
        public void SetLocalization(System.Globalization.CultureInfo curCulture)
        {
            m_Culture = curCulture;

            LoadStrings("ToolLocalizationCS.English", typeof(Locale), ref curCulture);
            // Cleared before the switch so that a later call with a non-Asian culture does not
            // keep the flag from an earlier call.
            m_bIsAsianLocale = false;

            #region setting asian locale
            // Tests curCulture after LoadStrings may have replaced it, so the flag follows the
            // culture whose file was loaded. Asking for ja-JP (0x0411) when a Japanese file exists
            // yields primary 17 and sets the flag. Chinese Singapore (sub 4), Chinese Macau (sub
            // 5) and every other language fall through and leave it false.
            switch (PRIMARYLANGID(curCulture.LCID))
            {
                case LANG_JAPANESE:
                    m_bIsAsianLocale = true;
                    break;
                case LANG_CHINESE:
                    // Simplified (0x0804), Traditional (0x0404) and Hong Kong (0x0C04) Chinese set
                    // the flag; a neutral Chinese LCID of 4 has sublanguage 0 and does not.
                    if (SUBLANGID(curCulture.LCID) == SUBLANG_CHINESE_SIMPLIFIED)
                        m_bIsAsianLocale = true;
                    if ((SUBLANGID(curCulture.LCID) == SUBLANG_CHINESE_TRADITIONAL) ||
                        (SUBLANGID(curCulture.LCID) == SUBLANG_CHINESE_HONGKONG))
                        m_bIsAsianLocale = true;
                    break;
            }
            #endregion
        }
        /// <summary>
        /// A label is usable only when it is non-empty and does not start with shortcut_ in any
        /// letter case, which is the name LoadStrings leaves in place when the resx has no entry
        /// for it.
        /// </summary>
        private bool IsValidShortcut(string localizedShortcut)
        {
            return !(string.IsNullOrEmpty(localizedShortcut)||localizedShortcut.ToLower().StartsWith("shortcut_"));
        }

        public string GetLocalizedShortCut(Keys shortcut)
        {
            // Strips the modifier bits so that key holds only the key code; modifiers are tested
            // separately against the full shortcut value.
            Keys key = shortcut & Keys.KeyCode;

            // These five keys match whatever modifiers are held, so Ctrl+F1 or Shift+Delete also
            // return the plain F1 or Del label.
            if (key == Keys.F1 && IsValidShortcut(Shortcut_F1))
                return Shortcut_F1;
            if (key == Keys.F12 && IsValidShortcut(Shortcut_F12))
                return Shortcut_F12;
            if (key == Keys.PageDown && IsValidShortcut(Shortcut_PageDown))
                return Shortcut_PageDown;
            if (key == Keys.PageUp && IsValidShortcut(Shortcut_PageUp))
                return Shortcut_PageUp;
            if (key == Keys.Delete && IsValidShortcut(Shortcut_Del))
                return Shortcut_Del;
            // Letter shortcuts need the Control bit. Shift and Alt are not examined, so
            // Ctrl+Shift+S still returns Shortcut_CtrlS, while S without Control reaches the null
            // below.
            if (((shortcut & Keys.Control ) != 0))
            {
                if (key == Keys.C && IsValidShortcut(Shortcut_CtrlC))
                    return Shortcut_CtrlC;
                if (key == Keys.G && IsValidShortcut(Shortcut_CtrlG))
                    return Shortcut_CtrlG;
                if (key == Keys.N && IsValidShortcut(Shortcut_CtrlN))
                    return Shortcut_CtrlN;
                if (key == Keys.O && IsValidShortcut(Shortcut_CtrlO))
                    return Shortcut_CtrlO;
                if (key == Keys.P && IsValidShortcut(Shortcut_CtrlP))
                    return Shortcut_CtrlP;
                if (key == Keys.S && IsValidShortcut(Shortcut_CtrlS))
                    return Shortcut_CtrlS;
                if (key == Keys.U && IsValidShortcut(Shortcut_CtrlU))
                    return Shortcut_CtrlU;
                if (key == Keys.V && IsValidShortcut(Shortcut_CtrlV))
                    return Shortcut_CtrlV;
                if (key == Keys.X && IsValidShortcut(Shortcut_CtrlX))
                    return Shortcut_CtrlX;
                if (key == Keys.Y && IsValidShortcut(Shortcut_CtrlY))
                    return Shortcut_CtrlY;
                if (key == Keys.Z && IsValidShortcut(Shortcut_CtrlZ))
                    return Shortcut_CtrlZ;
            }

            // Null means no localized label exists for this key combination, either because the
            // key is not in the list or because its string was never translated.
            return null;
        }

        /// <summary>
        /// remove accelerator key (&) in string
        /// 
        /// &A => A
        /// &&A => &A
        /// (&A) => ''
        /// </summary>
        /// <param name="inputStr"></param>
        /// <returns></returns>
        public static string RemoveAmps(string inputStr)
        {
            string resultStr = inputStr;
            // A null input skips all processing and is returned as null.
            if (inputStr != null)
            {

                // Matches a parenthesised accelerator such as "(&S)" or "( &S )", with any single
                // non-space character after the ampersand, and deletes the whole group, so "Save
                // (&S)" becomes "Save " with its trailing space kept.
                Regex r = new Regex(@"\(\s*&\S\s*\)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (r.IsMatch(inputStr))
                {
                    resultStr = r.Replace(resultStr, "");
                }

                // Turns each && into @@@ so that the next step, which drops every single &, leaves
                // escaped ampersands intact; the last step turns them back into one &. For
                // example, "Tom && &Jerry" becomes "Tom @@@ &Jerry", then "Tom @@@ Jerry", then
                // "Tom & Jerry".
                resultStr = resultStr.Replace("&&", "@@@");
                resultStr = resultStr.Replace("&", "");
                resultStr = resultStr.Replace("@@@", "&");
            }
            return resultStr;
        }

        /// <summary>
        /// removes accelerator keys and escapes the remaining ampersands
        /// &A => A
        /// &&A => &&A
        /// </summary>
        /// <param name="inputStr"></param>
        /// <returns></returns>
        public static string RemoveAccelerationKeys(string inputStr)
        {
            // Requires a non-null input: RemoveAmps passes null through, and the Replace call
            // below would then throw.
            string resultStr = RemoveAmps(inputStr);
            // Doubles each remaining ampersand so WinForms shows it literally instead of treating
            // it as a mnemonic. For example, "&Tom && Jerry" becomes "Tom & Jerry" after
            // RemoveAmps, then "Tom && Jerry".
            resultStr = resultStr.Replace("&", "&&");
            return resultStr;

        }

    }
}
