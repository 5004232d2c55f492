namespace EldeVel.GUI
{
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.IO;
	using System.Windows.Forms;

	using EldeVel.Localization;
	using EldeVel.Model;

	using PdfSharp.Drawing;
	using PdfSharp.Pdf;

	/// <summary>
	/// Exports the chosen pages into one PDF file, a PDF page a book page, each holding the page's
	/// picture at the page's size, drawn by the active view's engine.
	/// </summary>
	public class ExportPDF : ExportDialog
	{
		public ExportPDF() : base(Locale.FExportPDF)
		{
			AddButtons();
		}

		protected override void Browse()
		{
			using (var dialog = new SaveFileDialog { Filter = "PDF (*.pdf)|*.pdf", FileName = m_Path.Text })
			{
				if (dialog.ShowDialog(this) == DialogResult.OK)
					m_Path.Text = dialog.FileName;
			}
		}

		protected override void OnLoad(System.EventArgs e)
		{
			if (!string.IsNullOrEmpty(Doc.Filename))
				m_Path.Text = Path.ChangeExtension(Doc.Filename, "pdf");
			base.OnLoad(e);
		}

		public override void Export()
		{
			using (var pdf = new PdfDocument())
			{
				pdf.Info.Title = Doc.Title;
				pdf.Info.Author = Doc.Author;
				foreach (int i in PageIndexes())
				{
					Page page = Doc.Pages[i];
					var stream = new MemoryStream();
					using (Image image = Render(m_pPresenter.ActiveView.Engine, page, ImageSize(page, 1, 100, Size.Empty)))
						image.Save(stream, ImageFormat.Png);
					stream.Position = 0;
					PdfPage pdfPage = pdf.AddPage();
					pdfPage.Width = page.Frame.Width;
					pdfPage.Height = page.Frame.Height;
					using (XGraphics graphics = XGraphics.FromPdfPage(pdfPage))
					using (XImage picture = XImage.FromStream(stream))
						graphics.DrawImage(picture, 0, 0, pdfPage.Width.Point, pdfPage.Height.Point);
				}
				pdf.Save(m_Path.Text);
			}
		}
	}
}
