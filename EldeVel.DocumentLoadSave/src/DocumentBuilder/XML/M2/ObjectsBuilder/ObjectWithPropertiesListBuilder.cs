/*
 * Deserializes each list item through the base list builder. When a media object fails with
 * MediaObjectBuildFailedException, it is replaced by a text object showing the failed file's name
 * and linking to a new embedded attachment built from the failed source. The attachment is added
 * to the document, and the page's saved preview is switched off.
 */
using System.Drawing;
using System.IO;
using EldeVel.DocumentLoadSave.Exceptions;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;
using EldeVel.Utility;
using EldeVel.DocumentLoadSave.DocumentBuilder.XML.M3.ObjectsBuilder;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.M2.ObjectsBuilder {
    internal sealed class ObjectWithPropertiesListBuilder : ListBuilder<ObjectWithProperties> {
        protected override ObjectWithProperties DeserializeObject(DocumentBuilderArgs pBuilderArgs, System.Xml.XmlNode pNode) {
            ObjectWithProperties result;

            try {
                result = base.DeserializeObject(pBuilderArgs, pNode);
            } catch (MediaObjectBuildFailedException ex) {
                Attachment attachment = new Attachment(ex.PageSource);
                attachment.Name = Path.GetFileName(ex.PageSource.GetBLOBName());
                // DisplayName keeps what follows the last backslash: "imgs\a.png" gives "a.png".
                // With no backslash, LastIndexOf returns -1, so Remove(0, 0) keeps the whole name.
                attachment.DisplayName = ex.PageSource.GetBLOBName().Remove(0, ex.PageSource.GetBLOBName().LastIndexOf('\\') + 1);
                attachment.AttachmentType = EldeVel.Utility.AttachmentType.Embedded;

                pBuilderArgs.Document.AddAttachment(attachment);

                AbstractTextualObject abstractTextualObject = new AbstractTextualObject(RTFFormater.GetRTFFromString(Path.GetFileName(ex.PageSource.GetBLOBName())));
                // The measured RTF size drives both the text bounds and the frame below.
                Size realSize = EldeVel.Utility.RTF.ActualSize(abstractTextualObject.RTFText, false, false, 0);

                // The text bounds are centred on the origin: a 40 by 20 size gives Point1 (-20,
                // -10) and Point2 (20, 10). Float division keeps odd sizes exact.
                abstractTextualObject.Point1 = new PointF(-realSize.Width / 2f, -realSize.Height / 2f);
                abstractTextualObject.Point2 = new PointF(realSize.Width / 2f, realSize.Height / 2f);

                Text text = new Text();
                text.AbstractTextualObject = abstractTextualObject;
                // The replacement text takes the failed object's position from the exception.
                text.Position = ex.Location;
                text.Frame = new AbstractRectangle(PointF.Empty, new PointF(realSize.Width, realSize.Height));
                text.Link = new Link(LinkType.Attachment, attachment);

                // The page now differs from what was saved, and its stored preview is turned off.
                pBuilderArgs.Page.ShowSavedPreview = false;

                return text;
            }

            return result;
        }
    }
}
