/*
 * Deserializes list items one by one and recovers from a failed media object instead of aborting
 * the list. The failed object's source becomes a document attachment. A text object showing the
 * file name and linked to that attachment takes the object's place at its recorded location.
 */
using System.Drawing;
using EldeVel.Model.Drawn;
using System.Xml;
using EldeVel.Model.Abstractions;
using EldeVel.DocumentLoadSave.Exceptions;
using EldeVel.Utility;
using EldeVel.Model;
using EldeVel.Localization;
using System.IO;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.M3.ObjectsBuilder
{
    internal sealed class ObjectWithPropertiesListBuilder : ListBuilder<ObjectWithProperties>
    {
        protected override ObjectWithProperties DeserializeObject(DocumentBuilderArgs pBuilderArgs, XmlNode pNode)
        {
            try
            {
                return base.DeserializeObject(pBuilderArgs, pNode);
            }
            catch (MediaObjectBuildFailedException e)
            {
                // The failed source is added to the document as a committed-file attachment, so
                // pBuilderArgs.Document must be set whenever this path runs.
                Attachment lAttachment = new Attachment(e.PageSource);
                lAttachment.Name = Path.GetFileName(e.PageSource.GetBLOBName());
                // Keeps what follows the last backslash, so "a\b.png" gives "b.png". With no
                // backslash LastIndexOf returns -1 and nothing is removed.
                lAttachment.DisplayName = e.PageSource.GetBLOBName().Remove(0, e.PageSource.GetBLOBName().LastIndexOf('\\') + 1);
                lAttachment.AttachmentType = AttachmentType.CommittedFile;
                pBuilderArgs.Document.AddAttachment(lAttachment);

                AbstractTextualObject lAbstractTextualObject = new AbstractTextualObject(RTFFormater.GetRTFFromString(Path.GetFileName(e.PageSource.GetBLOBName())));
                System.Drawing.Size lActualSize = RTF.ActualSize(lAbstractTextualObject.RTFText, false, false, 0);

                // The text box is centred on the origin at half its measured size each way: a
                // 100x20 text spans (-50,-10) to (50,10).
                lAbstractTextualObject.Point1 = new PointF(-lActualSize.Width / 2f, -lActualSize.Height / 2f);
                lAbstractTextualObject.Point2 = new PointF(lActualSize.Width / 2f, lActualSize.Height / 2f);

                Text lText = new Text();
                lText.AbstractTextualObject = lAbstractTextualObject;
                lText.Position = e.Location;
                PointF lLocation = PointF.Empty;
                PointF lSize = new PointF(lActualSize.Width, lActualSize.Height);
                lText.Frame = new AbstractRectangle(lLocation, lSize);
                lText.Link = new Link(LinkType.File, lAttachment);
                // Any substitution switches off the page's saved preview, so pBuilderArgs.Page
                // must also be set here.
                pBuilderArgs.Page.ShowSavedPreview = false;

                return lText;
            }
        }
    }
}
