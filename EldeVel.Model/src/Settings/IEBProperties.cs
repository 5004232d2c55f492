/*
 * Declares one settings contract that holds display colours, tool widths, image, HTML and PDF
 * export options, working folders, message-suppression flags, layout strings and window state in a
 * single object. Apart from SetDefaultConfiguration, every member is a read/write property, so
 * whatever implements it holds all this state and any caller can change it directly.
 */
using System.Drawing;

namespace EldeVel.Model.Settings
{
    public interface IEBProperties
    {
        Color BackColor { get; set; }

        Color FrontColor { get; set; }

        int RecognitionLanguage { get; set; }

        int DefaultHighlighterTransrency { get; set; }

        bool MicrosoftInkNotInstalledMessageDontShow { get; set; }

        bool SpellCheckDontShowMessageWord97 { get; set; }

        bool SpellCheckDontShowMessageWordAbsent { get; set; }

        bool SpellCheckDontShowMessageWordSCAbsent { get; set; }

        int SpellCheckLangID { get; set; }

        Color SettingsBackColor { get; set; }

        Color SettingsFrontColor { get; set; }

        uint SettingsFontSize { get; set; }

        int FileReturnOk { get; set; }

        int FileReturnEg { get; set; }

        int TopLayersBlockReserved { get; set; }

        int BottomLayersBlockReserved { get; set; }

        int TopLayerMax { get; set; }

        int BottomLayerMin { get; set; }

        /// <summary>
        /// The line, pen, slim and marker widths are uint, so they cannot go negative, while
        /// EraserLineWeight below is an int.
        /// </summary>
        uint LineWeight { get; set; }

        uint PenWeight { get; set; }

        uint SlimLineWeight { get; set; }

        uint MarkerLineWeight { get; set; }

        int EraserLineWeight { get; set; }

        int HighliterTransparency { get; set; }

        string FontFamily { get; set; }

        Color HighliterColor { get; set; }

        string Language { get; set; }

        string RecoveryFolder { get; set; }

        int SaveTimer { get; set; }

        bool CreateRecovery { get; set; }

        bool SameAsOriginalFile { get; set; }

        bool TBSizeBig { get; set; }

        bool TBTextShow { get; set; }

        int ExImgCodec { get; set; }

        int ExImgQual { get; set; }

        int ExImgScale { get; set; }

        int ExImgSizeMode { get; set; }

        int ExImgW { get; set; }

        int ExImgH { get; set; }

        int ExImgPACK { get; set; }

        int ExImgCP { get; set; }

        string ExImgDirName { get; set; }

        int ExHTMLScaleI { get; set; }

        int ExHTMLScaleT { get; set; }

        int ExHTMLSizeMode { get; set; }

        int ExHTMLWI { get; set; }

        int ExHTMLHI { get; set; }

        int ExHTMLWT { get; set; }

        int ExHTMLHT { get; set; }

        int ExHTMLCP { get; set; }

        string ExHTMLDirName { get; set; }

        int ContentTitle { get; set; }

        int ContentComm { get; set; }

        int ContentAuthor { get; set; }

        /// <summary>
        /// Color1 to Color4 are stored as int rather than Color like BackColor, so code that shows
        /// them as colours has to convert them itself.
        /// </summary>
        int Color1 { get; set; }

        int Color2 { get; set; }

        int Color3 { get; set; }

        int Color4 { get; set; }

        int EraserType { get; set; }

        string PEBXextension { get; set; }

        /// <summary>
        /// Typed as object, so users must cast it to the print type they expect, and a wrong cast
        /// fails only at run time.
        /// </summary>
        object PrintDocument { get; set; }

        string OpenPictureFolder { get; set; }

        string LinkFileDirectory { get; set; }

        string AttachDirectory { get; set; }

        string TempDirectory { get; set; }
        string FlashControl { get; set; }
        string VideoControl { get; set; }
        string ExPDFDirName { get; set; }

        void SetDefaultConfiguration();

        //Layout
        string Layout { get; set; }

        string SideBarLayout { get; set; }

        /// <summary>
        /// A non-generic Hashtable whose keys and values are object, so every read needs a cast,
        /// and a missing key yields null rather than an exception.
        /// </summary>
        System.Collections.Hashtable HashTable { get; set; }

        bool IsMaximized { get; set; }
    }
}
