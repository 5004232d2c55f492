/*
 * Builds a one-row floating palette of six cells: a desktop menu button, left and right buttons, a
 * previous page button, a page number box and a next page button. The constructor hooks three
 * events. The controller's page index change keeps the box showing a one-based page number. The
 * palette's own PreviewKeyDown turns Page Up and Page Down into the previous and next page
 * commands. Closing is cancelled while a view is active, so the palette stays available.
 */
using System.Windows.Controls;
using System.Windows.Input;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Model.Interface.Parameters;
using EldeVel.Model.SingletonRepository;
using EldeVel.Utility;
using System.ComponentModel;

namespace EldeVel.Controller.ToolPalette
{
    /// <summary>
    /// Interaction logic for WhiteBoardToolPalette
    /// </summary>
    public sealed class WhiteBoardToolPalette : BaseAdditionalToolPalette
    {
        /// <summary>
        /// Placed in column 4, between the page buttons, and rewritten whenever the controller
        /// reports a new page index.
        /// </summary>
        private TextBox m_textBox = new System.Windows.Controls.TextBox();
        
        public WhiteBoardToolPalette()
        {
            this.PreviewKeyDown += WhiteBoardToolPalette_PreviewKeyDown;
            
            IController presenter = ServiceManager.GetController();
            presenter.PageIndexChanged += presenter_PageIndexChanged;

            this.Closing += Window_Closing;
            this.Closed += (s, args) => presenter.PageIndexChanged -= presenter_PageIndexChanged;
        }


        #region BaseAdditionalToolPalette Members

        protected override void InitButtons()
        {
            CreateToolButton(GuiCommandType.AllDesktopMenu, 0, 0);
            CreateToolButton(GuiCommandType.LeftButton, 0, 1);
            CreateToolButton(GuiCommandType.RightButton, 0, 2);

            // In right-to-left locales, both the big and small icons of the next and previous page
            // commands are mirrored before their buttons are created below.
            if (Locale.IsRightToLeft == true)
            {
                IGuiCommand nextCommand = m_GuiCommandManager.GetCommand(GuiCommandType.NextPageButton);
                RTLUtility.SetRightToLeft(nextCommand.IconBig);
                RTLUtility.SetRightToLeft(nextCommand.IconSmall);

                IGuiCommand previousCommand = m_GuiCommandManager.GetCommand(GuiCommandType.PreviousPageButton);
                RTLUtility.SetRightToLeft(previousCommand.IconBig);
                RTLUtility.SetRightToLeft(previousCommand.IconSmall);
            }
            CreateToolButton(GuiCommandType.PreviousPageButton, 0, 3);

            CreateTextBox(m_textBox, 0, 4);
            
            CreateToolButton(GuiCommandType.NextPageButton, 0, 5);
        }

        protected override void InitToolGrid()
        {
            // One row by six columns, matching the column indices 0 to 5 used in InitButtons.
            InitToolGrid(1, 6);
        }

        #endregion
        

        #region Event handlers

        /// <summary>
        /// handle key down events - page up / page down change the page
        /// </summary>
        private void WhiteBoardToolPalette_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (this.Visibility != System.Windows.Visibility.Visible)
                return;

            GuiCommandType commandType = GuiCommandType.None;
            
            // The page commands that run belong to the mouse person. The lookup happens for every
            // key, even keys that are then ignored.
            IPerson mousePerson = ServiceManager.GetPersonManager().GetMousePerson();

            switch (e.Key)
            {
                case Key.PageUp:
                    commandType = GuiCommandType.PreviousPageButton;
                    break;

                case Key.PageDown:
                    commandType = GuiCommandType.NextPageButton;
                    break;
            }

            // Keys other than Page Up and Page Down leave the type at None, so nothing runs. The
            // event is not marked handled in either case.
            if (commandType != GuiCommandType.None)
            {
                IGuiCommand guiCommand = mousePerson.GuiCommandManager.GetCommand(commandType);
                guiCommand.Execute(); 
            }
        }

        private void presenter_PageIndexChanged(object sender, PageIndexChangedEventArgs e)
        {
            // CurrentIndex is zero-based, so index 0 is shown as "1".
            int number = e.CurrentIndex + 1;
            m_textBox.Text = number.ToString();
        }

        /// <summary>
        /// On closing app, try not to close tool pallate because if close tool pallate you could not open it again
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (ServiceManager.GetController().ActiveView != null)
            {
                // Cancelling keeps the palette window open and returns focus to the active view.
                // When there is no active view, the close goes ahead.
                e.Cancel = true;
                ServiceManager.GetController().ActiveView.GetControl().Focus(); 
            }
        }
        #endregion
    }
}
