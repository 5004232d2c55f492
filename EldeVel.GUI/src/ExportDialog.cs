namespace EldeVel.GUI
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;

	using EldeVel.Localization;
	using EldeVel.Model;
	using EldeVel.Model.Interface;
	using EldeVel.Utility;

	/// <summary>
	/// Common part of the export dialogs: the target path with its browse button, the page range
	/// and the Ok and Cancel buttons. Ok runs Export and closes the dialog with OK; a failed export
	/// is reported and leaves the dialog open.
	/// </summary>
	public abstract class ExportDialog : EldeVelDialog
	{
		public int m_nTotalPages;
		public Document Doc;
		public IController m_pPresenter;

		protected readonly FlowLayoutPanel m_Panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
		protected readonly TextBox m_Path = new TextBox { Width = 240 };
		private readonly RadioButton m_All = new RadioButton { Text = Locale.FAllPages, Checked = true, AutoSize = true };
		private readonly RadioButton m_Range = new RadioButton { Text = Locale.Fpages, AutoSize = true };
		private readonly NumericUpDown m_From = new NumericUpDown { Minimum = 1, Width = 50 };
		private readonly NumericUpDown m_To = new NumericUpDown { Minimum = 1, Width = 50 };

		protected ExportDialog(string title)
		{
			Text = title;
			Controls.Add(m_Panel);
			var browse = new Button { Text = Locale.Fhtmlbrowse, AutoSize = true };
			browse.Click += (s, e) => Browse();
			m_Panel.Controls.Add(Row(m_Path, browse));
			m_Panel.Controls.Add(new Label { Text = Locale.FExportRange, AutoSize = true });
			m_Panel.Controls.Add(Row(m_All, m_Range, new Label { Text = Locale.Ffrom, AutoSize = true }, m_From, new Label { Text = Locale.Fto, AutoSize = true }, m_To));
		}

		/// <summary>
		/// Adds the Ok and Cancel row; each dialog calls it after its own rows.
		/// </summary>
		protected void AddButtons()
		{
			var ok = new Button { Text = Locale.Ok };
			var cancel = new Button { Text = Locale.Cancel, DialogResult = DialogResult.Cancel };
			ok.Click += (s, e) => OK();
			CancelButton = cancel;
			m_Panel.Controls.Add(Row(ok, cancel));
		}

		protected override void OnLoad(EventArgs e)
		{
			m_From.Maximum = m_To.Maximum = Math.Max(1, m_nTotalPages);
			m_To.Value = m_To.Maximum;
			base.OnLoad(e);
		}

		protected override void OK()
		{
			try
			{
				Export();
				base.OK();
			}
			catch (Exception ex)
			{
				ExceptionService.Instance.HandleException(Locale.Ffailsave, ex);
			}
		}

		/// <summary>
		/// Writes the chosen pages to m_Path.
		/// </summary>
		public abstract void Export();

		protected virtual void Browse()
		{
			using (var dialog = new FolderBrowserDialog { SelectedPath = m_Path.Text })
			{
				if (dialog.ShowDialog(this) == DialogResult.OK)
					m_Path.Text = dialog.SelectedPath;
			}
		}

		/// <summary>
		/// Zero-based indexes of the pages in the chosen range.
		/// </summary>
		protected IEnumerable<int> PageIndexes()
		{
			int from = m_All.Checked ? 1 : (int)m_From.Value;
			int to = m_All.Checked ? m_nTotalPages : (int)m_To.Value;
			for (int i = from; i <= to; i++)
				yield return i - 1;
		}

		/// <summary>
		/// Size mode 2 takes the given size; otherwise the page's own size is scaled by percent.
		/// </summary>
		protected static Size ImageSize(Page page, int sizeMode, int percent, Size size)
		{
			if (sizeMode == 2)
				return size;
			return new Size(Math.Max(1, (int)(page.Frame.Width * percent / 100)), Math.Max(1, (int)(page.Frame.Height * percent / 100)));
		}

		protected static Image Render(IEngine engine, Page page, Size size)
		{
			var image = new Bitmap(size.Width, size.Height);
			using (Graphics graphics = Graphics.FromImage(image))
				engine.ToImage(page, graphics, size.Width, size.Height, (int)page.Frame.Width, (int)page.Frame.Height, false);
			return image;
		}

		protected static FlowLayoutPanel Row(params Control[] controls)
		{
			var row = new FlowLayoutPanel { AutoSize = true, WrapContents = false };
			row.Controls.AddRange(controls);
			return row;
		}
	}
}
