/*
 * Registry of IGuiCommand objects, linked to the IPerson it exposes, that looks up commands by
 * GuiCommandType and gets or sets their enabled and checked state by type.
 */
using EldeVel.Utility;

namespace EldeVel.Model.Interface
{
    public interface IGuiCommandManager
    {
        IPerson Person { get; }
        void CheckCommand(GuiCommandType pType, bool pChecked);
        void EnableCommand(GuiCommandType pType, bool pEnabled);
        IGuiCommand GetCommand(GuiCommandType pType);
        bool IsCommandChecked(GuiCommandType pType);
        bool IsCommandEnabled(GuiCommandType pType);
        void Register(IGuiCommand pCommand);
        void SetDocCameraExecutableFile(string pExeFilePath);
        void SelectFirstAvailableZoomCommand(GuiCommandType pZoomGuiCommand);
        GuiCommandType GetSelectedZoomCommand();
        void SelectZoomCommand(GuiCommandType pZoomGuiCommand, bool needToCheck);
        void SelectZoomCommand(GuiCommandType pZoomGuiCommand);
        /// <summary>
        /// Zoom commands can be selected by command type or by a uint zoom value. The bool
        /// overloads add a needToCheck or an isCheckNoneIfNoMatch flag.
        /// </summary>
        void SelectZoomCommand(uint zoom, bool isCheckNoneIfNoMatch);
        void SelectZoomCommand(uint zoom);
    }
}
