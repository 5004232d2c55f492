/*
 * Measures rich text and answers which styles a font family offers. The text is loaded into an
 * off-screen RichTextBox and measured with the font of its whole selection, or the box's font
 * where the text mixes fonts.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Win32Interop;

namespace EldeVel.Utility
{
	public static class RTF
	{
		public const int EM_SETPARAFORMAT = (int)EditMessages.EM_SETPARAFORMAT;

		private static readonly FontStyle[] s_Styles = { FontStyle.Regular, FontStyle.Bold, FontStyle.Italic, FontStyle.Underline, FontStyle.Strikeout };

		public static Size ActualSize(string pRtf)
		{
			return ActualSize(pRtf, false, false, 0);
		}

		/// <summary>
		/// A positive pWidthLimit wraps the text at that width; pFixedWidth then returns that width
		/// whatever the text needs. pCountLastEmptyLine keeps a trailing empty paragraph as a line.
		/// </summary>
		public static Size ActualSize(string pRtf, bool pFixedWidth, bool pCountLastEmptyLine, int pWidthLimit)
		{
			using (RichTextBox box = new RichTextBox())
			{
				if (pRtf != null && pRtf.StartsWith(@"{\rtf"))
					box.Rtf = pRtf;
				else
					box.Text = pRtf ?? "";
				return Measure(box, pFixedWidth, pCountLastEmptyLine, pWidthLimit);
			}
		}

		/// <summary>
		/// The box's text as the box wraps it: Mono's text box moves a word down once its right edge
		/// passes 5 pixels short of the box's width (a word that ends there stays, hence 4).
		/// </summary>
		public static Size ActualSize(RichTextBox pBox)
		{
			return Measure(pBox, false, false, pBox.WordWrap ? pBox.ClientSize.Width - 4 : 0);
		}

		private static Size Measure(RichTextBox pBox, bool pFixedWidth, bool pCountLastEmptyLine, int pWidthLimit)
		{
			string text = pBox.Text;
			if (!pCountLastEmptyLine && text.EndsWith("\n"))
				text = text.Substring(0, text.Length - 1);
			// An empty text still takes one line of the font's height.
			if (text.Length == 0 || text.EndsWith("\n"))
				text += " ";
			Font font = pBox.Font;
			if (pBox.TextLength > 0)
			{
				pBox.SelectAll();
				font = pBox.SelectionFont ?? pBox.Font;
			}
			TextFormatFlags flags = TextFormatFlags.NoPrefix | TextFormatFlags.TextBoxControl;
			Size proposed = new Size(int.MaxValue, int.MaxValue);
			if (pWidthLimit > 0)
			{
				// TextRenderer wraps inside its padding, so the padding is added for the text to wrap
				// at the limit itself, as the box does; the size stays within the limit.
				flags |= TextFormatFlags.WordBreak;
				proposed.Width = pWidthLimit + TextRenderer.MeasureText(" ", font).Width - TextRenderer.MeasureText(" ", font, proposed, TextFormatFlags.NoPadding).Width;
			}
			Size size = TextRenderer.MeasureText(text, font, proposed, flags);
			if (pWidthLimit > 0 && (pFixedWidth || size.Width > pWidthLimit))
				size.Width = pWidthLimit;
			return size;
		}

		public static bool IsStyleAvaliable(Font pFont, FontStyle pStyle)
		{
			return pFont != null && IsStyleAvaliable(pFont.Name, pStyle);
		}

		public static bool IsStyleAvaliable(string pFontName, FontStyle pStyle)
		{
			try
			{
				using (FontFamily family = new FontFamily(pFontName))
					return family.IsStyleAvailable(pStyle);
			}
			catch (ArgumentException)
			{
				// No installed family has that name.
				return false;
			}
		}

		/// <summary>
		/// The styles the family offers, Regular first when it has it.
		/// </summary>
		public static FontStyle[] AvaliableStyles(string pFontName)
		{
			List<FontStyle> styles = new List<FontStyle>();
			foreach (FontStyle style in s_Styles)
				if (IsStyleAvaliable(pFontName, style))
					styles.Add(style);
			return styles.ToArray();
		}
	}
}
