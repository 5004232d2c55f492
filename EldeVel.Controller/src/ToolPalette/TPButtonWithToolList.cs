/*
 * A toggle button on a tool palette that can own a grid of tool variants, with one radio button
 * per variant image supplied by the tool's profiler. InitToolList builds the grid and checks the
 * profiler's current variant. UpdateToolVariantImages and UpdateToolVariantStyle refresh it later,
 * and UpdateToolListSize fits the grid to its largest button. A person's input down acts as a
 * click, and the other interaction calls do nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using EldeVel.Controller.CommonGuiCommands.commands.FC.RunToolsguiCommands;
using EldeVel.Model;
using EldeVel.Model.Interface;
using EldeVel.Model.Profiler;
using EldeVel.Utility;
using EldeVel.Graphics;
using EldeVel.InteractionControls;

namespace EldeVel.Controller.ToolPalette
{
    internal sealed class TPButtonWithToolList : ToggleButton, IInteraction
    {
        #region constructor

        public TPButtonWithToolList(IToolPalette toolPalette)
        {
            m_toolPalette = toolPalette;
        }

        #endregion

        #region properties

        public ToolListUniformGrid ToolVariantsList
        {
            get { return m_toolVariantsList; }

            set { m_toolVariantsList = value; }
        }

        #endregion

        #region private members

        /// <summary>
        /// Null when the command has no variant list; the public update methods return early in
        /// that case.
        /// </summary>
        private ToolListUniformGrid m_toolVariantsList;

        private readonly IToolPalette m_toolPalette;

        #endregion

        #region public methods

        /// <summary>
        /// Leaves the list null for the page size option or when no profiler is given, so
        /// ToolVariantsList must be null-checked. Otherwise the profiler renders its variant
        /// images, and the button at CurrentIndex starts checked.
        /// </summary>
        public void InitToolList(IGuiCommand command, AbstractProfiler toolProfile, int gridCol, int columnsNumber)
        {
            if (command.Type == GuiCommandType.Page_size_option)
            {
                m_toolVariantsList = null;
                return;
            }
            if (toolProfile == null)
            {
                m_toolVariantsList = null;
                return;
            }

            m_toolVariantsList = new ToolListUniformGrid(columnsNumber);
            m_toolVariantsList.ToolProfile = toolProfile;

            toolProfile.InitToolVariantImages(new GDIEngine2());
            for (int i = 0; i < toolProfile.ToolVariantImages.Count; i++)
            {
                var bitmap = toolProfile.ToolVariantImages[i];
                // Each button gets the command, the palette and one string shared by the whole
                // list, built from the command type and the palette Id.
                var tbutton = new ToolListRadioButton(bitmap, command, m_toolPalette, command.Type.ToString() + m_toolPalette.Id);
                if (toolProfile.CurrentIndex == i)
                {
                    tbutton.IsChecked = true;
                }
                m_toolVariantsList.Children.Add(tbutton);
            }
            UpdateToolListSize();
        }

        /// <param name="command">GUI command</param>
        /// <param name="toolProfile">tool profile</param>
        /// <param name="gridCol">grid column</param>
        /// <param name="columnsNumber">column number in grid</param>
        /// <param name="rowsNumber">number of row in grid</param>
        public void InitToolList(IGuiCommand command, AbstractProfiler toolProfile, int gridCol, int columnsNumber, int rowsNumber)
        {
            if (command.Type == GuiCommandType.Page_size_option)
            {
                m_toolVariantsList = null;
                return;
            }
            if (toolProfile == null)
            {
                m_toolVariantsList = null;
                return;
            }

            // Unlike the other overload, this grid is built from rowsNumber instead of
            // columnsNumber.
            m_toolVariantsList = new ToolListUniformGrid(0, rowsNumber);
            m_toolVariantsList.ToolProfile = toolProfile;

            toolProfile.InitToolVariantImages(new GDIEngine2());
            for (int i = 0; i < toolProfile.ToolVariantImages.Count; i++)
            {
                var bitmap = toolProfile.ToolVariantImages[i];
                var tbutton = new ToolListRadioButton(bitmap, command, m_toolPalette, command.Type.ToString() + m_toolPalette.Id);
                if (toolProfile.CurrentIndex == i)
                {
                    tbutton.IsChecked = true;
                }
                m_toolVariantsList.Children.Add(tbutton);
            }
            UpdateToolListSize();
        }

        /// <summary>
        /// Measures each button with no size limit, takes the largest width and height, and sizes
        /// the grid as uniform cells. Example: 7 buttons of at most 40 by 30 with 3 columns give
        /// width 120 and height 30 × ceiling(7/3) = 90. With Columns 0 and Rows 2, the same buttons
        /// give height 60 and width 160.
        /// </summary>
        private void UpdateToolListSize()
        {
            double maxWidth = 0.0;
            double maxHeight = 0.0;

            m_toolVariantsList.Height = 0;
            m_toolVariantsList.Width = 0;
            int num = 0;
            foreach (ToolListRadioButton child in m_toolVariantsList.Children)
            {
                num++;
                Size infinitySize = new Size(Double.PositiveInfinity, Double.PositiveInfinity);
                child.Measure(infinitySize);

                if (child.DesiredSize.Width > maxWidth) { maxWidth = child.DesiredSize.Width; }
                if (child.DesiredSize.Height > maxHeight) { maxHeight = child.DesiredSize.Height; }
            }

            if (m_toolVariantsList.Columns == 0)
            {
                m_toolVariantsList.Height = maxHeight * m_toolVariantsList.Rows;
                m_toolVariantsList.Width = maxWidth * Math.Ceiling(((double)num / m_toolVariantsList.Rows));
            }
            else
            {
                m_toolVariantsList.Width = maxWidth * m_toolVariantsList.Columns;
                m_toolVariantsList.Height = maxHeight * Math.Ceiling(((double)num / m_toolVariantsList.Columns));
            }
        }

        /// <summary>
        /// Re-renders the variant images and assigns them by index, so the profiler must still hold
        /// at least as many images as there are buttons. Does nothing before InitToolList has built
        /// a list.
        /// </summary>
        public void UpdateToolVariantImages(AbstractProfiler toolProfile)
        {
            if (m_toolVariantsList != null)
            {
                toolProfile.InitToolVariantImages(new GDIEngine2());
                for (int i = 0; i < m_toolVariantsList.Children.Count; i++)
                {
                    ToolListRadioButton tButton = (ToolListRadioButton)m_toolVariantsList.Children[i];
                    var pict = toolProfile.ToolVariantImages[i];
                    tButton.SetPicture(pict);

                    // Application launcher variants also carry a tooltip and an enabled flag in
                    // the image Tag.
                    if (pict != null && pict.Tag is ApplicationLauncherToolState)
                    {
                        var als = (ApplicationLauncherToolState)pict.Tag;
                        ToolTipService.SetShowOnDisabled(tButton, true);
                        tButton.ToolTip = als.ToolTip;
                        tButton.IsEnabled = als.Enable;
                    }
                }
                UpdateToolListSize();
            }
        }

        /// <summary>
        /// Passes the style flag to every variant button; nothing happens when there is no list.
        /// </summary>
        public void UpdateToolVariantStyle(bool pIsGeneralStyle)
        {
            if (m_toolVariantsList == null) { return; }

            foreach (ToolListRadioButton tButton in m_toolVariantsList.Children)
            {
                tButton.UpdateButtonStyle(pIsGeneralStyle);
            }
        }

        #endregion

        /* IInteration implementation */

        public bool PersonInputDown(Point point)
        {
            // ToggleButton.OnClick flips IsChecked and raises Click, so a person's press behaves
            // like a mouse click; this always returns true.
            OnClick();

            return true;
        }

        public void PersonInputMove(Point point)
        { }

        public void PersonInputUp(Point point)
        { }

        public void PersonInputLeave()
        { }

        public bool IsPopupOpen()
        {
            return false;
        }

        public System.Windows.UIElement GetPopup()
        {
            return null;
        }
    }
}
