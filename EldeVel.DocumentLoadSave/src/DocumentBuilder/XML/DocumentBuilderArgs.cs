using System.Collections.Generic;
using CommonConfiguration;
using EldeVel.Model;
using EldeVel.Model.Abstractions;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML
{
    /// <summary>
    /// Implements set of properties that will be used while building document object
    /// </summary>
    internal sealed class DocumentBuilderArgs
    {
        private readonly DocumentBuildersRepository m_BuildersRepository;
        private readonly Document m_Document;
        private readonly Page m_Page;
        private readonly BaseContainerObject m_Parent;
        private readonly string m_TempDir;
        private readonly bool m_Simulate;
        private readonly bool m_IsGalleryItem;
        private readonly Dictionary<string, string> m_CorrectedFiles;

        /// <summary>
        /// Creates a instance of DocumentBuilderArgs class.
        /// </summary>
        /// <param name="pBuildersRepository">The builders repository.</param>
        /// <param name="pTempDir">The path to the temporary directory.</param>
        /// <param name="pIsGalleryItem">True if item loaded into gallery is being built; otherwise, false.</param>
        /// <param name="pCorrectedFiles">List of files paths corrected while document or gallery item build</param>
        public DocumentBuilderArgs(DocumentBuildersRepository pBuildersRepository, string pTempDir, bool pIsGalleryItem, Dictionary<string, string> pCorrectedFiles)
            : this(pBuildersRepository, null, null, null, pTempDir, false, pIsGalleryItem, pCorrectedFiles)
        {
            
        }
        /// <summary>
        /// Creates a instance of DocumentBuilderArgs class.
        /// </summary>
        /// <param name="pBuildersRepository">The builders repository.</param>
        /// <param name="pDocument">The pDocument being built.</param>
        /// <param name="pTempDir">The path to the temporary directory.</param>
        /// <param name="pSimulate">True if simulation mode, that is do not need to load actual BLOBS (images) files.</param>
        public DocumentBuilderArgs(DocumentBuildersRepository pBuildersRepository, Document pDocument, string pTempDir, bool pSimulate)
            : this(pBuildersRepository, pDocument, null, null, pTempDir, pSimulate, false, null)
        {
        }
        /// <summary>
        /// Creates a instance of DocumentBuilderArgs class.
        /// </summary>
        private DocumentBuilderArgs(
            DocumentBuildersRepository pBuildersRepository,
            Document pDocument, 
            Page pPage, 
            BaseContainerObject pParent, 
            string pTempDir, 
            bool pSimulate,
            bool pIsGalleryItem,
            Dictionary<string, string> pCorrectedFiles)
        {
            
            this.m_Simulate = pSimulate;
            this.m_IsGalleryItem = pIsGalleryItem;
            this.m_CorrectedFiles = pCorrectedFiles;
            //If temporary directory is not specified, then use the configured one
            m_TempDir = string.IsNullOrEmpty(pTempDir) ? EBConfigManager.Instance().GetProperties().TempDirectory : pTempDir;
            // A trailing backslash is added so callers can append a file name directly; "C:\Temp"
            // becomes "C:\Temp\".
            if (!m_TempDir.EndsWith("\\"))
            {
                m_TempDir += "\\";
            }
            
            this.m_BuildersRepository = pBuildersRepository;
            this.m_Document = pDocument;
            this.m_Page = pPage;
            this.m_Parent = pParent;
        }
        public string TempDir
        {
            get
            {
                return m_TempDir;
            }
        }
        public Document Document
        {
            get
            {
                return m_Document;
            }
        }
        public Page Page
        {
            get
            {
                return m_Page;
            }
        }
        public BaseContainerObject Parent
        {
            get
            {
                return m_Parent;
            }
        }
        public DocumentBuildersRepository BuildersRepository
        {
            get
            {
                return m_BuildersRepository;
            }
        }
        public bool Simulate
        {
            get
            {
                return m_Simulate;
            }
        }
        
        /// <summary>
        /// The same dictionary instance is shared by every derived args object, so corrections made
        /// at any depth are visible to all.
        /// </summary>
        public Dictionary<string, string> CorrectedFiles
        {
            get
            {
                return m_CorrectedFiles;
            }
        }
        
        public bool IsGalleryItem
        {
            get
            {
                return this.m_IsGalleryItem;
            }
        }
        
        /// <summary>
        /// Starts a new document scope: page and parent are reset to null while the repository,
        /// temp directory, flags and corrected files carry over.
        /// </summary>
        public DocumentBuilderArgs GetNewArgs(Document pDocument)
        {
            return new DocumentBuilderArgs(this.BuildersRepository, pDocument, null, null, 
                                           this.TempDir, this.Simulate, this.IsGalleryItem, this.CorrectedFiles);
        }

        /// <summary>
        /// Keeps the current page and changes only the parent container.
        /// </summary>
        public DocumentBuilderArgs GetNewArgs(BaseContainerObject pParent)
        {
            return new DocumentBuilderArgs(this.BuildersRepository, this.Document, this.Page, pParent, 
                                           this.TempDir, this.Simulate, this.IsGalleryItem, this.CorrectedFiles);
        }

        /// <summary>
        /// Sets both page and parent, used when descending into a page.
        /// </summary>
        public DocumentBuilderArgs GetNewArgs(Page pPage, BaseContainerObject pParent)
        {
            return new DocumentBuilderArgs(this.BuildersRepository, this.Document, pPage, pParent, 
                                           this.TempDir, this.Simulate, this.IsGalleryItem, this.CorrectedFiles);
        }
    }
}
