namespace EldeVel.GUI
{
	using System;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.IO;
	using System.Linq;
	using System.Text;
	using System.Windows.Forms;

	using EldeVel.Localization;
	using EldeVel.Model.Interface;

	/// <summary>
	/// Exports the chosen pages as a small web site in m_pDirName: index.html with the book's
	/// title, author and comments (each when its m_nContent flag is 1) and a table of page
	/// thumbnails, and one page_N.html a page with its image and previous, index and next links.
	/// m_nColor1..4 colour the background, the text, the table's labels and its items.
	/// </summary>
	public class ExportHTML : ExportDialog
	{
		public IEngine m_pEngine;
		public string m_pDirName;
		public int m_nProp;
		public int m_nScaleI;
		public int m_nScaleT;
		public Size m_nSizeI;
		public Size m_nSizeT;
		public int m_nSizeMode;
		public int m_nContentTitle;
		public int m_nContentComm;
		public int m_nContentAuthor;
		public Color m_nColor1;
		public Color m_nColor2;
		public Color m_nColor3;
		public Color m_nColor4;

		private readonly CheckBox m_Title = new CheckBox { Text = Locale.Ftitle, AutoSize = true };
		private readonly CheckBox m_Comm = new CheckBox { Text = Locale.Fcomments, AutoSize = true };
		private readonly CheckBox m_Author = new CheckBox { Text = Locale.Fauthor, AutoSize = true };
		private readonly Button[] m_Colors = new Button[4];

		public ExportHTML() : base(Locale.FhtmlExport)
		{
			m_Panel.Controls.Add(Row(new Label { Text = Locale.fhtmlexcont, AutoSize = true }, m_Title, m_Comm, m_Author));
			string[] names = { Locale.fhtmlbackground, Locale.fhtmltext, Locale.fhtmltablelabels, Locale.fhtmltableitems };
			var colors = Row(new Label { Text = Locale.fhtmlcolors, AutoSize = true });
			for (int i = 0; i < 4; i++)
			{
				var button = m_Colors[i] = new Button { Text = names[i], AutoSize = true };
				button.Click += (s, e) =>
				{
					using (var dialog = new ColorDialog { Color = button.BackColor })
						if (dialog.ShowDialog(this) == DialogResult.OK)
							button.BackColor = dialog.Color;
				};
				colors.Controls.Add(button);
			}
			m_Panel.Controls.Add(colors);
			var image = new Button { Text = Locale.fhtmlpageimage, AutoSize = true };
			var thumb = new Button { Text = Locale.fhtmlthumbimage, AutoSize = true };
			image.Click += (s, e) => Setup(ref m_nScaleI, ref m_nSizeI);
			thumb.Click += (s, e) => Setup(ref m_nScaleT, ref m_nSizeT);
			m_Panel.Controls.Add(Row(new Label { Text = Locale.Fsetup, AutoSize = true }, image, thumb));
			AddButtons();
		}

		protected override void OnLoad(EventArgs e)
		{
			m_Path.Text = m_pDirName;
			m_Title.Checked = m_nContentTitle == 1;
			m_Comm.Checked = m_nContentComm == 1;
			m_Author.Checked = m_nContentAuthor == 1;
			m_Colors[0].BackColor = m_nColor1;
			m_Colors[1].BackColor = m_nColor2;
			m_Colors[2].BackColor = m_nColor3;
			m_Colors[3].BackColor = m_nColor4;
			base.OnLoad(e);
		}

		/// <summary>
		/// The page image and the thumbnail share the size mode and the proportion lock.
		/// </summary>
		private void Setup(ref int scale, ref Size size)
		{
			using (var setup = new ExportImageSetup { m_nProp = m_nProp, m_nScale = scale, m_nSizeMode = m_nSizeMode, m_nSize = size, m_nQuality = 100 })
			{
				if (setup.ShowDialog(this) != DialogResult.OK)
					return;
				m_nProp = setup.m_nProp;
				m_nSizeMode = setup.m_nSizeMode;
				scale = setup.m_nScale;
				size = setup.m_nSize;
			}
		}

		protected override void OK()
		{
			m_pDirName = m_Path.Text;
			m_nContentTitle = m_Title.Checked ? 1 : 0;
			m_nContentComm = m_Comm.Checked ? 1 : 0;
			m_nContentAuthor = m_Author.Checked ? 1 : 0;
			m_nColor1 = m_Colors[0].BackColor;
			m_nColor2 = m_Colors[1].BackColor;
			m_nColor3 = m_Colors[2].BackColor;
			m_nColor4 = m_Colors[3].BackColor;
			if (File.Exists(Path.Combine(m_pDirName, "index.html"))
			    && EldeVel.Utility.MessageBox.Show(Locale.Fhtmlexist, Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
				return;
			base.OK();
		}

		public override void Export()
		{
			Directory.CreateDirectory(m_pDirName);
			int[] pages = PageIndexes().ToArray();
			string style = "body{background:" + ColorTranslator.ToHtml(m_nColor1) + ";color:" + ColorTranslator.ToHtml(m_nColor2) + "}"
			               + "th{background:" + ColorTranslator.ToHtml(m_nColor3) + "}td{background:" + ColorTranslator.ToHtml(m_nColor4) + "}";
			var index = new StringBuilder();
			if (m_nContentTitle == 1)
				index.Append("<h1>").Append(Encode(Doc.Title)).Append("</h1>\n");
			if (m_nContentAuthor == 1)
				index.Append("<p>").Append(Encode(Locale.Fauthor)).Append(' ').Append(Encode(Doc.Author)).Append("</p>\n");
			if (m_nContentComm == 1)
				index.Append("<p>").Append(Encode(Doc.Comments)).Append("</p>\n");
			index.Append("<table><tr><th>").Append(Encode(Locale.Fhcsummury)).Append("</th></tr>\n");
			for (int n = 0; n < pages.Length; n++)
			{
				int i = pages[n];
				using (Image image = Render(m_pEngine, Doc.Pages[i], ImageSize(Doc.Pages[i], m_nSizeMode, m_nScaleI, m_nSizeI)))
					image.Save(Path.Combine(m_pDirName, "img_" + (i + 1) + ".png"), ImageFormat.Png);
				using (Image image = Render(m_pEngine, Doc.Pages[i], ImageSize(Doc.Pages[i], m_nSizeMode, m_nScaleT, m_nSizeT)))
					image.Save(Path.Combine(m_pDirName, "thumb_" + (i + 1) + ".png"), ImageFormat.Png);
				string label = Encode(Locale.Fhcpage) + " " + (i + 1);
				index.Append("<tr><td><a href=\"page_").Append(i + 1).Append(".html\"><img src=\"thumb_").Append(i + 1)
					.Append(".png\"><br>").Append(label).Append("</a></td></tr>\n");
				var page = new StringBuilder("<p>");
				if (n > 0)
					page.Append("<a href=\"page_").Append(pages[n - 1] + 1).Append(".html\">").Append(Encode(Locale.Fhcprevpage)).Append("</a> ");
				page.Append("<a href=\"index.html\">").Append(Encode(Locale.Fhcindex)).Append("</a>");
				if (n < pages.Length - 1)
					page.Append(" <a href=\"page_").Append(pages[n + 1] + 1).Append(".html\">").Append(Encode(Locale.Fhcnextpage)).Append("</a>");
				page.Append("</p>\n<h2>").Append(label).Append("</h2>\n<img src=\"img_").Append(i + 1).Append(".png\">\n");
				WritePage(Path.Combine(m_pDirName, "page_" + (i + 1) + ".html"), label, style, page);
			}
			index.Append("</table>\n");
			WritePage(Path.Combine(m_pDirName, "index.html"), Encode(Doc.Title), style, index);
		}

		private static string Encode(string text)
		{
			return System.Net.WebUtility.HtmlEncode(text ?? string.Empty);
		}

		private static void WritePage(string file, string title, string style, StringBuilder body)
		{
			File.WriteAllText(file, "<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>" + title + "</title><style>" + style
			                        + "</style></head>\n<body>\n" + body + "</body></html>\n", Encoding.UTF8);
		}
	}
}
