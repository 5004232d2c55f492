/*
 * Small helpers for settings XML: reading a required attribute, adding an attribute or a child
 * element that is created by the node's owner document, and checking an element's name. Two of the
 * helpers, GetAttribute and CheckNodeName, report a problem by throwing a plain Exception whose
 * message names the node.
 */
using System;
using System.Xml;

namespace EldeVel.Model.Settings
{
    public static class XmlHelper
    {
        /// <summary>
        /// The lookup by attribute name is case-sensitive, and a missing attribute throws instead
        /// of returning null.
        /// </summary>
        public static string GetAttribute(XmlNode node, string attributeName)
        {
            XmlAttribute attribute = node.Attributes[attributeName];
            if (attribute == null)
            {
                throw new Exception("Mandatory attribute '" + attributeName + "' not found (node '" + node.Name + "')");
            }
            return attribute.Value;
        }

        /// <summary>
        /// If the node already has an attribute with this name, Append removes the old one and adds
        /// the new one.
        /// </summary>
        public static void SetAttribute(XmlNode node, string attributeName, string value)
        {
            XmlAttribute newAttribute = node.OwnerDocument.CreateAttribute(attributeName);
            newAttribute.Value = value;
            node.Attributes.Append(newAttribute);
        }

        public static XmlNode AddChildNode(XmlNode parentNode, string childNodeName)
        {
            // The element is created with no namespace.
            XmlNode childNode = parentNode.OwnerDocument.CreateNode(XmlNodeType.Element, childNodeName, null);
            parentNode.AppendChild(childNode);
            return childNode;
        }

        /// <summary>
        /// The comparison ignores case, so "Settings" matches "settings".
        /// </summary>
        public static void CheckNodeName(XmlNode node, string expectedName)
        {
            if (!expectedName.Equals(node.Name, StringComparison.OrdinalIgnoreCase))
            {
                throw new Exception("Unexpected node name '" + node.Name + "', expected '" + expectedName + "'");
            }
        }
    }
}
