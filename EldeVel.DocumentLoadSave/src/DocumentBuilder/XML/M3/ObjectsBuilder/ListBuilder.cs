/*
 * Builds a List<Type> from a node whose children are typed nodes, converting each child in
 * document order.
 */
using System.Collections.Generic;
using System.Xml;
using EldeVel.DocumentLoadSave.DocumentBuilder.XML.ObjectsBuilder;
using EldeVel.DocumentLoadSave.Exceptions;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.M3.ObjectsBuilder
{
    internal class ListBuilder<Type> : BaseDefaultConstructorBuilder<List<Type>>
    {
        #region Overrides of BaseDefaultConstructorBuilder<List<Type>>

        protected override List<Type> BuildObjectInternal(DocumentBuilderArgs pBuilderArgs, XmlNode node)
        {
            var res = base.BuildObjectInternal(pBuilderArgs, node);
            foreach (XmlNode subNode in node)
            {
                // One child failing the type-node check aborts the whole list, and the message
                // names the list node rather than the child.
                if (!IsAnyTypeNode(subNode, null))
                {
                    throw new DocumentBuilderException(GetIncorrectTagFormatMsg(node.Name));
                }
                res.Add(DeserializeObject(pBuilderArgs, subNode));
            }
            return res;
        }

        /// <summary>
        /// Override to change how one item is read; the default casts the node value, which throws
        /// if it holds another type.
        /// </summary>
        protected virtual Type DeserializeObject(DocumentBuilderArgs pBuilderArgs, XmlNode pNode)
        {
            return (Type)GetNodeValue(pBuilderArgs, pNode);
        }
        #endregion
    }
}
