/*
 * Writes a link as an XML element with LinkType, LinkObject and IsDoubleClickAllowed children. The
 * attachment link types are written as URL when the linked object is a string and as Attachment
 * otherwise. LinkObject carries an xsi type attribute chosen by the object's runtime type, and an
 * unhandled type throws NotImplementedException. The caller's args are passed straight through,
 * and no progress is set.
 */
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using System;
using System.Xml;

namespace EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder {
    internal sealed class LinkXmlBuilder : AbstractObjectXMLBuilderTmpl<Link> {
        private const string XsdString = "xsd:string";

        public override XmlElement CreateElement(XMLBuilderArgs builderArgs, XmlNode parent, string elementName, Link link) {
            XmlElement result = base.CreateElement(builderArgs, parent, elementName, link);
            EldeVel.Utility.LinkType effectiveLinkType = link.LinkType;
            // Only the written type changes; link.LinkType itself is left as it is.
            if (EldeVel.Utility.LinkType.EmbeddedAttachment == effectiveLinkType ||
                EldeVel.Utility.LinkType.ExternalAttachment == effectiveLinkType) {
                effectiveLinkType = link.LinkObject is string ? EldeVel.Utility.LinkType.URL : EldeVel.Utility.LinkType.Attachment;
            }

            BuildElement(builderArgs, result, "LinkType", effectiveLinkType);
            XmlNode linkObjNode;
            string type;
            // A null object still gets an empty LinkObject element, typed as string.
            if (null == link.LinkObject) {
                linkObjNode = BuildElement(builderArgs, result, "LinkObject");
                type = XsdString;
            } else if (link.LinkObject is string) {
                linkObjNode = BuildElement(builderArgs, result, "LinkObject", (string)link.LinkObject);
                type = XsdString;
            } else if (link.LinkObject is Attachment) {
                linkObjNode = BuildElement(builderArgs, result, "LinkObject", link.LinkObject);
                type = "Attachment";
            } else if (link.LinkObject is Guid) {
                linkObjNode = BuildElement(builderArgs, result, "LinkObject", (Guid)link.LinkObject);
                // The manager is new and built only on the document's name table, so it sees none
                // of the prefixes declared in the document. For an unknown namespace, the loop
                // takes the first qN the fresh manager lacks, which is q1.
                XmlNamespaceManager xnm = new XmlNamespaceManager(parent.OwnerDocument.NameTable);

                string wsdlNsPrefix = xnm.LookupPrefix(m_WSDL_NS);
                if (null == wsdlNsPrefix) {
                    int namespaceSuffix = 0;
                    do {
                        ++namespaceSuffix;
                        wsdlNsPrefix = "q" + namespaceSuffix;
                    } while (xnm.HasNamespace(wsdlNsPrefix));
                }

                // The prefix is declared on the LinkObject element itself, so the "prefix:guid"
                // type value resolves there.
                BuildAttribute(builderArgs, linkObjNode, "xmlns:" + wsdlNsPrefix, m_XMLNS_NS, m_WSDL_NS);

                type = wsdlNsPrefix + ":guid";
            } else if (link.LinkObject is EldeVel.Utility.LinkType) {
                linkObjNode = BuildElement(builderArgs, result, "LinkObject", (EldeVel.Utility.LinkType)link.LinkObject);
                type = "LinkType";
            } else {
                throw new NotImplementedException(string.Format("Processing of type '{0}' is not implemented", link.LinkObject.GetType().FullName));
            }
            // Every handled branch sets linkObjNode and type, so each LinkObject gets exactly one
            // xsi type attribute.
            BuildAttribute(builderArgs, linkObjNode, m_TYPE_ATTR, m_XSI_NS, type);

            BuildElement(builderArgs, result, "IsDoubleClickAllowed", link.IsDoubleClickAllowed);

            return result;
        }
    }
}
