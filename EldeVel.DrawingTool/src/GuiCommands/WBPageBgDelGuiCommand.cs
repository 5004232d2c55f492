/*
 * Clears the current page's background image. It runs a ModifyPageCommand through the
 * CommandManager with the page's current size, caption and background colour, but with a null
 * image source. Media on the current page is stopped before the change and resumed afterwards.
 * ApplyChangesToPage builds the same kind of command from the colour and image source in a
 * WBPageSetting.
 */
using System;
using System.Drawing;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Commands;
using EldeVel.Model.Commands.Dialogs;
using EldeVel.Model.Interface;
using EldeVel.Model.Interface.Parameters;
using EldeVel.Model.Property;
using EldeVel.Utility;

namespace EldeVel.DrawingTool.GuiCommands
{
    /// <summary>
    /// Class implements 'delete background page' routine command.
    /// Class extends the AbstractGuiCommand.
    /// </summary>
    internal sealed class WBPageBgDelGuiCommand : AbstractGuiCommand
    {
        private readonly IController m_Controller;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pPerson"></param>
        /// <param name="pController"></param>
        public WBPageBgDelGuiCommand(IPerson pPerson, IController pController)
            : base(pPerson, GuiCommandType.WbPageBgDel, Locale.DeletePageBackground)
        {
            if (pController == null)
            {
                // A null controller is rejected at construction, because Execute relies on it for
                // the page, the media and the command manager.
                throw new ArgumentNullException("pController", "pController can not be a null reference");
            }
            m_Controller = pController;
        }

        /// <summary>
        /// Method for change page.
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pageSettings"></param>
        private void ApplyChangesToPage(Page page, WBPageSetting pageSettings)
        {
            // The page size is taken from the frame's Point2 and truncated to int, e.g. 800.7
            // becomes 800.
            var arg = new ModifyPageCommand.ModifyPageArgument(new Size((int)page.Frame.Point2.X, (int)page.Frame.Point2.Y),
                page.Caption, pageSettings.PageSetColor, pageSettings.BackGroundImageSource);
            var pageCommand = new ModifyPageCommand(page);
            CommandManager.Instance.ExecuteCommand(pageCommand, arg, m_Controller);
        }

        /// <summary>
        /// Реализация
        /// </summary>
        public override void Execute()
        {
            // Media playback is halted while the page is modified and resumed once ExecuteCommand
            // returns.
            m_Controller.StopCurPageMedia();
            Page currentPageBeforeExecution = m_Controller.GetCurrentPage();
            // Size, caption and colour are copied from the page unchanged, so the null image
            // source is the only difference the command applies.
            var ar = new ModifyPageCommand.ModifyPageArgument(
                new Size((int)currentPageBeforeExecution.Frame.Point2.X,
                    (int)currentPageBeforeExecution.Frame.Point2.Y),
                currentPageBeforeExecution.Caption,
                currentPageBeforeExecution.BackgroundColor,
                null);
            var com = new ModifyPageCommand(currentPageBeforeExecution);
            CommandManager.Instance.ExecuteCommand(com, ar, m_Controller);
            m_Controller.ResumeCurPageMedia();
        }
    }
}
