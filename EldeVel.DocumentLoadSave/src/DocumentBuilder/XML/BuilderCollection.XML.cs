/*
 * Root of every XML builder. BuildObject picks either the empty value or the full build, and
 * derived builders use the helpers here to find child elements, read their text and parse typed
 * values. Nested values are delegated through builderArgs.BuildersRepository, which selects a
 * builder either by the requested static type or by the element's xsi:type attribute. Missing tags
 * or attributes and unparsable text raise DocumentBuilderException, except where the parsing
 * library raises its own exception first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using EldeVel.DocumentLoadSave.Exceptions;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML
{
	internal abstract class BaseBuilder<T> : IDocumentBuilder
	{
        /// <summary>
        /// Attributes are matched by qualified name, so the type attribute must use exactly the xsi
        /// prefix.
        /// </summary>
        const string TypeAttr = "xsi:type";
        const string AnyType = "anyType";
        /// <summary>
        /// Element names required for the items of char arrays and float arrays.
        /// </summary>
        const string Char = "char";
        const string Float = "float";

		/// <summary>
		/// An element with no child nodes, including one with no text, gets GetEmptyValue, so
		/// BuildObjectInternal only runs for elements that have content.
		/// </summary>
		public object BuildObject(DocumentBuilderArgs builderArgs, System.Xml.XmlNode node)
		{
			return node.HasChildNodes ? BuildObjectInternal(builderArgs, node) : GetEmptyValue();
		}

		/// <summary>
		/// Overrides call this first and then fill in the instance it returns.
		/// </summary>
		protected virtual T BuildObjectInternal(DocumentBuilderArgs builderArgs, System.Xml.XmlNode node)
		{
			return CreateInstance();
		}

		protected abstract T CreateInstance();
		protected abstract T GetEmptyValue();

		protected TType GetChildNodeValue<TType>(DocumentBuilderArgs builderArgs, System.Xml.XmlNode node, string childName)
		{
			return GetNodeValue<TType>(builderArgs, GetChildNode(node, childName));
		}

		/// <summary>
		/// The builder is chosen by the requested type TType, not by the xsi:type attribute, and
		/// its result is cast to TType.
		/// </summary>
		protected TType GetNodeValue<TType>(DocumentBuilderArgs builderArgs, System.Xml.XmlNode node)
		{
			return (TType)builderArgs.BuildersRepository.GetObjectBuilder(typeof(TType)).BuildObject(builderArgs, node);
		}

		protected object GetChildNodeValue(DocumentBuilderArgs builderArgs, System.Xml.XmlNode node, string childName)
		{
			return GetNodeValue(builderArgs, GetChildNode(node, childName));
		}

		/// <summary>
		/// The builder is chosen by the xsi:type attribute, which must be present, so the caller
		/// receives an untyped object.
		/// </summary>
		protected object GetNodeValue(DocumentBuilderArgs builderArgs, System.Xml.XmlNode node)
		{
			return builderArgs.BuildersRepository.GetObjectBuilder(GetTypeAttrValue(node)).BuildObject(builderArgs, node);
		}

		protected System.Xml.XmlNode GetChildNode(System.Xml.XmlNode node, string childName)
		{
			XmlNode oResult;

			if (!TryGetChildNode(node, childName, out oResult))
				throw new DocumentBuilderException(GetTagNotFoundMsg(childName));

			return oResult;
		}

		/// <summary>
		/// The XmlNode indexer returns the first child element with that name. A node with no
		/// children yields false.
		/// </summary>
		protected bool TryGetChildNode(System.Xml.XmlNode node, string childName, out System.Xml.XmlNode result)
		{
			result = node.HasChildNodes ? node[childName] : null;
			return (result != null);
		}

		protected bool HasChildNode(System.Xml.XmlNode node, string childName)
		{
			return node.HasChildNodes && node[childName] != null;
		}

		protected TType GetChildNodeEnumValue<TType>(System.Xml.XmlNode node, string childName) where TType : struct
		{
			return GetNodeEnumValue<TType>(GetChildNode(node, childName));
		}

		/// <summary>
		/// Names are matched ignoring case. An empty element gives an empty string, which
		/// Enum.Parse rejects with its own exception rather than DocumentBuilderException.
		/// </summary>
		protected TType GetNodeEnumValue<TType>(System.Xml.XmlNode node) where TType : struct
		{
			if (!typeof(TType).IsEnum)
				throw new DocumentBuilderException(String.Format("{0} is not Enum", typeof(TType)));

			return (TType)Enum.Parse(typeof(TType), GetNodeStringValue(node), true);
		}

		protected Guid GetChildNodeGuidValue(System.Xml.XmlNode node, string childName)
		{
			return GetNodeGuidValue(GetChildNode(node, childName));
		}

		protected Guid GetNodeGuidValue(System.Xml.XmlNode node)
		{
			return XmlConvert.ToGuid(GetNodeStringValue(node));
		}

		protected string GetChildNodeStringValue(System.Xml.XmlNode node, string childName)
		{
			return GetNodeStringValue(GetChildNode(node, childName));
		}

		protected bool GetChildNodeBooleanValue(System.Xml.XmlNode node, string childName)
		{
			return GetNodeBooleanValue(GetChildNode(node, childName));
		}

		protected float GetChildNodeSingleValue(System.Xml.XmlNode node, string childName)
		{
			return GetNodeSingleValue(GetChildNode(node, childName));
		}

		protected int GetChildNodeInt32Value(System.Xml.XmlNode node, string childName)
		{
			return GetNodeInt32Value(GetChildNode(node, childName));
		}

		protected float[] GetChildNodeSingleArrayValue(System.Xml.XmlNode node, string childName)
		{
			return GetNodeSingleArrayValue(GetChildNode(node, childName));
		}

		protected byte[] GetChildNodeBase64Value(System.Xml.XmlNode node, string childName)
		{
			return GetNodeBase64Value(GetChildNode(node, childName));
		}

		protected byte[] GetNodeBase64Value(System.Xml.XmlNode node)
		{
			return Convert.FromBase64String(GetNodeStringValue(node));
		}

		protected char[] GetChildNodeCharArrayValue(System.Xml.XmlNode node, string childName)
		{
			return GetNodeCharArrayValue(GetChildNode(node, childName));
		}

		/// <summary>
		/// Returns an empty string for an element with no children. Only the first child is read,
		/// and it must be a plain text node, so an element starting with a comment, child element
		/// or CDATA section throws.
		/// </summary>
		protected string GetNodeStringValue(System.Xml.XmlNode node)
		{
			if (!node.HasChildNodes)
				return String.Empty;

			if (node.FirstChild.NodeType != System.Xml.XmlNodeType.Text)
				throw new DocumentBuilderException(GetIncorrectTagFormatMsg(node.Name));

			return node.FirstChild.Value ?? String.Empty;
		}

		/// <summary>
		/// Each child must be a char element holding a character code, so that char elements
		/// containing 72 and 105 give "Hi". Any other child throws an error that names the parent
		/// tag, and codes outside 0 to 65535 fail in Convert.ToChar.
		/// </summary>
		protected char[] GetNodeCharArrayValue(System.Xml.XmlNode node)
		{
			if (!node.HasChildNodes)
				return new char[] { };

			var result = new List<char>();
			foreach (System.Xml.XmlNode n in node)
			{
				if (n.NodeType != System.Xml.XmlNodeType.Element || n.Name != Char)
					throw new DocumentBuilderException(GetIncorrectTagFormatMsg(node.Name));

				result.Add(Convert.ToChar(GetNodeInt32Value(n)));
			}

			var resultArray = new char[result.Count];
			result.CopyTo(resultArray);

			return resultArray;
		}

		/// <summary>
		/// Each child must be a float element, parsed with the same culture-invariant rules as
		/// GetNodeSingleValue.
		/// </summary>
		float[] GetNodeSingleArrayValue(System.Xml.XmlNode node)
		{
			if (!node.HasChildNodes)
				return new float[] { };

			var result = new List<float>();
			foreach (System.Xml.XmlNode n in node)
			{
				if (n.NodeType != System.Xml.XmlNodeType.Element || n.Name != Float)
					throw new DocumentBuilderException(GetIncorrectTagFormatMsg(node.Name));

				result.Add(Convert.ToSingle(GetNodeSingleValue(n)));
			}

			var resultArray = new float[result.Count];
			result.CopyTo(resultArray);

			return resultArray;
		}

		/// <summary>
		/// No culture is passed, so the text is parsed with the current culture's default integer
		/// rules.
		/// </summary>
		public Int32 GetNodeInt32Value(System.Xml.XmlNode node)
		{
			Int32 result;
			if (Int32.TryParse(GetNodeStringValue(node), out result))
				return result;

			throw new DocumentBuilderException(GetParseTypeMsg(node.Name, typeof(Int32).FullName));
		}

		/// <summary>
		/// Uses the invariant culture with NumberStyles.Float, so "1.5" and "2E3" parse on any
		/// machine, while thousands separators are rejected.
		/// </summary>
		float GetNodeSingleValue(System.Xml.XmlNode node)
		{
			float result;
			if (Single.TryParse(GetNodeStringValue(node), NumberStyles.Float, CultureInfo.InvariantCulture, out result))
				return result;

			throw new DocumentBuilderException(GetParseTypeMsg(node.Name, typeof(float).FullName));
		}

		/// <summary>
		/// Accepts "true" or "false" in any letter case, with surrounding whitespace allowed. Text
		/// such as "1" throws.
		/// </summary>
		protected bool GetNodeBooleanValue(System.Xml.XmlNode node)
		{
			bool result;
			if (Boolean.TryParse(GetNodeStringValue(node), out result))
				return result;

			throw new DocumentBuilderException(GetParseTypeMsg(node.Name, typeof(Boolean).FullName));
		}

		protected string GetTypeAttrValue(System.Xml.XmlNode node)
		{
			return GetAttribute(node, TypeAttr).Value;
		}

		/// <summary>
		/// A node with no attributes and a node without the named attribute produce the same
		/// not-found message.
		/// </summary>
		protected System.Xml.XmlNode GetAttribute(System.Xml.XmlNode node, string attrName)
		{
			if (node.Attributes.Count == 0)
				throw new DocumentBuilderException(GetAttributeNotFoundMsg(attrName));

			XmlAttribute result = node.Attributes[attrName];
			if (result == null)
				throw new DocumentBuilderException(GetAttributeNotFoundMsg(attrName));

			return result;
		}

		/// <summary>
		/// True only for an anyType element whose single attribute is xsi:type. A null or empty
		/// typeName accepts any type value.
		/// </summary>
		protected bool IsAnyTypeNode(System.Xml.XmlNode node, string typeName)
		{
			return node.NodeType == System.Xml.XmlNodeType.Element &&
				   node.Name == AnyType &&
				   node.Attributes.Count == 1 &&
				   node.Attributes[0].Name == TypeAttr &&
				   (String.IsNullOrEmpty(typeName) || node.Attributes[0].Value == typeName);
		}

		protected string GetIncorrectTagFormatMsg(string tagName)
		{
			return string.Format("tag '{0}' has incorrect format", tagName);
		}

		protected string GetTagNotFoundMsg(string tagName)
		{
			return string.Format("unable to find a tag '{0}'", tagName);
		}

		protected string GetAttributeNotFoundMsg(string attrName)
		{
			return string.Format("unable to find an attribute '{0}'", attrName);
		}

		/// <summary>
		/// Nests the parse message inside the incorrect-format message, for example "tag 'unable to
		/// parse body of tag 'X' to System.Int32' has incorrect format".
		/// </summary>
		protected string GetParseTypeMsg(string tagName, string type)
		{
			return GetIncorrectTagFormatMsg(string.Format("unable to parse body of tag '{0}' to {1}", tagName, type));
		}
	}
}
