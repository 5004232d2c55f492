// Plain stand-in for the PowerPoint interop types (Microsoft.Office.Interop.PowerPoint); PowerPoint
// is a host program and is not here. It holds only the members the drawing tool reaches by late
// binding: opening a presentation reads its slide count from the file (the slides of a .pptx
// package), and a slide show keeps its current slide. Nothing is shown.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace Microsoft.Office.Interop.PowerPoint
{
    public class Application
    {
        public Presentations Presentations { get; } = new Presentations();
    }

    public class Presentations
    {
        public Presentation Open(string FileName)
        {
            return new Presentation(Path.GetFullPath(FileName));
        }
    }

    public class Presentation
    {
        internal Presentation(string fullName)
        {
            FullName = fullName;
            int count = 0;
            using (ZipArchive zip = ZipFile.OpenRead(fullName))
                count = zip.Entries.Count(e => e.FullName.StartsWith("ppt/slides/slide") && e.FullName.EndsWith(".xml"));
            Slides = new Slides(count);
            SlideShowSettings = new SlideShowSettings(this);
        }

        public string FullName { get; }
        public Slides Slides { get; }
        public SlideShowSettings SlideShowSettings { get; }
        public SlideShowWindow SlideShowWindow { get; internal set; }
    }

    public class Slides
    {
        internal Slides(int count) { Count = count; }
        public int Count { get; }
    }

    public class Slide
    {
        internal Slide(int index) { SlideIndex = index; }
        public int SlideIndex { get; }
    }

    public class SlideShowSettings
    {
        private readonly Presentation m_Presentation;
        internal SlideShowSettings(Presentation presentation) { m_Presentation = presentation; }

        public SlideShowWindow Run()
        {
            if (m_Presentation.Slides.Count == 0)
                throw new InvalidOperationException("The presentation has no slides.");
            m_Presentation.SlideShowWindow = new SlideShowWindow(m_Presentation);
            return m_Presentation.SlideShowWindow;
        }
    }

    public class SlideShowWindow
    {
        internal SlideShowWindow(Presentation presentation) { View = new SlideShowView(presentation); }
        public SlideShowView View { get; }
    }

    public class SlideShowView
    {
        private readonly Presentation m_Presentation;
        private int m_Index = 1;
        internal SlideShowView(Presentation presentation) { m_Presentation = presentation; }

        public Slide Slide { get { return new Slide(m_Index); } }

        public void GotoSlide(int Index)
        {
            if (Index < 1 || Index > m_Presentation.Slides.Count)
                throw new ArgumentOutOfRangeException(nameof(Index));
            m_Index = Index;
        }

        public void Next() { if (m_Index < m_Presentation.Slides.Count) m_Index++; }
        public void Previous() { if (m_Index > 1) m_Index--; }
        public void Exit() { m_Presentation.SlideShowWindow = null; }
    }
}
