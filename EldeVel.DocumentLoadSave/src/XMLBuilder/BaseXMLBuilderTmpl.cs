/*
 * Turns model objects into XmlElements. Typed BuildElement overloads convert GUIDs, booleans,
 * numbers, enums, byte and float arrays, point arrays and strings into child elements. The object
 * overload looks up another builder through the builder args' repository and recurses. Every
 * element is created from the parent's owning document, or from the parent itself when it is the
 * document, and is appended under the parent. Subclasses override the typed CreateElement, call
 * base first to get their element, then add children to it. The untyped CreateElement is the entry
 * reached through IXMLBuilder, and it checks the runtime type before casting.
 */
using System;
using System.Xml;
using System.Drawing;
using EldeVel.Model.Abstractions;

namespace EldeVel.DocumentLoadSave.XMLBuilder
{
	internal abstract class BaseXMLBuilderTmpl<T> : IXMLBuilder
	{
		#region internal methods

		public XmlElement CreateElement(XMLBuilderArgs pBuilderArgs, XmlNode pParent, string pElementName,
			object pObject)
		{
			// IsAssignableFrom accepts T itself and any subclass or implementer, so a builder for
			// a base type also serves derived objects; any other type is rejected rather than
			// miscast.
			if (typeof(T).IsAssignableFrom(pObject.GetType()))
			{
				return CreateElement(pBuilderArgs, pParent, pElementName, (T) pObject);
			}
			else
			{
				throw new ArgumentException("Object has incorrect type", "pObject");
			}
		}

		public virtual XmlElement CreateElement(XMLBuilderArgs pBuilderArgs, XmlNode pParent, string pElementName,
			T pObject)
		{
			// By default the result is an empty element named pElementName that is already
			// appended to pParent; overrides add children to it.
			return BuildElement(pBuilderArgs, pParent, pElementName);
		}

		#endregion

		#region privates methods

		private static void AddNode(XmlNode pParent, XmlNode pNode)
		{
			pParent.AppendChild(pNode);
		}

		#endregion

		#region protected methods

        /// <summary>
        /// Names and XML Schema namespace URIs available to subclasses for writing typed nodes;
        /// BuildTypeAttribute uses the type attribute name and the schema-instance namespace.
        /// </summary>
        protected const string m_ANYTYPE_NODE = "anyType";
        protected const string m_TYPE_ATTR = "type";
        protected const string m_WSDL_NS = "http://microsoft.com/wsdl/types/";
        protected const string m_XMLNS_NS = "http://www.w3.org/2000/xmlns/";
        protected const string m_XSD_NS = "http://www.w3.org/2001/XMLSchema";
        protected const string m_XSI_NS = "http://www.w3.org/2001/XMLSchema-instance";
        protected const string m_XSD_NAMESPACE_DECL = "xmlns:xsd";
        protected const string m_XSI_NAMESPACE_DECL = "xmlns:xsi";

        protected XmlElement BuildElement(XMLBuilderArgs pBuilderArgs, XmlNode pParent, string pElementName,
            object pObject)
		{
			// A null object yields an empty element. Otherwise the element comes from whatever
			// builder the repository returns for the runtime type, so a boxed PointF or a list
			// reaches its own builder.
			if (pObject == null)
			{
				return BuildElement(pBuilderArgs, pParent, pElementName);
			}
			else
			{
				IXMLBuilder xmlBuilder = pBuilderArgs.Repository.GetXMLBuilder(pObject.GetType());
				XmlElement result = xmlBuilder.CreateElement(pBuilderArgs, pParent, pElementName, pObject);

				// The nested builder normally appended the element already. XmlNode.AppendChild
				// removes a node from its current place first, so this leaves a single copy as
				// pParent's last child.
				AddNode(pParent, result);
				return result;
			}
		}

		protected XmlElement BuildElement(XMLBuilderArgs pBuilderArgs, XmlNode pParent, string pElementName,
			Guid pObject)
		{
			// XmlConvert produces culture-independent XML Schema text, so saved values do not
			// depend on the machine's locale; a Guid is written in hyphenated form without braces.
			return BuildElement(pBuilderArgs, pParent, pElementName, XmlConvert.ToString(pObject));
		}

		protected XmlElement BuildElement(XMLBuilderArgs pBuilderArgs, XmlNode pParent, string pElementName,
			bool pObject)
		{
			return BuildElement(pBuilderArgs, pParent, pElementName, XmlConvert.ToString(pObject));
		}

		protected XmlElement BuildElement(XMLBuilderArgs pBuilderArgs, XmlNode pParent, string pElementName,
			byte pObject)
		{
			return BuildElement(pBuilderArgs, pParent, pElementName, XmlConvert.ToString(pObject));
		}

		protected XmlElement BuildElement(XMLBuilderArgs pBuilderArgs, XmlNode pParent, string pElementName,
			Enum pObject)
		{
			// The enum is saved by member name, not number. Enum.GetName returns null for a value
			// with no single named member, such as combined flags, and the string overload writes
			// that as an empty element.
			return BuildElement(pBuilderArgs, pParent, pElementName, Enum.GetName(pObject.GetType(), pObject));
		}

		protected XmlElement BuildElement(XMLBuilderArgs pBuilderArgs, XmlNode pParent, string pElementName,
			uint pObject)
		{
			return BuildElement(pBuilderArgs, pParent, pElementName, XmlConvert.ToString(pObject));
		}

		protected XmlElement BuildElement(XMLBuilderArgs pBuilderArgs, XmlNode pParent, string pElementName,
			int pObject)
		{
			return BuildElement(pBuilderArgs, pParent, pElementName, XmlConvert.ToString(pObject));
		}

		protected XmlElement BuildElement(XMLBuilderArgs pBuilderArgs, XmlNode pParent, string pElementName,
			float pObject)
		{
			// The text uses XML Schema formats, for example 1.5f becomes "1.5" and positive
			// infinity becomes "INF".
			return BuildElement(pBuilderArgs, pParent, pElementName, XmlConvert.ToString(pObject));
		}

		protected XmlElement BuildElement(XMLBuilderArgs pBuilderArgs, XmlNode pParent, string pElementName,
			byte[] pObject)
		{
			// The bytes are stored as Base64 text, for example {1, 2, 3} becomes "AQID".
			return BuildElement(pBuilderArgs, pParent, pElementName, Convert.ToBase64String(pObject));
		}

		protected XmlElement BuildElement(XMLBuilderArgs pBuilderArgs, XmlNode pParent, string pElementName,
			float[] pObject)
		{
			// Each value becomes its own float child of one container element, in array order; an
			// empty array leaves the container empty.
			XmlElement result = BuildElement(pBuilderArgs, pParent, pElementName);

			foreach (float value in pObject)
			{
				BuildElement(pBuilderArgs, result, "float", value);
			}

			return result;
		}

		protected XmlElement BuildElement(XMLBuilderArgs pBuilderArgs, XmlNode pParent, string pElementName,
			PointF[] pObject)
		{
			// This call's progress runs from 0 to 100. The container takes the slice up to 1, the
			// points share the remaining 98 equally, and the end is forced to 100 so rounding in
			// the shares cannot leave it short.
			pBuilderArgs.CurrSaveProgress = 0;

			XMLBuilderArgs builderArgs = pBuilderArgs.GetLimitedBuilderArgs(1);
			XmlElement result = BuildElement(builderArgs, pParent, pElementName);

			// Point progress starts at 1 + 1 = 2, just past the container's slice.
			pBuilderArgs.CurrSaveProgress = 1 + 1;

			// The guard avoids dividing by zero for an empty array.
			if (pObject.Length > 0)
			{
				// Example: 4 points give 98/4 = 24.5, so the points end at 26.5, 51, 75.5 and 100;
				// with 3 points the sum of thirds falls just under 100, which the final assignment
				// covers.
				decimal progressVal = ((100 - 2)/(decimal) pObject.Length);

				foreach (PointF value in pObject)
				{
					decimal saveProgress = pBuilderArgs.CurrSaveProgress + progressVal;
					builderArgs = pBuilderArgs.GetLimitedBuilderArgs(saveProgress);
					// PointF has no typed overload, so each point is boxed into the object
					// overload and written by the repository's builder for its type.
					BuildElement(builderArgs, result, "PointF", value);
					// Each slice starts where the previous point ended, so the slices tile without
					// gaps.
					pBuilderArgs.CurrSaveProgress = saveProgress;
				}
			}

			pBuilderArgs.CurrSaveProgress = 100;

			return result;
		}

		protected XmlElement BuildElement(XMLBuilderArgs pBuilderArgs, XmlNode pParent, string pElementName,
			string pObject)
		{
			XmlElement result = BuildElement(pBuilderArgs, pParent, pElementName);

			// Null and empty strings both give an element with no text, so a reader cannot tell
			// them apart.
			if (!String.IsNullOrEmpty(pObject))
			{
				XmlDocument xmlDoc = pParent.NodeType == XmlNodeType.Document
					? (XmlDocument) pParent
					: pParent.OwnerDocument;

				AddNode(result, xmlDoc.CreateTextNode(pObject));
			}

			return result;
		}

		protected XmlElement BuildElement(XMLBuilderArgs pBuilderArgs, XmlNode pParent, string pElementName)
		{
			// When pParent is the XmlDocument itself its OwnerDocument is null, so the document is
			// taken directly; this lets the root element be built the same way as nested ones.
			XmlDocument xmlDoc = pParent.NodeType == XmlNodeType.Document
				? (XmlDocument) pParent
				: pParent.OwnerDocument;

			// The element is created with no namespace, whatever namespace its parent is in.
			XmlElement result = xmlDoc.CreateElement(pElementName);

			AddNode(pParent, result);

			return result;
		}

        protected XmlAttribute BuildAttribute(XMLBuilderArgs pBuilderArgs, XmlNode pParent, string pName,
            string pNameSpace, string pValue)
        {
            XmlDocument xmlDoc = pParent.NodeType == XmlNodeType.Document
                ? (XmlDocument)pParent
                : pParent.OwnerDocument;

            // A namespace is applied only when pNameSpace is non-empty; otherwise the attribute is
            // unqualified.
            XmlAttribute result = String.IsNullOrEmpty(pNameSpace) ? xmlDoc.CreateAttribute(pName) : xmlDoc.CreateAttribute(pName, pNameSpace);

            pParent.Attributes.Append(result);

            // For a null or empty pValue the attribute keeps its empty default value.
            if (!String.IsNullOrEmpty(pValue))
            {
                result.Value = pValue;
            }

            return result;
        }

        protected XmlAttribute BuildTypeAttribute(XMLBuilderArgs pBuilderArgs, XmlNode pParent,
            string pValue)
        {
            return BuildAttribute(pBuilderArgs, pParent, m_TYPE_ATTR, m_XSI_NS, pValue);
        }


		#endregion
	}
}
