/*
 * Rebuilds an ImageObject from a clipboard XML node on top of the generic BLOB builder. The base
 * class creates the object first. The image content then comes from one of two children. If an
 * m_FileName child exists, BuildBLOBSource uses it with the args' Simulate flag. Otherwise base64
 * bytes from an m_ImageStream child are wrapped in memory. Two kinds of load failure become
 * MediaObjectBuildFailedException: an ExternalException with one specific error code, and
 * OutOfMemoryException. That exception carries the object's source and position.
 */
using EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder;
using System;
using System.IO;
using System.Xml;
using EldeVel.Model;
using EldeVel.DocumentLoadSave.Exceptions;
using EldeVel.Model.Drawn;
using System.Runtime.InteropServices;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.Clipboard.ObjectsBuilder
{
    internal sealed class ImageObjectBuilder : AbstractBLOBObjectBuilderTmpl<ImageObject>
    {
        protected override ImageObject BuildObjectInternal(DocumentBuilderArgs pBuilderArgs, XmlNode node)
        {
            // lResult is assigned before the try block so that both catch blocks can read its
            // Source and Position when they wrap a failure.
            ImageObject lResult = base.BuildObjectInternal(pBuilderArgs, node);
            
            try
            {
                // An empty placeholder is used when there is no stream element, so the
                // empty-stream check below still applies.
                byte[] imageStreamBytes = new byte[0];
                XmlNode imageStreamNode;
                if (TryGetChildNode(node, "m_ImageStream", out imageStreamNode))
                {
                    imageStreamBytes = GetNodeBase64Value(imageStreamNode);
                }

                XmlNode fileNameNode;
                // A file-name child takes precedence over the stream. When it is present the
                // source is built from that name, and the empty-size check below is not applied.
                if (TryGetChildNode(node, "m_FileName", out fileNameNode))
                {
                    string fileName = GetNodeStringValue(fileNameNode);
                    BuildBLOBSource(lResult, fileName, pBuilderArgs.Simulate);
                }
                else
                {
                    // If the stream element was missing as well, the buffer has zero length, so
                    // the size check throws DocumentBuilderException.
                    lResult.Source = BLOBSourceManager.GetBlobSource(new MemoryStream(imageStreamBytes));
                    if (lResult.Source.GetBLOBStreamSize() == 0)
                    {
                        throw new DocumentBuilderException("Image stream is empty.");
                    }
                }
            }
            catch (ExternalException e)
            {
                // Only this one error code is translated. Every other ExternalException is
                // rethrown by the bare throw with its original stack.
                if (e.ErrorCode == -2147467259)
                {
                    throw new MediaObjectBuildFailedException("Failed to build image object", e, lResult.Source, lResult.Position);
                }
                else
                {
                    throw;
                }
            }
            catch (OutOfMemoryException e)
            {
                // OutOfMemoryException is always translated, whichever step inside the try raised
                // it.
                throw new MediaObjectBuildFailedException("Failed to build image object", e, lResult.Source, lResult.Position);
            }

            return lResult;
        }
        protected override ImageObject CreateInstance()
        {
            return new ImageObject();
        }

        protected override ImageObject GetEmptyValue()
        {
            return new ImageObject();
        }
    }
}
