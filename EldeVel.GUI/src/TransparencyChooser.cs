namespace EldeVel.GUI
{
	using System.Windows.Forms;

	/// <summary>
	/// A slider for an object's transparency, from 0 (opaque) to 255.
	/// </summary>
	public class TransparencyChooser : UserControl
	{
		private readonly TrackBar m_Bar = new TrackBar { Dock = DockStyle.Fill, Maximum = 255, TickFrequency = 32 };

		public TransparencyChooser()
		{
			Controls.Add(m_Bar);
		}

		public float Transparency
		{
			get { return m_Bar.Value; }
			set { m_Bar.Value = System.Math.Max(0, System.Math.Min(255, (int)value)); }
		}
	}
}
