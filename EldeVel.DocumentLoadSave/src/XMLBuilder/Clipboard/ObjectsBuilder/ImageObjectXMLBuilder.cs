/*
 * Writes an image object to clipboard XML. After the shared BLOB fields, an image held in a file
 * is saved only as that file's name, while an image held elsewhere is decoded and re-encoded into
 * bytes stored under m_ImageStream with an empty m_FileName. Progress is marked at 25, 75 and 100,
 * each nested step getting a limit one below the next mark.
 */
using System.Drawing;
using System.IO;
using System.Xml;

using EldeVel.DocumentLoadSave.Exceptions;
using EldeVel.Model.Drawn;

namespace EldeVel.DocumentLoadSave.XMLBuilder.Clipboard.ObjectsBuilder
{
    internal sealed class ImageObjectXMLBuilder : AbstractBLOBObjectXMLBuilderTmpl<ImageObject>
    {
        #region Overrides of AbstractBLOBObjectXMLBuilderTmpl<ImageObject>

        public override XmlElement CreateElement(XMLBuilderArgs pBuilderArgs, XmlNode pParent, string pElementName, ImageObject pObject)
        {
            // Progress resets to 0 before the base writes the common BLOB fields.
            pBuilderArgs.CurrSaveProgress = 0;
            var limitedBuilderArgs = pBuilderArgs.GetLimitedBuilderArgs(24);
            var node = base.CreateElement(limitedBuilderArgs, pParent, pElementName, pObject);
            pBuilderArgs.CurrSaveProgress = 25;

            if(pObject.Source != null)
            {
                var fs = pObject.Source.GetBLOBStream() as FileStream;
                if(fs == null)
                {
                    Stream stream = pObject.Source.GetBLOBStream();
                    var ms = new MemoryStream();
                    // Saving in RawFormat keeps the image's original encoding instead of
                    // converting it.
                    using(var image = Image.FromStream(stream))
                    {
                        image.Save(ms, image.RawFormat);
                    }

                    ms.Seek(0, SeekOrigin.Begin);
                    limitedBuilderArgs = pBuilderArgs.GetLimitedBuilderArgs(74);
                    BuildElement(limitedBuilderArgs, node, "m_ImageStream", ms.ToArray());
                    pBuilderArgs.CurrSaveProgress = 75;

                    limitedBuilderArgs = pBuilderArgs.GetLimitedBuilderArgs(99);
                    BuildElement(limitedBuilderArgs, node, "m_FileName", string.Empty);
                    ms.Close();
                }
                else
                {
                    // A file stream without a name cannot be referenced, so it aborts the save, as
                    // a null source does.
                    if(!string.IsNullOrEmpty(fs.Name))
                    {
                        limitedBuilderArgs = pBuilderArgs.GetLimitedBuilderArgs(99);                        
                        BuildElement(limitedBuilderArgs, node, "m_FileName", fs.Name);
                    }
                    else
                    {
                        throw new DocumentBuilderException("File stream with empty file name.");
                    }
                }
            }
            else
            {
                throw new DocumentBuilderException("Image source is null");
            }
            pBuilderArgs.CurrSaveProgress = 100;

            return node;
        }
        #endregion
    }
}
