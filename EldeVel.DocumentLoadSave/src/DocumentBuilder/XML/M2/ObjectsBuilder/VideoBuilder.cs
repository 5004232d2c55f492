/*
 * Video builder that fills in the media hooks: it checks the video control, offers no bitmap
 * screenshot, loads a screenshot from an image file, and reads the control size from XML.
 */
namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.M2.ObjectsBuilder
{
    using EldeVel.Model;
    using EldeVel.Model.Drawn;
    using System.Drawing;
    using System.IO;
    using System.Xml;

    internal sealed class VideoBuilder : BaseMediaObjectBuilder<Video>
    {
        protected override void CanCreateMediaObject()
        {
            // The create check is handed entirely to Video.CheckVideoControl.
            Video.CheckVideoControl();
        }

        protected override byte[] GetBitmapScreenShotStream(DocumentBuilderArgs pBuilderArgs, XmlNode pNode)
        {
            // Video provides no bitmap screenshot, so callers receive null.
            return null;
        }

        protected override MemoryStream GetDXScreenShotStream(string pFileName)
        {
            MemoryStream stream = null;
            // Returns null when the file is missing or the media feature is disabled. Otherwise
            // the image is re-encoded in its own format into a new stream. After Save, the
            // stream's position is at its end, so readers must rewind it first.
            if (File.Exists(pFileName) && BaseMediaObject.IsMediaFeatureEnabled())
            {
                Bitmap image = (Bitmap) Image.FromFile(pFileName);
                stream = new MemoryStream();
                image.Save(stream, image.RawFormat);
                image.Dispose();
            }
            return stream;
        }

        protected override System.Drawing.Size GetMediaControlSize(DocumentBuilderArgs pBuilderArgs, XmlNode pNode)
        {
            // The size is read from the child node named "m_pVideoControlSize".
            System.Drawing.Size vpVideoControlSize = base.GetChildNodeValue<System.Drawing.Size>(pBuilderArgs, pNode, "m_pVideoControlSize");
            return vpVideoControlSize;
        }
    }
}
