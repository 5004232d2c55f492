/*
 * Implements the New command, which erases every page of the whiteboard document after offering to
 * save unsaved content. Its enabled state follows DrawingToolManager.IsWBContainsObjects and is
 * refreshed on every controller ModelChanged event. Execute checks the first ten pages for content
 * and consults the shared WhiteBoardGuiCommand.IsWBSaved flag. It then either erases at once or
 * asks Yes/No/Cancel; on a true answer it runs the PageSet command with a callback that erases
 * only after a successful save. EraseAllData clears objects, backgrounds and undo history, jumps
 * to page 0 and sets IsWBSaved, so the next erase does not prompt.
 */
using System;
using System.Drawing;
using System.Windows;

using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Commands;
using EldeVel.Model.Interface;
using EldeVel.Model.SingletonRepository;
using EldeVel.Utility;

using MessageBox = EldeVel.InteractionControls.InteractionMessageBox;

namespace EldeVel.DrawingTool.GuiCommands
{
    sealed class WBEraseAllGuiCommand : AbstractGuiCommand
    {
        private readonly IController m_Controller;


        public WBEraseAllGuiCommand(IPerson pPerson, IController pController)
            : base(pPerson, GuiCommandType.New, Locale.New)
        {
            m_Controller = pController;
            // Computed before subscribing, so the command starts in the right state rather than
            // waiting for the first model change.
            UpdateEnabledStatus();
            m_Controller.ModelChanged += Controller_ModelChanged;
        }

        void Controller_ModelChanged(object sender, Model.Interface.Parameters.ModelChangedEventArgs e)
        {
            UpdateEnabledStatus();
        }

        private void UpdateEnabledStatus()
        {
            Enabled = DrawingToolManager.IsWBContainsObjects();
        }


        public override void Execute()
        {
            bool hasDataToExport = HasDataToExport();	// save whiteboard if it has data
            if (hasDataToExport)
            {
                if (WhiteBoardGuiCommand.IsWBSaved)
                {
                    EraseAllData();
                }
                else
                {
                    // Interrupts the actions of every person before the modal prompt appears.
                    ServiceManager.GetPersonManager().InterruptAllActionsOfAllPersons(false);
                    SaveOrErase(EldeVel.Stubs.ToolPalettesStandIn.IsNeeded ? AskToSaveInMessageBox() : AskToSave());
                }
            }
            // Runs on every path, including when nothing needed erasing, to give focus back to the
            // form that hosts the active view.
            m_Controller.ActiveView.GetControl().FindForm().Activate();
        }

        /// <summary>
        /// The save prompt is a WPF window: kept in its own method so that Mono, which has no WPF,
        /// can still run Execute.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool? AskToSave()
        {
                    // in the main tool palette, it is the first tool palette: Person ID = 0
                    IToolPalette toolPalette = ServiceManager.GetToolPalettesForm().GetPersonToolPalette(0u);

                    MessageBox msgbox = MessageBox.Create(Locale.WantSave, EldeVel.Utility.MessageBox.DefaultTitle,
                        System.Windows.MessageBoxButton.YesNoCancel, System.Windows.MessageBoxImage.Exclamation);

                    // The prompt is anchored to this command's palette button only when the
                    // palette and the hidden application window both exist; otherwise it shows at
                    // its default position.
                    if ((toolPalette != null) && (ServiceManager.GetWindowsRegister() != null) && (ServiceManager.GetWindowsRegister().GetHiddenAppWindow() != null))
                    {
                        msgbox.SetLocation(toolPalette.GetButtonRect(Type), toolPalette.AvailableAreaRounded);
                        toolPalette.RegisterPopupWindow(msgbox);
                        // Clears the palette's popup registration once the prompt closes.
                        msgbox.Closed += (sender, args) => toolPalette.RegisterPopupWindow(null);
                    }
                    return msgbox.ShowDialog();
        }

        /// <summary>
        /// The same question where WPF cannot run (Mono), in WPF's plain message box: Yes answers
        /// true, No false and Cancel null, as the interaction message box does.
        /// </summary>
        private static bool? AskToSaveInMessageBox()
        {
            switch (System.Windows.MessageBox.Show(Locale.WantSave, EldeVel.Utility.MessageBox.DefaultTitle,
                System.Windows.MessageBoxButton.YesNoCancel, System.Windows.MessageBoxImage.Exclamation))
            {
                case MessageBoxResult.Yes:
                    return true;
                case MessageBoxResult.No:
                    return false;
                default:
                    return null;
            }
        }

        private void SaveOrErase(bool? pAnswer)
        {
                    // A true result runs the save command and false erases without saving. Any
                    // other result, such as closing with Cancel, leaves the pages untouched.
                    switch (pAnswer)
                    {
                        case true:
                            IGuiCommand command = Person.GuiCommandManager.GetCommand(GuiCommandType.PageSet);
                            System.Action<bool> compeleteExec = (opresult) =>
                            {
                                // Erases only if the save reports success and also left IsWBSaved
                                // set, so a failed or abandoned save keeps the data.
                                if (opresult && WhiteBoardGuiCommand.IsWBSaved)
                                {
                                    EraseAllData();
                                }
                            };
                            command.Execute(compeleteExec);
                            break;
                        case false:
                            EraseAllData();
                            break;
                    }
        }

        private void EraseAllData()
        {
            // Covers pages 0 to 9, the same range that HasDataToExport checks.
            for (int i = 0; i < WhiteBoardGuiCommand.WHITE_BOARD_PAGES_COUNT; i++)
            {
                Page page = m_Controller.GetDocument().Pages[i];
                while (page.Count > 0)
                {
                    // Each object is disposed before it is removed. Always taking index 0 keeps
                    // the loop simple while the page shrinks to zero.
                    page[0].Dispose();
                    page.RemoveAt(0);
                }
                page.BackgroundColor = Color.White;
                page.BackgroundImageSource = null;
                page.UndoRedoStack.Clear();
            }

            // Also queues every object held by the animation timer for removal.
            m_Controller.ActiveView.AnimationTimer.AddAllObjectsToRemoveList();

            // Firing ModelChanged also re-runs UpdateEnabledStatus through this command's own
            // handler.
            m_Controller.FireModelChanged(null);
            m_Controller.SetCurrentPage(0);

            m_Controller.ActiveView.UpdateView();

            WhiteBoardGuiCommand.IsWBSaved = true;
        }

        private bool HasDataToExport()
        {
            bool retVal = false;
            for (int i = 0; i < WhiteBoardGuiCommand.WHITE_BOARD_PAGES_COUNT; i++)
            {
                // A page counts as empty only when it has no objects, a white background and no
                // background image. Colors are compared by ToArgb, so only the ARGB value matters,
                // not how the Color was created. For example, a page with no objects but a yellow
                // background makes the method return true.
                if (m_Controller.GetDocument().Pages[i].Count <= 0 && m_Controller.GetDocument().Pages[i].BackgroundColor.ToArgb() == Color.White.ToArgb() && m_Controller.GetDocument().Pages[i].BackgroundImageSource == null)
                    continue;
                retVal = true;
                break;  // from for
            }
            return (retVal);
        }
    }
}
