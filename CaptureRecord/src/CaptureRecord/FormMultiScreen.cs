/*
 * Lets the user pick the monitor to record when there is more than one. It draws the monitors
 * in their arrangement, scaled down and numbered; a click selects a monitor, and a second click
 * on it takes the selection back. OK keeps the choice in m_nMonitorIndex: the monitor's index in
 * Screen.AllScreens, or -1 for all monitors together, which is also the choice while none is
 * selected.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CaptureRecord
{
	public class FormMultiScreen : Form
	{
		public int m_nMonitorIndex = -1;

		private readonly Panel m_Map = new Panel();

		public FormMultiScreen()
		{
			Text = ToolLocalizationCS.Locale.SelectDisplay;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			TopMost = true;
			ClientSize = new Size(300, 230);

			Label label = new Label();
			label.Text = ToolLocalizationCS.Locale.Click;
			label.SetBounds(10, 8, 280, 20);
			m_Map.SetBounds(10, 30, 280, 150);
			m_Map.BackColor = SystemColors.AppWorkspace;
			m_Map.Paint += Map_Paint;
			m_Map.MouseClick += Map_MouseClick;
			Button btnOK = new Button(), btnCancel = new Button();
			btnOK.Text = ToolLocalizationCS.Locale.Ok;
			btnOK.DialogResult = DialogResult.OK;
			btnOK.SetBounds(130, 192, 75, 26);
			btnCancel.Text = ToolLocalizationCS.Locale.Cancel;
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.SetBounds(215, 192, 75, 26);
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			Controls.AddRange(new Control[] { label, m_Map, btnOK, btnCancel });
		}

		/// <summary>
		/// Where each monitor lies on the map: the virtual desktop scaled to fit, centred.
		/// </summary>
		private Rectangle[] MonitorRects()
		{
			Rectangle desk = SystemInformation.VirtualScreen;
			float scale = Math.Min((m_Map.Width - 10f) / desk.Width, (m_Map.Height - 10f) / desk.Height);
			float left = (m_Map.Width - desk.Width * scale) / 2, top = (m_Map.Height - desk.Height * scale) / 2;
			Screen[] screens = Screen.AllScreens;
			Rectangle[] rects = new Rectangle[screens.Length];
			for (int i = 0; i < screens.Length; i++)
			{
				Rectangle b = screens[i].Bounds;
				rects[i] = Rectangle.Round(new RectangleF(left + (b.Left - desk.Left) * scale, top + (b.Top - desk.Top) * scale,
					b.Width * scale, b.Height * scale));
			}
			return rects;
		}

		private void Map_Paint(object sender, PaintEventArgs e)
		{
			Rectangle[] rects = MonitorRects();
			for (int i = 0; i < rects.Length; i++)
			{
				bool selected = m_nMonitorIndex == -1 || m_nMonitorIndex == i;
				e.Graphics.FillRectangle(selected ? SystemBrushes.Highlight : SystemBrushes.Control, rects[i]);
				e.Graphics.DrawRectangle(Pens.Black, rects[i]);
				TextRenderer.DrawText(e.Graphics, (i + 1).ToString(), Font, rects[i],
					selected ? SystemColors.HighlightText : SystemColors.ControlText,
					TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
			}
		}

		private void Map_MouseClick(object sender, MouseEventArgs e)
		{
			Rectangle[] rects = MonitorRects();
			for (int i = 0; i < rects.Length; i++)
			{
				if (rects[i].Contains(e.Location))
				{
					m_nMonitorIndex = m_nMonitorIndex == i ? -1 : i;
					m_Map.Invalidate();
				}
			}
		}
	}
}
