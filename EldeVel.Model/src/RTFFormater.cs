/*
 * Edits and inspects RTF strings in two ways. Regular expressions rewrite control words such as
 * \fs and \pict in the raw text. The other helpers load the RTF into a new RichTextBox50, change
 * it through the control or through the EM_GETCHARFORMAT and EM_SETCHARFORMAT messages sent by
 * CharFormat, and return the control's Rtf. Each call builds its own regex or control, so calls
 * share no state. GetTextStyle combines both approaches to report one font name, size, style,
 * colour and alignment, with markers for mixed values.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using Win32Interop;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using EldeVel.Utility;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using static Win32Interop.Win32Types;


namespace EldeVel.Model
{
	/// <summary>
	/// Change font of selected RTF text:
	/// font size, name, bold, italic, underline, color
	/// Get font parameters of selected text:
	/// size, name, bold, italic, underline, color
	/// </summary>
	public class RTFFormater
	{
		#region Constants
		private const int WM_USER                       = 0x0400;
		/// <summary>
		/// Rich edit message numbers are offsets from WM_USER: 0x0400 + 58 = 0x043A reads a
		/// character format and 0x0400 + 68 = 0x0444 writes one.
		/// </summary>
		private const int EM_GETCHARFORMAT              = WM_USER + 58;
		private const int EM_SETCHARFORMAT              = WM_USER + 68;
		
		/// <summary>
		/// CharFormat reads with SCF_SELECTION but writes with SCF_ALL, so every setter that goes
		/// through it changes the entire text, not just the selection.
		/// </summary>
		private const int SCF_SELECTION = 0x0001;
		private const int SCF_ALL = 0x0004;

		private const int CFM_BOLD = 0x00000001;
		private const int CFM_ITALIC = 0x00000002;
		private const int CFM_UNDERLINE = 0x00000004;
		private const int CFM_STYLE = 0x00080000;
		private const int CFM_CHARSET = 0x08000000;
		private const int CFM_FACE = 0x20000000;

		private const uint CFE_BOLD = 0x0001;
		private const uint CFE_ITALIC = 0x0002;
		private const uint CFE_UNDERLINE = 0x0004;
		#endregion

		#region Methods

		public static string SetFontSize(int size, string rtf)
		{
			if (size < 0)
				throw new ArgumentOutOfRangeException("size", size, "size must not be less than 0");

			// minimal size is 1 point
			// maximal size is 1152 = 72(inch) * 8 * 2 - two times more than A0
			int s;
			// The size is clamped to 1..1152 points, then doubled because RTF \fs counts
			// half-points. For example, 12 becomes \fs24, 0 becomes \fs2 and 2000 becomes \fs2304.
			if (size == 0)
				s = 1;
			else if (size > 1152) 
				s = 1152;
			else
				s = size;

			string rez = rtf;
			// The character before \fs must not be a backslash, so an escaped backslash followed
			// by fs is left alone. $1 puts that character back on replacement.
			Regex pattern = new Regex(@"([^\\])(\\fs[0-9]{1,4})",
				RegexOptions.IgnoreCase | RegexOptions.Compiled | 
				RegexOptions.Singleline | RegexOptions.CultureInvariant);

			MatchCollection mc = pattern.Matches(rez);
			if (mc.Count > 0)
			{
				// Matches are walked from last to first so that replacements which change length
				// never shift the indexes of matches still to be processed.
				for (int i = mc.Count - 1; i >= 0; i--)
				{
					Match m = mc[i];
					rez = rez.Remove(m.Index, m.Length);
					rez = rez.Insert(m.Index, m.Result("$1\\fs" + (s * 2)));
				}
			}

			return rez;
		}
		
		public static string RemovePict(string rtf)
		{
			if (rtf == null)
				return rtf;
				
			Regex pattern = new Regex(@"\{\\pict",
				RegexOptions.IgnoreCase | RegexOptions.Compiled | 
				RegexOptions.Singleline | RegexOptions.CultureInvariant);

			// Depth is counted from the opening brace of each {\pict group until it falls back to
			// zero, so nested groups go with it. For {\pict{a}} the counts run 1, 2, 1, 0 and all
			// ten characters are cut. Working from the last match backwards keeps earlier indexes
			// valid.
			int depth = 0;
			MatchCollection mc = pattern.Matches(rtf);

			for (int j = mc.Count - 1; j >= 0; j--)
			{
				int i = mc[j].Index;
				
				while (i < rtf.Length)
				{
					if (rtf[i] == '{')
						depth++;
					else if (rtf[i] == '}')
						depth--;
						
					if (depth == 0)
					{
						rtf = rtf.Remove(mc[j].Index, i - mc[j].Index + 1);
						break;
					}
					i++;
				}
			}
			
			return rtf;
		}

		public static bool ChartDetect(string rtf)
		{
			if (rtf == null)
				return false;
				
			Regex pattern1 = new Regex(@"\\trowd",
				RegexOptions.IgnoreCase | RegexOptions.Compiled | 
				RegexOptions.Singleline | RegexOptions.CultureInvariant);
				
			MatchCollection mc1 = pattern1.Matches(rtf);

			// This pattern counts only \trowd preceded by a literal backslash, which the first
			// pattern also counts. The result is true only when the plain count is larger, so a
			// lone \\trowd gives 1 and 1 and returns false.
			Regex pattern2 = new Regex(@"\\\\trowd",
				RegexOptions.IgnoreCase | RegexOptions.Compiled | 
				RegexOptions.Singleline | RegexOptions.CultureInvariant);
				
			MatchCollection mc2 = pattern2.Matches(rtf);
			
			if (mc1.Count > mc2.Count)
				return true;
			
			return false;
		}


		/// <summary>
		/// Applying new font name to selected text
		/// </summary>
		/// <param name="name"></param>
		/// <param name="rtf"></param>
		/// <returns></returns>
		public static string SetFontName(string name, string rtf)
		{
			EldeVel.Model.Dialogs.RichTextBox50 rich = new EldeVel.Model.Dialogs.RichTextBox50();
			rich.DetectUrls = false; //for speed up processing
			rich.Rtf = rtf;
			CHARFORMAT cf = RTFFormater.CharFormat(rich, false, new CHARFORMAT());
			
			cf.dwMask = CFM_CHARSET;
			// GetCharSetFromFont supplies the charset for the new face. Only when it equals 128 is
			// the charset written on its own before the face and charset are written together.
			cf.bCharSet = EldeVel.Model.Dialogs.Editor.GetCharSetFromFont(name);

			byte a = 128;                
			if (cf.bCharSet == a)
				RTFFormater.CharFormat(rich, true, cf);

			
			cf.dwMask = CFM_FACE | CFM_CHARSET;
			cf.szFaceName = name;

			RTFFormater.CharFormat(rich, true, cf);
			return rich.Rtf;
		}

		/// <summary>
		/// Applying new BOLD setting to selected text
		/// </summary>
		/// <param name="set"></param>
		/// <param name="rtf"></param>
		/// <returns></returns>
		public static string SetFontBold(bool set, string rtf)
		{
			EldeVel.Model.Dialogs.RichTextBox50 rich = new EldeVel.Model.Dialogs.RichTextBox50();
			rich.DetectUrls = false; //for speed up processing
			rich.Rtf = rtf;
			CHARFORMAT cf = RTFFormater.CharFormat(rich, false, new CHARFORMAT());

			if (set)
			{
				// Only the bold bit is named in the mask, so the OR or AND-NOT on dwEffects
				// changes bold alone. Italic and underline below follow the same pattern with
				// their own bits.
				cf.sStyle = CFM_BOLD;
				cf.dwMask = CFM_BOLD | CFM_STYLE;
				cf.dwEffects |= CFE_BOLD;
			}
			else
			{
				cf.sStyle = CFM_BOLD;
				cf.dwMask = CFM_BOLD | CFM_STYLE;
				cf.dwEffects &= ~CFE_BOLD;
			}
				
			RTFFormater.CharFormat(rich, true, cf);
			return rich.Rtf;
		}

		public static CHARFORMAT CharFormat(System.Windows.Forms.RichTextBox rich, bool setit, CHARFORMAT cff)
		{
			if (!setit)
			{
				// Reading ignores cff and fills a new CHARFORMAT from the current selection.
				// cbSize must hold the marshalled size for the control to accept the structure.
				CHARFORMAT cf = new CHARFORMAT();
				cf.cbSize = Marshal.SizeOf(cf);
				User32.SendMessage(rich.Handle, EM_GETCHARFORMAT, SCF_SELECTION, ref cf);
				return cf;
			}
			else
			{
				CHARFORMAT cf = cff;             
				cf.cbSize = Marshal.SizeOf(cf);
				User32.SendMessage(rich.Handle, EM_SETCHARFORMAT, SCF_ALL, ref cf);
				return cf;
			}
		}

		/// <summary>
		/// Applying new ITALIC setting to selected text
		/// </summary>
		/// <param name="set"></param>
		/// <param name="rtf"></param>
		/// <returns></returns>
		public static string SetFontItalic(bool set, string rtf)
		{
			EldeVel.Model.Dialogs.RichTextBox50 rich = new EldeVel.Model.Dialogs.RichTextBox50();
			rich.DetectUrls = false; //for speed up processing
			rich.Rtf = rtf;
			CHARFORMAT cf = RTFFormater.CharFormat(rich, false, new CHARFORMAT());

			if (set)
			{
				cf.sStyle = CFM_ITALIC;
				cf.dwMask = CFM_STYLE | CFM_ITALIC;
				cf.dwEffects |= CFE_ITALIC;
			}
			else
			{
				cf.sStyle = CFM_ITALIC;
				cf.dwMask = CFM_STYLE | CFM_ITALIC;
				cf.dwEffects &= ~CFE_ITALIC;
			}
				
			RTFFormater.CharFormat(rich, true, cf);
			return rich.Rtf;
		}

		/// <summary>
		/// Applying new UNDERLINE setting to selected text
		/// </summary>
		/// <param name="set"></param>
		/// <param name="rtf"></param>
		/// <returns></returns>
		public static string SetFontUnderline(bool set, string rtf)
		{
			EldeVel.Model.Dialogs.RichTextBox50 rich = new EldeVel.Model.Dialogs.RichTextBox50();
			rich.DetectUrls = false; //for speed up processing
			rich.Rtf = rtf;
			CHARFORMAT cf = CharFormat(rich, false, new CHARFORMAT());

			if (set)
			{
				cf.sStyle = CFM_UNDERLINE;
				cf.dwMask = CFM_UNDERLINE | CFM_STYLE;
				cf.dwEffects |= CFE_UNDERLINE;
			}
			else
			{
				cf.sStyle = CFM_UNDERLINE;
				cf.dwMask = CFM_UNDERLINE | CFM_STYLE;
				cf.dwEffects &= ~CFE_UNDERLINE;
			}
				
			RTFFormater.CharFormat(rich, true, cf);

			return rich.Rtf;
		}

		/// <summary>
		/// Applying new ALIGNMENT setting to selected paragrafs
		/// </summary>
		/// <param name="align"></param>
		/// <param name="rtf"></param>
		/// <returns></returns>
		public static string SetParagrafAlignment(HorizontalAlignment align, string rtf)
		{
			EldeVel.Model.Dialogs.RichTextBox50 rich = new EldeVel.Model.Dialogs.RichTextBox50();
			rich.DetectUrls = false; //for speed up processing
			rich.Rtf = rtf;
			rich.SelectAll();
			rich.SelectionAlignment = align;				
			return rich.Rtf;
		}

		/// <summary>
		/// Applying new COLOR setting to selected text
		/// </summary>
		/// <param name="color"></param>
		/// <param name="rtf"></param>
		/// <returns></returns>
		public static string SetFontColor(Color color, string rtf)
		{
			EldeVel.Model.Dialogs.RichTextBox50 rich = new EldeVel.Model.Dialogs.RichTextBox50();
			rich.DetectUrls = false; //for speed up processing
			rich.Rtf = rtf;
			CHARFORMAT cf = RTFFormater.CharFormat(rich, false, new CHARFORMAT());

			// The mask names only bit 0x40000000, and 0xBFFFFFFF is its complement, so that same
			// bit is cleared in dwEffects while the others stay as read.
			cf.dwMask = 0x40000000;
			cf.dwEffects &= 0xBFFFFFFF;
			// Red fills the low byte, then green, then blue, so R=0x12, G=0x34, B=0x56 gives
			// 0x563412.
			cf.crTextColor = color.R + (color.G << 8) + (color.B << 16);
			
			RTFFormater.CharFormat(rich, true, cf);
			return rich.Rtf;
		}

		/// <summary>
		/// Applying new COLOR setting to selected text
		/// </summary>
		/// <param name="color"></param>
		/// <param name="rtf"></param>
		/// <returns></returns>
		private static string _SetFontColor(Color color, string rtf)
		{
			string rez = rtf;

			// Group 1 is the table start up to its first semicolon, group 2 the repeated
			// \redN\greenN\blueN; entries, and group 3 the closing brace.
			Regex pattern1 = new Regex(@"(\{\\colortbl.*?;)(\\red[0-9]{1,3}\\green[0-9]{1,3}\\blue[0-9]{1,3};)+(\})",
				RegexOptions.IgnoreCase | RegexOptions.Compiled | 
				RegexOptions.Singleline | RegexOptions.CultureInvariant);

			// Each alternative captures the character before \cfN and the space or backslash after
			// it. Only one alternative takes part in a match, so $1$3 and $2$4 yield those
			// characters whichever one matched.
			Regex pattern2 = new Regex(@"([^\\])\\cf0([ \\])|([^\\])\\cf[0-9]+([ \\])",
				RegexOptions.IgnoreCase | RegexOptions.Compiled | 
				RegexOptions.Singleline | RegexOptions.CultureInvariant);

			Regex pattern3 = new Regex(@"([^\\]\\viewkind[0-9]?)",
				RegexOptions.IgnoreCase | RegexOptions.Compiled | 
				RegexOptions.Singleline | RegexOptions.CultureInvariant);

			Regex pattern4 = new Regex(@"\{\\fonttbl\{.*?;\}}",
				RegexOptions.IgnoreCase | RegexOptions.Compiled | 
				RegexOptions.Singleline | RegexOptions.CultureInvariant);
			
			Match m = pattern1.Match(rez);
			if (m.Success)
			{
				MatchCollection mc = pattern2.Matches(rez);
				if (mc.Count > 0)
				{
					for (int i = mc.Count - 1; i >= 0; i--)
					{
						Match m2 = mc[i];
						rez = rez.Remove(m2.Index, m2.Length);
						// A trailing space belongs to the control word and is dropped, so x\cf2 y
						// becomes xy. A trailing backslash starts the next word and is kept, so
						// x\cf2\b becomes x\b.
						if (m2.Result("$2$4") == " ")
							rez = rez.Insert(m2.Index, m2.Result("$1$3"));
						else
							rez = rez.Insert(m2.Index, m2.Result("$1$3$2$4"));
					}
				}
				
				Match m3 = pattern3.Match(rez);
				if (m3.Success)
					rez = rez.Insert(m3.Groups[1].Index + m3.Groups[1].Length, @"\cf1");
				
				rez = rez.Remove(m.Index, m.Length);
				// The old colour entries give way to a single entry for the new colour, placed
				// after the first semicolon so it has index 1 for the \cf1 added after the
				// references were stripped.
				rez = rez.Insert(m.Index, m.Result(@"$1\red" + color.R + @"\green" + color.G + @"\blue" + color.B + ";$3"));					
			}
			else
			{
				// Without a table, a new one is built whose first entry is empty, so the colour
				// sits at index 1. The font table is matched only after \cf1 is inserted, so its
				// index already reflects that edit.
				string s1 = "\r\n{\\colortbl ;\\red" + color.R + "\\green" + color.G + "\\blue" + color.B + ";}";
				
				Match m3 = pattern3.Match(rez);
				if (m3.Success)
					rez = rez.Insert(m3.Groups[1].Index + m3.Groups[1].Length, @"\cf1");
				
				Match m4 = pattern4.Match(rez);
				if (m4.Success)
					rez = rez.Insert(m4.Index + m4.Length, s1);
			}
			
			return rez;
		}

		public static TextStyle GetTextStyle(string rtf)
		{
			TextStyle ts = new TextStyle();

			Regex patternFontIds = new Regex(@"[^\{\\](\\f[0-9]+)",
				RegexOptions.IgnoreCase | RegexOptions.Compiled | 
				RegexOptions.Singleline | RegexOptions.CultureInvariant);

			Regex patternFontSizes = new Regex(@"[^\\](\\fs[0-9]+)",
				RegexOptions.IgnoreCase | RegexOptions.Compiled | 
				RegexOptions.Singleline | RegexOptions.CultureInvariant);

			MatchCollection mc = patternFontIds.Matches(rtf);
			string fontId = "";
			string prevFontName = "";
			bool same = true;

			//check fonts
			string fonttbl = @"{\\f[0-9]+.+?(fcharset[0-9]+(\\.+?)? |fname(\\.+?)? )(.+?);\}";
			// Each font-table entry is matched, with group 4 holding the font name before the
			// closing ;}. The body-reference pattern above skips \f preceded by { so these entries
			// are not counted as uses.
			Regex patternFonts = new Regex(fonttbl,
				RegexOptions.IgnoreCase | RegexOptions.Multiline | 
				RegexOptions.Compiled | RegexOptions.CultureInvariant);

			MatchCollection mcFonts = patternFonts.Matches(rtf);
			foreach (Match match in mcFonts)
			{
				if (prevFontName == "")
					prevFontName = match.Groups[4].Value;
				if (match.Groups[4].Value != prevFontName)
					same = false; // more than one font
			}

			// When the table holds several names, one name is reported only if every body
			// reference uses the same font id, whose entry is then looked up. Otherwise the name
			// is empty.
			if (!same)
			{
				//check all font id's
				if (mc.Count > 0)
					fontId = mc[0].Groups[1].Value;

				//select text block with equal font id
				for (int i = 0; i < mc.Count; i++)
				{
					Match m = mc[i];
					if (fontId != m.Groups[1].Value)
						same = false;
				}

				if (same)
				{
					string tbl = @"\{\\fonttbl\{.*?\{" + fontId + @"\\.+ (fcharset[0-9]+(\\.+?)? |fname(\\.+?)? )(.+);\}";
					Regex patternFont = new Regex(tbl,
						RegexOptions.IgnoreCase | RegexOptions.Multiline | 
						RegexOptions.Compiled | RegexOptions.CultureInvariant);

					Match matchFont = patternFont.Match(rtf);
					ts.FontName = matchFont.Groups[4].Value;
					ts.EventType |= EventType.FontName;
				}
				else
				{
					ts.FontName = "";
					ts.EventType |= EventType.FontName;
				}
			}
			else if (mcFonts.Count > 0)
			{
				//only one font
				ts.FontName = mcFonts[0].Groups[4].Value;
				ts.EventType |= EventType.FontName;
			}

			// Sizes are compared as whole \fsN tokens. When all agree, the half-point value is
			// halved, so \fs24 gives 12. With no \fs at all, -1 / 2 truncates to 0 and the
			// FontSize flag stays unset.
			mc = patternFontSizes.Matches(rtf);
			same = true;
			string firstFontSize = "";
			if (mc.Count > 0)
				firstFontSize = mc[0].Groups[1].Value;
			for (int i = 0; i < mc.Count; i++)
			{
				Match m = mc[i];
				if (firstFontSize != m.Groups[1].Value)
					same = false;
			}

			if (same)
			{
				//only one font size
				int fontSize = -1;
				if (mc.Count > 0)
				{
					fontSize = Int32.Parse(mc[0].Groups[1].Value.Substring(3));
					ts.EventType |= EventType.FontSize;
				}
				ts.FontSize = fontSize / 2;
			}
			else
			{
				//if size may be different. get rtf chars size
				ts.EventType |= EventType.FontSize;
				// Differing tokens fall back to probing each character in a control, which yields
				// -1 when sizes really differ.
				ts.FontSize = (int)GetTextFontSize(rtf);
			}

			EldeVel.Model.Dialogs.RichTextBox50 rich = new EldeVel.Model.Dialogs.RichTextBox50();
			rich.DetectUrls = false;
			rich.Rtf = rtf;
			rich.SelectAll();
			// getRtfTextFontStyle restores the select-all range after probing single characters,
			// so the CharFormat read below still covers the whole text.
			ts.Style = getRtfTextFontStyle(rich);
			ts.EventType |= EventType.FontStyle;

			CHARFORMAT charFormat = RTFFormater.CharFormat(rich, false, new CHARFORMAT());
			// The returned dwMask keeps CFM_FACE only when one face covers the selection, so a
			// missing bit gives an empty name.
			if ((charFormat.dwMask & CFM_FACE) == CFM_FACE)
			{
				try
				{
					ts.FontName = charFormat.szFaceName;
				}
				catch (Exception ex)
				{
					ExceptionService.Instance.HandleException("TODO: change message here", ex);
					if (rich.SelectionFont != null)
						ts.FontName = rich.SelectionFont.Name;
					else
						ts.FontName = "Times New Roman";
				}
			}
			else
			{
				ts.FontName = "";
			}

			ts.EventType |= EventType.FontColor;
			ts.EventType |= EventType.FontName;
			ts.EventType |= EventType.Alignment;

			ts.Color = getRtfTextColor(rich);
			
			ts.Alignment = rich.SelectionAlignment;
			
			// Each character position is probed. The first differing alignment stores 3, a value
			// outside the Left, Right and Center members, to mark mixed alignment.
			HorizontalAlignment halign = rich.SelectionAlignment;
			for (int i = 0; i < rich.TextLength; i++)
			{
				rich.SelectionStart = i;
				if (rich.SelectionAlignment != halign)
				{
					ts.Alignment = (HorizontalAlignment)3;
					break;
				}
			}

			
			// An ARGB of 0 triggers a second read at position 1. COLORREF bytes R, G, B, 0 are
			// reordered to B, G, R, 255, so on a little-endian machine 0x00563412 becomes
			// 0xFF123456: opaque, with R=0x12, G=0x34, B=0x56.
			if (ts.Color.ToArgb() == 0 && rich.TextLength >= 1)
			{
				rich.SelectionStart = 1;
				charFormat = RTFFormater.CharFormat(rich, false, new CHARFORMAT());				
				byte[] resBytes = BitConverter.GetBytes(charFormat.crTextColor);
				int res = BitConverter.ToInt32(new byte[] {resBytes[2], resBytes[1], resBytes[0], (byte)255}, 0);
				ts.Color = Color.FromArgb(res);
			}
			
			return ts;
		}

		private static float GetTextFontSize(string rtf)
		{
			// The result is -1 for empty text, for differing sizes or after a logged exception.
			// Otherwise it is the common size truncated to whole points.
			float textSize = -1;
			try
			{
				RichTextBox rich = new RichTextBox();
				rich.Rtf = rtf;
				int len = rich.Text.Length;
				if (len > 0)
				{
					rich.SelectionStart = 0;
					rich.SelectionLength = 1;
					float oldSize = rich.SelectionFont.Size;

					for (int i = 1; i < len; i++)
					{
						rich.SelectionStart = i;
						float currentSize = rich.SelectionFont.Size;
						if (oldSize != currentSize)
						{
							oldSize = -1;
							break;
						}
					}
					textSize = (int)oldSize;
				}
			}
			catch (Exception ex)
			{
				EldeVel.Utility.Logger.EldeVelLogManager.Logger.LogError(ex.Message);
			}
			return textSize;
		}

		private static System.Drawing.FontStyle getRtfTextFontStyle(RichTextBox pRichTextBox)
		{
			int selectionStart = pRichTextBox.SelectionStart;
			int selectionLength = pRichTextBox.SelectionLength;

			pRichTextBox.SelectionStart = 0;
			pRichTextBox.SelectionLength = 1;
			FontStyle fontStyle = pRichTextBox.SelectionFont.Style;
			// ANDing keeps only the flags common to every character, so Bold|Italic followed by
			// Bold leaves Bold. The loop stops once Regular is reached, because no flag can come
			// back.
			for (int i = 1; i < pRichTextBox.TextLength && FontStyle.Regular != fontStyle; ++i)
			{
				pRichTextBox.SelectionStart = i;
				pRichTextBox.SelectionLength = 1;
				fontStyle &= pRichTextBox.SelectionFont.Style;
			}

			// The caller's selection is restored because GetTextStyle reads the selection again
			// after this call.
			pRichTextBox.SelectionStart = selectionStart;
			pRichTextBox.SelectionLength = selectionLength;

			return fontStyle;
		}
		
		private static Color getRtfTextColor(RichTextBox pRichTextBox)
		{
			int selectionStart = pRichTextBox.SelectionStart;
			int selectionLength = pRichTextBox.SelectionLength;

			pRichTextBox.SelectionStart = 0;
			pRichTextBox.SelectionLength = 1;
			Color color = pRichTextBox.SelectionColor;

			for (int i = 1; i < pRichTextBox.TextLength; ++i)
			{
				pRichTextBox.SelectionStart = i;
				pRichTextBox.SelectionLength = 1;
				if (color != pRichTextBox.SelectionColor)
				{
					color = Color.Transparent;
					break;
				}
			}

			pRichTextBox.SelectionStart = selectionStart;
			pRichTextBox.SelectionLength = selectionLength;
			
			return color;
		}
		
		/// <summary>
		/// Increase font size of a RTF text in a given number of times
		/// </summary>
		/// <param name="rtf">RTF text format</param>
		/// <param name="zoom">Number of times to magnitude</param>
		/// <returns>New RTF text</returns>
		public static string IncreaseFontSize(string rtf, float zoom)
		{
			if (zoom <= 0.0f)
				return rtf;
				
			string rez = rtf;
			
			Regex pattern = new Regex(@"([^\\])(\\fs[0-9]{1,4})",
				RegexOptions.IgnoreCase | RegexOptions.Compiled | 
				RegexOptions.Singleline | RegexOptions.CultureInvariant);
			MatchCollection mc = pattern.Matches(rez);

			if (mc.Count > 0)
			{
				for (int i = mc.Count - 1; i >= 0; i--)
				{
					Match m = mc[i];
					// Each half-point value is scaled, rounded and clamped to 1..2304, the same
					// 1152-point cap as SetFontSize. \fs24 with zoom 1.5 gives \fs36, and \fs3
					// with zoom 0.1 rounds to 0 and becomes \fs1.
					int s = (int)Math.Round((double)(Int32.Parse(m.Groups[2].Value.Substring(3)) * zoom));
					
					if (s == 0)
						s = 1;
					else if (s > 2304) 
						s = 2304;
					
					rez = rez.Remove(m.Index, m.Length);
					rez = rez.Insert(m.Index, m.Result("$1\\fs" + s));
				}
			}
			
			return rez;
		}

		/// <summary>
		/// Convert plain text to Rich_Text_Format
		/// </summary>
		/// <param name="txt">plain text</param>
		/// <returns>RTF</returns>
		public static string GetRTFFromString(string txt)
		{
			string rtf;
			using (EldeVel.Model.Dialogs.RichTextBox50 rtfEdit = new EldeVel.Model.Dialogs.RichTextBox50())
			{
                try
                {
                    // If creating this font throws, the exception is reported and Times New Roman
                    // at the same 24 points is used instead.
                    rtfEdit.Font = new System.Drawing.Font("MS PGotic", 24.0f);
                }
                catch (Exception ex)
                {
                    ExceptionService.Instance.HandleException("TODO: change message here", ex);
                    rtfEdit.Font = new System.Drawing.Font("Times New Roman", 24.0f);
                }
				rtfEdit.DetectUrls = false;
				rtfEdit.AppendText(txt);
				rtf = rtfEdit.Rtf;
			}
			return rtf;
		}
		#endregion
	}
}
