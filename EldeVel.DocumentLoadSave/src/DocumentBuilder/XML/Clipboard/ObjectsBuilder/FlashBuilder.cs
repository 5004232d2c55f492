/*
 * Rebuilds a Flash media object from clipboard XML: the base builder fills the shared media
 * fields, then the control size is read and an optional base64 screenshot is decoded into a
 * bitmap.
 */
using System.Drawing;
using System.IO;
using System.Xml;

using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.Clipboard.ObjectsBuilder
{
    internal sealed class FlashBuilder : BaseMediaObjectBuilder<Flash>
    {
        #region Overrides of BaseMediaObjectBuilder<Flash>

        protected override Flash BuildObjectInternal(DocumentBuilderArgs pBuilderArgs, XmlNode node)
        {
            var flash = base.BuildObjectInternal(pBuilderArgs, node);
            flash.MediaControlSize = GetChildNodeValue<Size>(pBuilderArgs, node, "m_pFlashControlSize");
            if(TryGetChildNode(node, "m_pBitmapScreenShotStream", out var ccNode))
            {
                var cc = GetNodeBase64Value(ccNode);
                // Empty decoded bytes leave the screenshot unset, and an image that is not a
                // Bitmap yields null through "as".
                if(cc.Length > 0)
                {
                    flash.BitmapScreenShot = Image.FromStream(new MemoryStream(cc)) as Bitmap;
                }
            }
            return flash;
        }

        #endregion
    }
}
