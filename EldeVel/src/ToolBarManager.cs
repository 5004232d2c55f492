using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using CommonConfiguration;
using EldeVel.Configuration;
using EldeVel.Controller;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Model.Settings;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Model.SingletonRepository;
using EldeVel.Utility;

namespace EldeVel
{
    /// <summary>
    /// Builds the toolbars of the main form and of the full screen form from the mouse person's
    /// commands: a button executes its command and follows the command's Enabled and Checked state.
    /// Icon size and captions come from the settings (TBSizeBig, TBTextShow).
    /// </summary>
    public sealed class ToolBarManager
    {
        private static readonly GuiCommandType[] FileCommands = { GuiCommandType.FileNew, GuiCommandType.FileOpen, GuiCommandType.FileSave,
            GuiCommandType.Cut, GuiCommandType.Copy, GuiCommandType.Paste, GuiCommandType.Delete, GuiCommandType.TP_Undo, GuiCommandType.TP_Redo };
        private static readonly GuiCommandType[] PageCommands = { GuiCommandType.GoToPreviousPage, GuiCommandType.GoToNextPage,
            GuiCommandType.AddNewPage, GuiCommandType.FullScreen };
        private static readonly GuiCommandType[] ToolCommands = { GuiCommandType.Selection, GuiCommandType.PenBlack, GuiCommandType.PenRed,
            GuiCommandType.PenBlue, GuiCommandType.PenGreen, GuiCommandType.FancyPen, GuiCommandType.Highlighter, GuiCommandType.Eraser,
            GuiCommandType.Line, GuiCommandType.DrawVariantShape, GuiCommandType.Text, GuiCommandType.ShapeRecognition, GuiCommandType.Cloner,
            GuiCommandType.ZoomIn, GuiCommandType.ZoomOut };
        private static readonly GuiCommandType[] ViewCommands = { GuiCommandType.CaptureScreen, GuiCommandType.Magnifier, GuiCommandType.ScreenShade,
            GuiCommandType.Spotlight, GuiCommandType.ScreenKeyboard, GuiCommandType.DocCamera };
        private static readonly GuiCommandType[] ZoomCommands = { GuiCommandType.Zoom50, GuiCommandType.Zoom75, GuiCommandType.Zoom100,
            GuiCommandType.Zoom125, GuiCommandType.Zoom150, GuiCommandType.Zoom200, GuiCommandType.Zoom300, GuiCommandType.FitToPage, GuiCommandType.FitToWidth };

        private static ToolBarManager s_Instance;
        private readonly List<ToolBar> m_ToolBars = new List<ToolBar>();

        public static readonly ToolBar FileToolbar = Create(FileCommands);
        public static readonly ToolBar MainFormPageToolbar = Create(PageCommands);
        public static readonly ToolBar MainFormToolToolbar = Create(ToolCommands);
        public static readonly ToolBar MainFormZoomToolbar = Create(ZoomCommands);
        public static readonly ToolBar FullscreenFileToolbar = Create(FileCommands);
        public static readonly ToolBar FullscreenPageToolbar = Create(PageCommands);
        public static readonly ToolBar FullscreenToolToolbar = Create(ToolCommands);
        public static readonly ToolBar FullscreenViewToolbar = Create(ViewCommands);

        /// <summary>Makes the toolbars wait for their first use, which comes after the services start.</summary>
        static ToolBarManager() { }

        public static ToolBarManager Instance
        {
            get { return s_Instance ?? (s_Instance = new ToolBarManager()); }
        }

        private ToolBarManager()
        {
            m_ToolBars.AddRange(new[] { FileToolbar, MainFormPageToolbar, MainFormToolToolbar, MainFormZoomToolbar,
                FullscreenFileToolbar, FullscreenPageToolbar, FullscreenToolToolbar, FullscreenViewToolbar });
        }

        public bool IsIconsBig
        {
            get { return EBConfigManager.Instance().GetProperties().TBSizeBig; }
            set { EBConfigManager.Instance().GetProperties().TBSizeBig = value; }
        }

        public bool IsTextVisible
        {
            get { return EBConfigManager.Instance().GetProperties().TBTextShow; }
            set { EBConfigManager.Instance().GetProperties().TBTextShow = value; }
        }

        private static IGuiCommandManager GetGuiManager()
        {
            return ServiceManager.GetPersonManager().GetMousePerson().GuiCommandManager;
        }

        private static ToolBar Create(GuiCommandType[] types)
        {
            var toolBar = new ToolBar { Appearance = ToolBarAppearance.Flat, ImageList = new ImageList(), Divider = false, Wrappable = false };
            IGuiCommandManager manager = GetGuiManager();
            foreach (GuiCommandType type in types)
            {
                IGuiCommand command = manager.GetCommand(type);
                if (command == null) continue;
                var button = new ToolBarButton { Tag = command, ToolTipText = Locale.RemoveAmps(command.ToolTipText) };
                if (command is AbstractGuiCheckableCommand)
                    button.Style = ToolBarButtonStyle.ToggleButton;
                command.Changed += delegate { UpdateButton(button); };
                toolBar.Buttons.Add(button);
            }
            toolBar.ButtonClick += (s, e) => ((IGuiCommand)e.Button.Tag).Execute();
            ResizeToolbar(toolBar);
            return toolBar;
        }

        private static void UpdateButton(ToolBarButton button)
        {
            IGuiCommand command = (IGuiCommand)button.Tag;
            button.Enabled = command.Enabled;
            button.Visible = command.Visible;
            button.ImageIndex = 2 * button.Parent.Buttons.IndexOf(button) + (command.Enabled ? 0 : 1);
            if (command is AbstractGuiCheckableCommand)
                button.Pushed = ((AbstractGuiCheckableCommand)command).Checked;
        }

        /// <summary>Fills the toolbar's image list (each command's image, then its grey one) at the set size, and its captions.</summary>
        public static void ResizeToolbar(ToolBar toolBar)
        {
            IEBProperties properties = EBConfigManager.Instance().GetProperties();
            bool big = properties.TBSizeBig;
            int size = big ? 32 : 16;
            toolBar.ImageList.Images.Clear();
            toolBar.ImageList.ImageSize = new Size(size, size);
            foreach (ToolBarButton button in toolBar.Buttons)
            {
                IGuiCommand command = (IGuiCommand)button.Tag;
                Image image = (big ? command.IconBig : command.IconSmall) ?? new Bitmap(size, size);
                toolBar.ImageList.Images.Add(image);
                toolBar.ImageList.Images.Add(ImagesHelper.MakeDisabledImage(image));
                button.Text = properties.TBTextShow ? Locale.RemoveAmps(command.ToolTipText) : "";
                UpdateButton(button);
            }
        }

        /// <summary>Lets a toolbar with captions that is wider than its screen wrap onto more rows.</summary>
        public static void FixToolbarCaptions(ToolBar toolBar)
        {
            toolBar.Wrappable = true;
        }

        public void ShowControl(Control control, bool show, bool refresh)
        {
            control.Visible = show;
            if (refresh && control.Parent != null)
                control.Parent.PerformLayout();
        }

        /// <summary>Shows or hides the main form's toolbars; a shown toolbar also needs its menu command checked.</summary>
        public void ShowToolbars(bool show, bool refresh)
        {
            IGuiCommandManager manager = GetGuiManager();
            ShowControl(FileToolbar, show && manager.IsCommandChecked(GuiCommandType.FileEditToolBar), refresh);
            ShowControl(MainFormPageToolbar, show && manager.IsCommandChecked(GuiCommandType.PageToolbar), refresh);
            ShowControl(MainFormToolToolbar, show && manager.IsCommandChecked(GuiCommandType.ToolToolBar), refresh);
            ShowControl(MainFormZoomToolbar, show && manager.IsCommandChecked(GuiCommandType.ZoomToolBar), refresh);
        }

        /// <summary>Writes which main form toolbars are shown and where, relative to the form's location.</summary>
        public void Save(Point formLocation)
        {
            var document = new XmlDocument();
            document.LoadXml("<ToolBarManager/>");
            string[] names = { "FileToolbar", "PageToolbar", "ToolToolbar", "ZoomToolbar" };
            ToolBar[] bars = { FileToolbar, MainFormPageToolbar, MainFormToolToolbar, MainFormZoomToolbar };
            for (int i = 0; i < bars.Length; i++)
            {
                XmlElement element = document.CreateElement("ToolBar");
                element.SetAttribute("Text", names[i]);
                element.SetAttribute("Show", bars[i].Visible.ToString());
                element.SetAttribute("X", bars[i].Left.ToString());
                element.SetAttribute("Y", bars[i].Top.ToString());
                document.DocumentElement.AppendChild(element);
            }
            try
            {
                document.Save(GlobalSettings.GetEldevelConfigDirectory() + "\\ToolBarManager.xml");
            }
            catch (System.Exception ex)
            {
                ExceptionService.Instance.HandleException("Unable to save the toolbar layout.", ex);
            }
        }

        public void UpdateDisabledImages()
        {
            foreach (ToolBar toolBar in m_ToolBars)
                foreach (ToolBarButton button in toolBar.Buttons)
                    UpdateButton(button);
        }

        public void UpdateDocCameraButton()
        {
            UpdateDisabledImages();
        }

        public void ToolBarsResizeAll()
        {
            foreach (ToolBar toolBar in m_ToolBars)
                ResizeToolbar(toolBar);
        }

        public void ToolBarsResizeFullscreen()
        {
            for (int i = 4; i < m_ToolBars.Count; i++)
                ResizeToolbar(m_ToolBars[i]);
        }
    }
}
