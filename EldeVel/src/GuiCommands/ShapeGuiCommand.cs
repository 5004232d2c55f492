/*
 * Switches the editor into shape-drawing mode for the shape chosen by this radio command's
 * SelectedIndex. That one index does two jobs. It picks the property set from ShapeProfile's
 * profile list, and through the switch it picks the autoshape type for a new
 * SimpleObjectCreationFactory, which is handed to the controller. After that, the current colour,
 * transparency, line weight and line style values in ShapeProfile are reset. The controller is
 * then put into object-creation mode with the Form cursor and auto-grouping off, and the command
 * marks itself checked.
 */
using CommonGuiCommands;
using CommonGuiCommands.@base;

using EldeVel.GuiCommands.EldeVelCommandManager;
using EldeVel.Localization;
using EldeVel.Model.Factory;
using EldeVel.Model.Interface;
using EldeVel.Model.Autoshapes;
using EldeVel.Model.Profiler;
using EldeVel.Utility;

using System.Drawing;

namespace EldeVel.GuiCommands
{

    /// <summary>
    /// Wählt die zu zeichnende Form (Klammern, Kreis, Würfel, Stern, Pfeil, ...)
    /// </summary>
    internal class ShapeGuiCommand : AbstractGuiRadioCommand
    {
        private readonly IController m_Controller;

        public ShapeGuiCommand(IController pController)
            : base(GuiCommandManager.CommandNames.Shapes, Locale.Shapes)
        {
            m_Controller = pController;
        }

        public override void Execute()
        {
            // Looked up before the switch, so an index outside the profile list throws here before
            // any factory is set. The same index picks the profile here and the shape type below,
            // so a shape only gets its own properties if the list order matches the case numbers.
            Model.Property.AbstractPropertySet properties = ShapeProfile.Instance.GetProfiles()[this.SelectedIndex];
            // Cases 0 to 20 each map one index to a shape type; for example, index 16 builds a
            // SingleArrow with the profile at position 16. An index with no case leaves SetFactory
            // uncalled, while the resets and mode changes below still run.
            switch (SelectedIndex)
            {
                case 0:// FormBraces:
                    // The second argument is null for every shape; only the type and the property
                    // set differ between cases.
                    m_Controller.SetFactory(new SimpleObjectCreationFactory(typeof(Braces), null, properties));
                    break;
                case 1:// FormBracketsWithRoundedCorners:
                    m_Controller.SetFactory(new SimpleObjectCreationFactory(typeof(BracketsWithRoundedCorners), null, properties));
                    break;
                case 2:// FormKreis:
                    m_Controller.SetFactory(new SimpleObjectCreationFactory(typeof(Circle), null, properties));
                    break;
                case 3:// FormCube:
                    m_Controller.SetFactory(new SimpleObjectCreationFactory(typeof(Cube), null, properties));
                    break;
                case 4:// FormCuttedSquare:
                    m_Controller.SetFactory(new SimpleObjectCreationFactory(typeof(CuttedSquare), null, properties));
                    break;
                case 5:// FormCylinder:
                    m_Controller.SetFactory(new SimpleObjectCreationFactory(typeof(Cylinder), null, properties));
                    break;
                case 6:// FormDoubleArrow:
                    m_Controller.SetFactory(new SimpleObjectCreationFactory(typeof(DoubleArrow), null, properties));
                    break;
                case 7:// FormHexagon:
                    m_Controller.SetFactory(new SimpleObjectCreationFactory(typeof(Hexagon), null, properties));
                    break;
                case 8:// FormIsoscelesTriangle:
                    m_Controller.SetFactory(new SimpleObjectCreationFactory(typeof(IsoscelesTriangle), null, properties));
                    break;
                case 9:// FormParallelogram:
                    m_Controller.SetFactory(new SimpleObjectCreationFactory(typeof(Parallelogram), null, properties));
                    break;
                case 10:// FormRectNote:
                    m_Controller.SetFactory(new SimpleObjectCreationFactory(typeof(RectNote), null, properties));
                    break;
                case 11:// FormRhomb:
                    m_Controller.SetFactory(new SimpleObjectCreationFactory(typeof(Rhomb), null, properties));
                    break;
                case 12:// FormRightTriangle:
                    m_Controller.SetFactory(new SimpleObjectCreationFactory(typeof(RightTriangle), null, properties));
                    break;
                case 13:// FormRoundBrackets:
                    m_Controller.SetFactory(new SimpleObjectCreationFactory(typeof(RoundBrackets), null, properties));
                    break;
                case 14:// FormRoundedSquare:
                    m_Controller.SetFactory(new SimpleObjectCreationFactory(typeof(RoundedSquare), null, properties));
                    break;
                case 15:// FormRoundNote:
                    m_Controller.SetFactory(new SimpleObjectCreationFactory(typeof(RoundNote), null, properties));
                    break;
                case 16:// FormArrow:
                    m_Controller.SetFactory(new SimpleObjectCreationFactory(typeof(SingleArrow), null, properties));
                    break;
                case 17:// FormSquare:
                    m_Controller.SetFactory(new SimpleObjectCreationFactory(typeof(Square), null, properties));
                    break;
                case 18:// FormStar:
                    m_Controller.SetFactory(new SimpleObjectCreationFactory(typeof(Star), null, properties));
                    break;
                case 19:// FormSun:
                    m_Controller.SetFactory(new SimpleObjectCreationFactory(typeof(Sun), null, properties));
                    break;
                case 20:// FormTrapezium:
                    m_Controller.SetFactory(new SimpleObjectCreationFactory(typeof(Trapezium), null, properties));
                    break;
            }

            // Outline and back colour go back to Color.Empty, transparency and line weight to -1,
            // and line style to NotSpecified. This happens for every index, including one with no
            // matching case.
            ShapeProfile.Instance.CurrentOutlineColor = Color.Empty;
            ShapeProfile.Instance.CurrentBackColor = Color.Empty;
            ShapeProfile.Instance.CurrentTransparency = -1;
            ShapeProfile.Instance.CurrentLineWeight = -1;
            ShapeProfile.Instance.CurrentLineStyle = LineStylePropertyValues.NotSpecified;
            // Mode, cursor and AutoGroup are set after the factory, so once the controller is in
            // ObjectCreation mode it already holds the selected shape's factory.
            m_Controller.Mode = PresenterMode.ObjectCreation;
            m_Controller.CreationMouseCursor=MouseCursor.Form;
            m_Controller.AutoGroup = false;
            // Set last, so an exception from the profile lookup or any controller call leaves the
            // radio item unchecked.
            this.Checked = true;
        }
    }

}
