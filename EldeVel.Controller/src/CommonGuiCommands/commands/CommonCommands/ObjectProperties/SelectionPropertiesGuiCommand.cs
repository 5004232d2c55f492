/*
 * Offers a properties window for the current selection, but only when that selection holds at
 * least one unlocked object of a listed drawing or autoshape type. Groups are searched through
 * recursively. CanExecute does this check and drives both Enabled and Execute. Execute opens the
 * window for the whole selection and registers it as the popup of the person's tool palette. In
 * the Interactive application type, it also closes the window when the view mode changes.
 * OnWindowClosed undoes both registrations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EldeVel.Model;
using EldeVel.Model.Interface;
using EldeVel.Utility;
using EldeVel.Controller.CommonGuiCommands.Base;
using System.Windows.Threading;
using EldeVel.Localization;
using System.Windows;
using EldeVel.Model.Interface.Parameters;
using WPFScreen = System.Windows.Forms.Screen;
using EldeVel.Graphics;
using EldeVel.Model.SingletonRepository;
using EldeVel.Configuration;
using EldeVel.Model.Abstractions;

namespace EldeVel.Controller.CommonGuiCommands.commands.CommonCommands.ObjectProperties
{
	/// <summary>
	/// Enabled is recomputed from the selection each time it is read, so the command follows
	/// selection changes without a separate notification.
	/// </summary>
	public class SelectionPropertiesGuiCommand : AbstractGuiCommand
	{
		#region fields
		private readonly IController m_controller;
		#endregion

		/// <summary>
		/// Types are matched exactly, so a subclass of a listed type does not count. Group is
		/// listed, but GetAllowedObjects never adds a group itself; it only looks through the
		/// group's contents.
		/// </summary>
		private readonly List<Type> m_allowableObjectTypes = new List<Type>(new[]
		                                                                    	{
		                                                                    		typeof (EldeVel.Model.Drawn.Group),
		                                                                    		typeof (EldeVel.Model.Drawn.Line),
		                                                                    		typeof (EldeVel.Model.Drawn.Pen),
		                                                                    		typeof (EldeVel.Model.Drawn.Highliter),
		                                                                    		typeof (EldeVel.Model.Drawn.Text),
		                                                                    		typeof (EldeVel.Model.Drawn.ImageObject),
		                                                                    		typeof (EldeVel.Model.Autoshapes.Braces),
		                                                                    		typeof (EldeVel.Model.Autoshapes.BracketsWithRoundedCorners),
		                                                                    		typeof (EldeVel.Model.Autoshapes.Circle),
		                                                                    		typeof (EldeVel.Model.Autoshapes.Cube),
		                                                                    		typeof (EldeVel.Model.Autoshapes.CuttedSquare),
		                                                                    		typeof (EldeVel.Model.Autoshapes.Cylinder),
		                                                                    		typeof (EldeVel.Model.Autoshapes.DoubleArrow),
		                                                                    		typeof (EldeVel.Model.Autoshapes.Hexagon),
		                                                                    		typeof (EldeVel.Model.Autoshapes.IsoscelesTriangle),
		                                                                    		typeof (EldeVel.Model.Autoshapes.Parallelogram),
		                                                                    		typeof (EldeVel.Model.Autoshapes.RectNote),
		                                                                    		typeof (EldeVel.Model.Autoshapes.Rhomb),
		                                                                    		typeof (EldeVel.Model.Autoshapes.RightTriangle),
		                                                                    		typeof (EldeVel.Model.Autoshapes.RoundBrackets),
		                                                                    		typeof (EldeVel.Model.Autoshapes.RoundedSquare),
		                                                                    		typeof (EldeVel.Model.Autoshapes.RoundNote),
		                                                                    		typeof (EldeVel.Model.Autoshapes.SingleArrow),
		                                                                    		typeof (EldeVel.Model.Autoshapes.Square),
		                                                                    		typeof (EldeVel.Model.Autoshapes.Star),
		                                                                    		typeof (EldeVel.Model.Autoshapes.Sun),
		                                                                    		typeof (EldeVel.Model.Autoshapes.Trapezium),
		                                                                    	});

		#region IGuiCommand Members
		public override bool Enabled
		{
			get
			{
				// When the computed state differs from the stored one, it is saved and OnChanged
				// is raised, so listeners hear about the change when Enabled is read.
				bool state = CanExecute();
				if (state != base.Enabled)
				{
					base.Enabled = state;
					OnChanged(EventArgs.Empty);
				}
				return base.Enabled;
			}
			set
			{
				// Setting true has effect only while CanExecute holds, and this path never raises
				// OnChanged.
				bool state = CanExecute();
				base.Enabled = (value && state);
			}
		}

		#endregion
		
		public SelectionPropertiesGuiCommand(IPerson pPerson, IController pController) : base(pPerson, GuiCommandType.SelectionProperties, Locale.SetItemProperties)
		{
			m_controller = pController;
		}

		public override void Execute()
		{
			if (!CanExecute())
			{
				return;
			}
			// The whole selection is handed to the window, locked and unlisted objects included;
			// the filter is used only to decide whether the command may run.
			var selection = m_controller.ActiveView.GetSelection();
			m_window = new PropertiesWindow(m_controller, m_controller.ActiveView)
			                  	{
			                  		Topmost = true
			                  	};
			m_window.InitWindow(this.Person, selection);
			// An exception is thrown if the person has no tool palette, after the window has been
			// built but before it is shown.
			m_toolPalette = ServiceManager.GetToolPalettesForm().GetPersonToolPalette(this.Person.PersonID, true);
			if (m_toolPalette == null)
			{
				throw new Exception("Tool palette for given person (personId = " + this.Person.PersonID + ") not found");
			}
			m_toolPalette.RegisterPopupWindow(m_window);
			// The view-mode handler is attached only in Interactive mode, and OnWindowClosed
			// removes it under the same condition, so the two always match.
			if (GlobalSettings.AppType == GlobalSettings.ApplicationType.Interactive)
			{
				TopMostFormManager.Instance.OnViewModeChanging += CloseWindow;
			}
			m_window.Closed += OnWindowClosed;
			m_window.Show();
			m_window.InvalidateVisual();
		}

		/// <summary>
		/// Runs once the window closes, whether the user closed it or CloseWindow did.
		/// </summary>
		private void OnWindowClosed(object sender, EventArgs e)
		{
			if (ReferenceEquals(sender, m_window))
			{
				m_toolPalette.RegisterPopupWindow(null);
			}
			if (GlobalSettings.AppType == GlobalSettings.ApplicationType.Interactive)
			{
				TopMostFormManager.Instance.OnViewModeChanging -= CloseWindow;
			}
		}

		private void CloseWindow(object sender, EventArgs e)
		{
			if (m_window != null)
			{
				m_window.Close();
			}
		}

		private bool CanExecute()
		{
			if (m_controller == null || m_controller.ActiveView == null || Person == null)
			{
				return false;
			}
			return GetAllowedObjects(m_controller.ActiveView.GetSelection()).Count > 0;
		}

		/// <summary>
		/// Returns every unlocked object of a listed type, flattening nested groups. A locked group
		/// hides all of its members. For example, with a selection of [locked Pen, unlocked
		/// Group{Pen, Circle}], the result has 2 objects.
		/// </summary>
		private List<ObjectWithProperties> GetAllowedObjects(IEnumerable<ObjectWithProperties> selection)
		{
			var objects = new List<ObjectWithProperties>();
			foreach (var obj in selection)
			{
				// only unlocked objects are taken; groups are handled separately -
				// all contained items are checked recursively
				if (obj.LockMode == LockMode.None)
				{
					if (obj is EldeVel.Model.Drawn.Group)
					{
						List<ObjectWithProperties> subObjects = GetAllowedObjects(obj as EldeVel.Model.Drawn.Group);
						objects.AddRange(subObjects);						
					}
					else
					{
						var type = obj.GetType();
						if (m_allowableObjectTypes.Contains(type))
						{
							objects.Add(obj);
						}
					}
				}
			}
			return objects;
		}
		#region fields

		private PropertiesWindow m_window;
		private IToolPalette m_toolPalette;

		#endregion
	}
}
