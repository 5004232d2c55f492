/*
 * Shared base for media-object builders: instances come from the parameterless constructor, and
 * subclasses supply the media-specific hooks.
 */
namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.M2.ObjectsBuilder
{
    using EldeVel.Model;
    using EldeVel.Model.Drawn;
    using System.Drawing;
    using System.IO;
    using System.Xml;

    internal abstract class BaseMediaObjectBuilder<T> : AbstractBLOBObjectBuilderTmpl<T> where T: BaseMediaObject, new()
    {
        protected BaseMediaObjectBuilder()
        {
        }

        /// <summary>
        /// Subclasses put their check here for whether the media object may be created.
        /// </summary>
        protected abstract void CanCreateMediaObject();
        /// <summary>
        /// CreateInstance and GetEmptyValue both return a fresh default T, which is why T is
        /// constrained to new().
        /// </summary>
        protected override T CreateInstance()
        {
            return new T();
        }

        protected override T GetEmptyValue()
        {
            return new T();
        }

        /// <summary>
        /// The three hooks supply a bitmap screenshot, the control size, and an image-file
        /// screenshot stream for the media type.
        /// </summary>
        protected abstract byte[] GetBitmapScreenShotStream(DocumentBuilderArgs pBuilderArgs, XmlNode pNode);
        protected abstract System.Drawing.Size GetMediaControlSize(DocumentBuilderArgs pBuilderArgs, XmlNode pNode);
        protected abstract MemoryStream GetDXScreenShotStream(string pFileName);
    }
}
