namespace EldeVel.GUI
{
	using System.Collections.Generic;
	using System.Drawing;
	using System.Linq;
	using System.Windows.Forms;

	using EldeVel.Localization;
	using EldeVel.Model;
	using EldeVel.Model.Abstractions;
	using EldeVel.Model.Commands;
	using EldeVel.Model.Drawn;
	using EldeVel.Model.Interface;
	using EldeVel.Model.Property;
	using EldeVel.Utility;

	/// <summary>
	/// Edits the transparency of the selected objects. It starts from the first object that has
	/// one; Ok gives the originals and changed clones to the command manager as one property
	/// change, so it can be undone. Locked objects keep theirs, and a group passes it to its
	/// children.
	/// </summary>
	public class PropertyDialogForSelection : EldeVelDialog
	{
		private readonly IController m_Controller;
		private readonly Selection m_Selection;
		private readonly TransparencyChooser m_Chooser = new TransparencyChooser { Dock = DockStyle.Top, Height = 48 };

		public PropertyDialogForSelection(IController controller, IView view, Selection selection)
		{
			m_Controller = controller;
			m_Selection = selection;
			Text = Locale.SelectionProperties;
			ClientSize = new Size(300, 110);
			var ok = new Button { Text = Locale.Ok, Location = new Point(130, 75) };
			var cancel = new Button { Text = Locale.Cancel, Location = new Point(215, 75), DialogResult = DialogResult.Cancel };
			ok.Click += (s, e) => OK();
			cancel.Click += (s, e) => Close();
			Controls.AddRange(new Control[] { m_Chooser, new Label { Text = Locale.Transparency, Dock = DockStyle.Top }, ok, cancel });
			ObjectWithProperties first = selection.FirstOrDefault(o => o.Properties.ContainsKey(PropertyTypes.Transparency));
			if (first != null)
				m_Chooser.Transparency = ((TransparencyPropertyValue)first.Properties[PropertyTypes.Transparency]).Transparency;
		}

		protected override void OK()
		{
			var changed = new List<ObjectWithProperties>();
			foreach (ObjectWithProperties owp in m_Selection)
			{
				ObjectWithProperties clone = owp.Clone();
				Apply(clone, new TransparencyPropertyValue(m_Chooser.Transparency));
				changed.Add(clone);
			}
			var p = new GetCommandParams(CommandType.ChangeProperties, CommandStyle.Regular, m_Selection, changed, m_Controller);
			CommandManager.Instance.ModifySelection(p, PointF.Empty, PointF.Empty, false, m_Controller);
			base.OK();
		}

		private static void Apply(ObjectWithProperties owp, TransparencyPropertyValue value)
		{
			if (owp.LockMode != LockMode.None)
				return;
			if (owp is Group)
				foreach (ObjectWithProperties child in (Group)owp)
					Apply(child, value);
			if (owp.Properties.ContainsKey(PropertyTypes.Transparency))
				owp.Properties[PropertyTypes.Transparency] = value;
		}
	}
}
