/*
 * Reads a Link from an XML node. The link type decides how the LinkObject child is read.
 * Attachment targets are matched by name against the document's attachments and added to the
 * document when new. A link whose target file name has a supported audio extension is retyped as
 * Audio. An optional flag for double-click is read last.
 */
using System;
using System.IO;
using System.Xml;
using EldeVel.DocumentLoadSave.Exceptions;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Utility;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.ObjectsBuilder
{
    internal sealed class LinkBuilder : AbstractObjectBuilderTmpl<Link>
    {
        protected override Link BuildObjectInternal(DocumentBuilderArgs builderArgs, XmlNode node)
        {
            var link = base.BuildObjectInternal(builderArgs, node);

            link.LinkType = GetChildNodeEnumValue<LinkType>(node, "LinkType");
            // LinkObject must start as null because BuildAttachment uses a null LinkObject to
            // detect that no document attachment had a matching name.
            link.LinkObject = null;
            XmlNode linkObjectNode;
            string tmpAudioFileName;
            // Without a LinkObject child the link keeps its read type and a null target.
            if (TryGetChildNode(node, "LinkObject", out linkObjectNode))
            {
                tmpAudioFileName = string.Empty;
                switch (link.LinkType)
                {
                    case LinkType.None:
                        break;
                    case LinkType.Attachment:
                    case LinkType.Audio:
                        tmpAudioFileName = BuildAttachment(builderArgs, linkObjectNode, link);
                        break;
                    case LinkType.FirstPage: 
                    case LinkType.LastPage:
                    case LinkType.NextPage:
                    case LinkType.PrevPage: 
                        // The navigation types store a LinkType value read from the node, not a
                        // page reference.
                        link.LinkObject = GetNodeEnumValue<LinkType>(linkObjectNode);
                        break;
                    case LinkType.URL: 
                        link.LinkObject = GetNodeStringValue(linkObjectNode);
                        break;
                    case LinkType.File:
                        link.LinkObject = GetNodeStringValue(linkObjectNode);
                        tmpAudioFileName = (string)link.LinkObject;
                        break;
                    case LinkType.Page:
                        // Page links store the target page's Guid.
                        link.LinkObject = GetNodeGuidValue(linkObjectNode);
                        break;
                    default: 
                        // Any LinkType without a case here is rejected as a malformed tag.
                        throw new DocumentBuilderException(GetIncorrectTagFormatMsg(node.Name));
                }

                // Only Attachment, Audio and File cases set a name here; for example, a File link
                // whose extension IsSupportedAudiofile accepts becomes an Audio link.
                if (!string.IsNullOrEmpty(tmpAudioFileName))
                {
                    if (FileUtilities.IsSupportedAudiofile(Path.GetExtension(tmpAudioFileName)))
                    {
                        link.LinkType = LinkType.Audio;
                    }
                }
            }

            XmlNode isDoubleClickAllowedNode;
            if (TryGetChildNode(node, "IsDoubleClickAllowed", out isDoubleClickAllowedNode))
            {
                link.IsDoubleClickAllowed = GetNodeBooleanValue(isDoubleClickAllowedNode);
            }
            return link;
        }

        protected override Link CreateInstance()
        {
            return new Link();
        }

        protected override Link GetEmptyValue()
        {
            return new Link();
        }

        /// <summary>
        /// Resolves the attachment for a link, sets LinkObject or downgrades the link to None, and
        /// returns the name used for the audio check. The name is empty when no attachment was
        /// built or its type is neither BLOB nor File.
        /// </summary>
        string BuildAttachment(DocumentBuilderArgs builderArgs, XmlNode node, Link link)
        {
            var tmpAudioFileName = string.Empty;
            Attachment attachment = null;
            // For gallery items a build failure is reported to ExceptionService and leaves
            // attachment null, so the link becomes None instead of aborting the load. Otherwise
            // the exception propagates.
            if (builderArgs.IsGalleryItem)
            {
                try
                {
                    attachment = GetNodeValue<Attachment>(builderArgs, node);
                }
                catch (DocumentBuilderException ex) 
                {
                    ExceptionService.Instance.HandleException("Unable to build attachment for link.", ex);
                }
            }
            else
            {  
                attachment = GetNodeValue<Attachment>(builderArgs, node);
            }

            if (attachment == null)
            {
                link.LinkType = LinkType.None;
            }
            else
            {
                // The first attachment with an equal name (case-sensitive) is reused, so several
                // links to the same name share one document attachment instance.
                foreach (var docAttachment in builderArgs.Document.Attachments)
                {
                    if (string.Equals(docAttachment.Name, attachment.Name))
                    {
                        link.LinkObject = docAttachment;
                        break;
                    }
                }

                if (link.LinkObject == null)
                {
                    link.LinkObject = attachment;
                    builderArgs.Document.AddAttachment(attachment);
                }

                var tmpLinkObject = (Attachment)link.LinkObject;
                switch (tmpLinkObject.AttachmentType)
                {
                    case AttachmentType.BLOB:
                        // BLOB attachments take their name from the source's BLOB name rather than
                        // from the attachment name.
                        tmpAudioFileName = tmpLinkObject.Source.GetBLOBName(); 
                        break;
                    case AttachmentType.File:
                        tmpAudioFileName = tmpLinkObject.Name;
                        break;
                }
            }

            return tmpAudioFileName;
        }
    }
}
