using EldeVel.Model.Interface;
using EldeVel.Localization;

namespace EldeVel.EldeVelGuiCommands.CustomizingCommands
{
    /// <summary>
    /// Holds no state of its own; the forms, controller and command type it passes to the base are
    /// what tie it to the shape tool.
    /// </summary>
    internal sealed class ShapeCustomizeGuiCommand : CustomizeGuiCommandBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pPerson">Local access to the data structure</param>
        /// <param name="pForm">Local access to the MainForm (GUI)</param>
        public ShapeCustomizeGuiCommand(IPerson pPerson, MainForm pForm, FullScreenForm pFScreenForm, IController pController)
            : base(pPerson, pForm, pFScreenForm, pController, Utility.GuiCommandType.CustomizeShape, Locale.CustomizeShapes)
        {
        }


        /// <summary>
        /// Call the method of the IPerson control to customize shape tool properties
        /// </summary>
        public override void Execute()
        {
            // Passes the "shape" key and the shape profile's current index, so the dialog opens on
            // the shape preset that is in use now; the pen commands follow the same pattern with
            // their own key.
            CustomizingExecute("shape", Person.Profile.ShapeProfile.CurrentIndex);
        }
    }
}
