namespace EldeVel.GUI
{
	using System;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.IO;
	using System.Linq;
	using System.Windows.Forms;

	using EldeVel.Localization;
	using EldeVel.Model.Interface;

	/// <summary>
	/// Exports the chosen pages of the book as one image file each into m_pDirName, named after the
	/// book with the page number. m_nCodec picks the format; the Setup button edits the size,
	/// JPEG quality and TIFF compression through ExportImageSetup.
	/// </summary>
	public class ExportImage : ExportDialog
	{
		private static readonly string[] Extensions = { "bmp", "jpg", "tif", "png", "gif" };
		private static readonly ImageFormat[] Formats = { ImageFormat.Bmp, ImageFormat.Jpeg, ImageFormat.Tiff, ImageFormat.Png, ImageFormat.Gif };

		public IEngine m_pEngine;
		public string m_pDirName;
		public int m_nCodec;
		public int m_nPACK;
		public int m_nProp;
		public int m_nQuality;
		public int m_nScale;
		public int m_nSizeMode;
		public Size m_nSize;

		private readonly ComboBox m_Codec = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };

		public ExportImage() : base(Locale.FExportImage)
		{
			m_Codec.Items.AddRange(new object[] { "BMP", "JPEG", "TIFF", "PNG", "GIF" });
			var setup = new Button { Text = Locale.Fsetup, AutoSize = true };
			setup.Click += (s, e) => Setup();
			m_Panel.Controls.Add(Row(new Label { Text = Locale.FImageFormat, AutoSize = true }, m_Codec, setup));
			AddButtons();
		}

		protected override void OnLoad(EventArgs e)
		{
			m_Path.Text = m_pDirName;
			m_Codec.SelectedIndex = m_nCodec >= 0 && m_nCodec < Extensions.Length ? m_nCodec : 0;
			base.OnLoad(e);
		}

		private void Setup()
		{
			using (var setup = new ExportImageSetup { m_nPACK = m_nPACK, m_nProp = m_nProp, m_nQuality = m_nQuality, m_nScale = m_nScale, m_nSizeMode = m_nSizeMode, m_nSize = m_nSize })
			{
				if (setup.ShowDialog(this) != DialogResult.OK)
					return;
				m_nPACK = setup.m_nPACK;
				m_nProp = setup.m_nProp;
				m_nQuality = setup.m_nQuality;
				m_nScale = setup.m_nScale;
				m_nSizeMode = setup.m_nSizeMode;
				m_nSize = setup.m_nSize;
			}
		}

		protected override void OK()
		{
			m_pDirName = m_Path.Text;
			m_nCodec = m_Codec.SelectedIndex;
			if (PageIndexes().Any(i => File.Exists(FileName(i)))
			    && EldeVel.Utility.MessageBox.Show(Locale.Fexportexistrepmany, Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
				return;
			base.OK();
		}

		private string FileName(int index)
		{
			string name = string.IsNullOrEmpty(Doc.Filename) ? "Page" : Path.GetFileNameWithoutExtension(Doc.Filename);
			return Path.Combine(m_pDirName, name + "_" + (index + 1) + "." + Extensions[m_nCodec]);
		}

		public override void Export()
		{
			Directory.CreateDirectory(m_pDirName);
			ImageCodecInfo codec = ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == Formats[m_nCodec].Guid);
			var parameters = new EncoderParameters(1);
			parameters.Param[0] = m_nCodec == 1 ? new EncoderParameter(Encoder.Quality, (long)m_nQuality)
				: new EncoderParameter(Encoder.Compression, (long)(m_nPACK == 1 ? EncoderValue.CompressionRle : EncoderValue.CompressionNone));
			foreach (int i in PageIndexes())
			{
				using (Image image = Render(m_pEngine, Doc.Pages[i], ImageSize(Doc.Pages[i], m_nSizeMode, m_nScale, m_nSize)))
				{
					if (m_nCodec == 1 || m_nCodec == 2)
						image.Save(FileName(i), codec, parameters);
					else
						image.Save(FileName(i), Formats[m_nCodec]);
				}
			}
		}
	}
}
