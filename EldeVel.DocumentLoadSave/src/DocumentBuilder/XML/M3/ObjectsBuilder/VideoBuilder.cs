/*
 * Supplies the video-specific steps of the media builder. It checks that the video control can be
 * created, provides no screenshot bytes, and reads the control size from the m_pVideoControlSize
 * child as a Size.
 */
using System.Xml;
using EldeVel.Model.Drawn;
using System.Drawing;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.M3.ObjectsBuilder
{
    internal sealed class VideoBuilder : BaseMediaObjectBuilder<Video>
    {
        protected override void CanCreateMediaObject()
        {
            Video.CheckVideoControl();
        }

        protected override byte[] GetBitmapScreenShotStream(DocumentBuilderArgs pBuilderArgs, XmlNode pNode)
        {
            return null;
        }

        protected override Size GetMediaControlSize(DocumentBuilderArgs pBuilderArgs, XmlNode pNode)
        {
            return this.GetChildNodeValue<Size>(pBuilderArgs, pNode, "m_pVideoControlSize");
        }
    }
}
