using System;
using System.Xml;
using System.Collections.Generic;
using EldeVel.Model;
using EldeVel.DocumentLoadSave.Exceptions;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.ObjectsBuilder
{
    #region class ArrayBuilder

    /// <summary>
    /// Array builder.
    /// </summary>
    /// <typeparam name="Type"> Type of array's elements. </typeparam>
    internal sealed class ArrayBuilder<Type> : BaseBuilder<Type[]>
    {
        /// <summary>
        /// Actually builds given object using specified xml node.
        /// </summary>
        /// <param name="pBuilderArgs">
        /// Arguments to be used by XML Builder.
        /// </param>
        /// <param name="node"> Xml node to map. </param>
        /// <returns> Mapped object. </returns>
        protected override Type[] BuildObjectInternal(DocumentBuilderArgs pBuilderArgs, XmlNode node)
        {
            // Every child must be an element; text, comments or whitespace nodes make the whole
            // array fail.
            List<Type> values = new List<Type>();

            // make sure that the node now only has elements for children (it could have two arrays under it
            foreach (XmlNode childNode in node)
            {
                if (childNode.NodeType != XmlNodeType.Element)
                    throw new DocumentBuilderException(GetIncorrectTagFormatMsg(node.Name));

                values.Add(this.GetNodeValue<Type>(pBuilderArgs, childNode));
            }

            return values.ToArray();
        }

        /// <summary>
        /// Creates a new instance of type this builder handles.
        /// </summary>
        /// <returns> Newly created instance. </returns>
        protected override Type[] CreateInstance()
        {
            // Arrays are built only through BuildObjectInternal, so a direct instance request is
            // not supported.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets empty value of type this builder handles.
        /// </summary>
        /// <returns> Empty value of type. </returns>
        protected override Type[] GetEmptyValue()
        {
            // An empty array node yields null, not a zero-length array.
            return null;
        }
    }

    #endregion class ArrayBuilder
}
