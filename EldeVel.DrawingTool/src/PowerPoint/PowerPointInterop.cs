/*
 * Ties a PowerPoint slide show to the drawing tool's pages. Slide n is drawn on page 9 + n: the
 * transparent page (index 10) is the layer of slide 1 and one page is added for every further
 * slide. The Office add-in reports the start, the slide changes and the end of a show through the
 * ink-aware messages that the hidden application window passes on here; the tool's own page
 * commands step the show through the late-bound wrappers.
 */
using System;
using EldeVel.DrawingTool.PowerPoint.Wrappers;
using EldeVel.Model;
using EldeVel.Model.Interface;
using EldeVel.Utility.Logger;

namespace EldeVel.DrawingTool.PowerPoint
{
    /// <summary>
    /// The presentation that the slide pages belong to.
    /// </summary>
    internal sealed class PowerPointDoc
    {
        public string PresentationFileName { get; set; }

        /// <summary>
        /// The presentation that was associated before this one, or empty.
        /// </summary>
        public string OldFileName { get; set; }

        public Document Document { get; set; }
    }

    internal sealed class PowerPointInterop
    {
        private const int FIRST_SLIDE_PAGE = 10;
        private const int PP_LOAD_SUCCESS = 101;
        private const int PP_LOAD_ERROR = 102;
        private const int PP_UPDATE_SUCCESS = 106;

        private static PowerPointInterop m_Instance;
        private object m_Application;
        private Presentation m_Presentation;
        private PowerPointDoc m_Document;

        private PowerPointInterop()
        {
        }

        public static PowerPointInterop Instance
        {
            get { return m_Instance ?? (m_Instance = new PowerPointInterop()); }
        }

        /// <summary>
        /// True from the start of a slide show until its end.
        /// </summary>
        public bool PresentationStarted { get; private set; }

        public PowerPointDoc GetDocument()
        {
            return m_Document;
        }

        /// <summary>
        /// Opens the presentation and runs its slide show from the first slide.
        /// </summary>
        public int StartPresentation(string pFileName)
        {
            try
            {
                m_Application = m_Application ?? new Microsoft.Office.Interop.PowerPoint.Application();
                object presentations = m_Application.GetType().InvokeMember("Presentations",
                    System.Reflection.BindingFlags.GetProperty, null, m_Application, null);
                m_Presentation = new Presentations(presentations).Open(pFileName);
                m_Presentation.SlideShowSettings.Run();
            }
            catch (Exception ex)
            {
                EldeVelLogManager.Logger.LogError("Unable to start the slide show of " + pFileName, ex);
                m_Presentation = null;
                return PP_LOAD_ERROR;
            }
            return SlideShowBegin(m_Presentation.FullName, 1, true);
        }

        /// <summary>
        /// Associates the slide pages with the presentation and shows the page of pSlideIndex.
        /// Answers 106 when another presentation was associated before (its name is then in
        /// OldFileName), 101 otherwise, and 102 when the presentation can't be read.
        /// </summary>
        public int SlideShowBegin(string pFileName, int pSlideIndex, bool pSlideShowStateChanged)
        {
            IController controller = EldeVel.Model.SingletonRepository.ServiceManager.GetController();
            int slideCount;
            try
            {
                if (m_Presentation == null || String.Compare(m_Presentation.FullName, pFileName, true) != 0)
                {
                    m_Application = m_Application ?? new Microsoft.Office.Interop.PowerPoint.Application();
                    object presentations = m_Application.GetType().InvokeMember("Presentations",
                        System.Reflection.BindingFlags.GetProperty, null, m_Application, null);
                    m_Presentation = new Presentations(presentations).Open(pFileName);
                }
                slideCount = m_Presentation.Slides.Count;
            }
            catch (Exception ex)
            {
                EldeVelLogManager.Logger.LogError("Unable to read the presentation " + pFileName, ex);
                return PP_LOAD_ERROR;
            }

            int result = PP_LOAD_SUCCESS;
            string oldFileName = String.Empty;
            if (m_Document != null && String.Compare(m_Document.PresentationFileName, pFileName, true) != 0)
            {
                oldFileName = m_Document.PresentationFileName;
                RemoveSlidePages(controller.GetDocument());
                result = PP_UPDATE_SUCCESS;
            }

            Document document = controller.GetDocument();
            while (document.Pages.Count < FIRST_SLIDE_PAGE + slideCount)
            {
                Page page = new Page();
                page.Caption = String.Format("Slide_{0}", document.Pages.Count - FIRST_SLIDE_PAGE + 1);
                page.BackgroundColor = EldeVel.Configuration.GlobalSettings.DTBackgroundColor;
                document.AddPage(page);
                page.UndoRedoStack.Clear();
            }

            m_Document = new PowerPointDoc { PresentationFileName = pFileName, OldFileName = oldFileName, Document = document };
            PresentationStarted = PresentationStarted || pSlideShowStateChanged;
            SetActivePageBySlideIndex(pSlideIndex);
            return result;
        }

        /// <summary>
        /// Shows the page of the one-based slide index; an index without a page is ignored.
        /// </summary>
        public void SetActivePageBySlideIndex(int pSlideIndex)
        {
            IController controller = EldeVel.Model.SingletonRepository.ServiceManager.GetController();
            int pageIndex = FIRST_SLIDE_PAGE - 1 + pSlideIndex;
            if (pSlideIndex >= 1 && pageIndex < controller.GetDocument().Pages.Count)
            {
                controller.SetCurrentPage(pageIndex);
            }
        }

        public void GoToPrevPage()
        {
            Step(false);
        }

        public void GoToNextPage()
        {
            Step(true);
        }

        /// <summary>
        /// Ends the show: the transparent page is shown again; the slide pages stay associated.
        /// </summary>
        public void SlideShowEnd()
        {
            PresentationStarted = false;
            EldeVel.Model.SingletonRepository.ServiceManager.GetController().SetCurrentPage(FIRST_SLIDE_PAGE);
        }

        /// <summary>
        /// Drops the association and the pages of slides 2 and on.
        /// </summary>
        public void ClearDocument()
        {
            IController controller = EldeVel.Model.SingletonRepository.ServiceManager.GetController();
            if (controller.GetCurrentPageIndex() > FIRST_SLIDE_PAGE)
            {
                controller.SetCurrentPage(FIRST_SLIDE_PAGE);
            }
            RemoveSlidePages(controller.GetDocument());
            m_Document = null;
            m_Presentation = null;
        }

        /// <summary>
        /// Leaves the running show (when pExitSlideShow) and ends it here. False when PowerPoint
        /// refuses to end it.
        /// </summary>
        public bool ClosePresentation(bool pExitSlideShow)
        {
            if (pExitSlideShow && m_Presentation != null)
            {
                try
                {
                    SlideShowWindow window = m_Presentation.SlideShowWindow;
                    if (window != null)
                    {
                        window.View.Exit();
                    }
                }
                catch (Exception ex)
                {
                    EldeVelLogManager.Logger.LogError("Unable to end the slide show.", ex);
                    return false;
                }
            }
            SlideShowEnd();
            return true;
        }

        private void Step(bool pForward)
        {
            SlideShowWindow window = m_Presentation != null ? m_Presentation.SlideShowWindow : null;
            if (window == null)
            {
                return;
            }
            SlideShowView view = window.View;
            if (pForward)
            {
                view.Next();
            }
            else
            {
                view.Previous();
            }
            SetActivePageBySlideIndex(view.Slide.SlideIndex);
        }

        private static void RemoveSlidePages(Document pDocument)
        {
            while (pDocument.Pages.Count > FIRST_SLIDE_PAGE + 1)
            {
                pDocument.RemovePage(pDocument.Pages.Count - 1);
            }
        }
    }
}
