/*
 * Reads an AbstractLink back from its XML node. It takes the common fields from the base builder,
 * then reads the LinkType child, and then reads the LinkObject child in a form chosen by that
 * type. File links go through BuildAttachment, which finds or registers the matching Attachment in
 * the document being built. If the resulting file name has a supported audio extension, the link
 * is retyped as Audio.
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
    internal sealed class AbstractLinkBuilder : AbstractObjectBuilderTmpl<AbstractLink>
    {
        protected override AbstractLink BuildObjectInternal( DocumentBuilderArgs pBuilderArgs, XmlNode pNode )
        {
            AbstractLink link = base.BuildObjectInternal( pBuilderArgs, pNode );
            link.LinkType = GetChildNodeEnumValue<LinkType>( pNode, AbstractLinkConsts.LinkType );
            // LinkObject is cleared first so that BuildAttachment can tell, by checking for null,
            // whether an existing attachment was matched.
            link.LinkObject = null;

            if ( HasChildNode( pNode, AbstractLinkConsts.LinkObject ) )
            {
                // Stays empty unless the File or FS3Attachment case sets it, so the audio check
                // below is skipped for all other types.
                string filename = string.Empty;

                switch ( link.LinkType )
                {
                    // A None link keeps a null LinkObject even when a LinkObject child is present.
                    case LinkType.None:
                        {
                            break;
                        }
                    case LinkType.File:
                        {
                            filename = BuildAttachment( pBuilderArgs, pNode, link );
                            break;
                        }
                    case LinkType.GalleryImage:
                    case LinkType.GalleryVideo:
                    case LinkType.GalleryAnimation:
                    case LinkType.GalleryLibrary:
                        {
                            // Gallery targets are read from the child as LinkType enum values.
                            link.LinkObject = GetChildNodeEnumValue<LinkType>( pNode, AbstractLinkConsts.LinkObject );
                            break;
                        }
                    case LinkType.Web:
                        {
                            link.LinkObject = GetChildNodeStringValue( pNode, AbstractLinkConsts.LinkObject );
                            break;
                        }
                    case LinkType.FS3Attachment:
                        {
                            link.LinkObject = GetChildNodeStringValue( pNode, AbstractLinkConsts.LinkObject );
                            // For FS3Attachment the stored string is itself used as the file name.
                            // For example, "clip.mp3" would turn the link into an Audio link if
                            // .mp3 is a supported audio extension.
                            filename = ( string ) link.LinkObject;
                            break;
                        }
                    case LinkType.REPBlock:
                        {
                            link.LinkObject = GetChildNodeGuidValue( pNode, AbstractLinkConsts.LinkObject );
                            break;
                        }
                    default:
                        {
                            // Any LinkType without a case here makes the whole node fail with a
                            // format error.
                            throw new DocumentBuilderException( GetIncorrectTagFormatMsg( pNode.Name ) );                            
                        }
                }

                if ( !string.IsNullOrEmpty( filename ) && FileUtilities.IsSupportedAudiofile( Path.GetExtension( filename ) ) )
                {
                    link.LinkType = LinkType.Audio;
                }
            }

            return link;
        }

        protected override AbstractLink CreateInstance()
        {
            return new AbstractLink();
        }

        protected override AbstractLink GetEmptyValue()
        {
            return new AbstractLink();
        }

        /// <summary>
        /// Returns a name only for Audio attachments (the BLOB name of the source) and for Pdf
        /// attachments (the attachment name). Other attachment types, and a missing attachment,
        /// return an empty string.
        /// </summary>
        private static string BuildAttachment( DocumentBuilderArgs pBuilderArgs, XmlNode pNode, AbstractLink pLink )
        {
            string attachmentName = string.Empty;
            Attachment tmpAttachment = null;

            // For gallery items a failed attachment is reported and tolerated, and the link falls
            // back to None below. Elsewhere the DocumentBuilderException propagates to the caller.
            if ( pBuilderArgs.IsGalleryItem )
            {
                try
                {
                    tmpAttachment = GetChildNodeValue<Attachment>( pBuilderArgs, pNode, AbstractLinkConsts.LinkObject );
                }
                catch ( DocumentBuilderException ex )
                {
                    ExceptionHandler.Instance.HandleException( "Unable to build attachment for link.", ex );
                }
            }
            else
            {
                tmpAttachment = GetChildNodeValue<Attachment>( pBuilderArgs, pNode, AbstractLinkConsts.LinkObject );
            }

            if ( tmpAttachment == null )
            {
                pLink.LinkType = LinkType.None;
            }
            else
            {
                // Names are compared exactly, so the first document attachment with an identical
                // name is shared instead of adding a duplicate.
                foreach ( Attachment attachment in pBuilderArgs.Document.Attachments )
                {
                    if ( string.Equals( attachment.Name, tmpAttachment.Name ) )
                    {
                        pLink.LinkObject = attachment;
                        break;
                    }
                }

                // No name matched, so the newly built attachment becomes the link target and is
                // added to the document's attachment list.
                if ( pLink.LinkObject == null )
                {
                    pLink.LinkObject = tmpAttachment;
                    pBuilderArgs.Document.AddAttachment( tmpAttachment );
                }

                if ( ( ( Attachment ) pLink.LinkObject ).AttachmentType == AttachmentType.Audio )
                {
                    attachmentName = ( ( AbstractBLOBObject ) pLink.LinkObject ).Source.GetBLOBName();
                }
                else if ( ( ( Attachment ) pLink.LinkObject ).AttachmentType == AttachmentType.Pdf )
                {
                    attachmentName = ( ( Attachment ) pLink.LinkObject ).Name;
                }
            }

            return attachmentName;
        }
    }
}
