/*
 * Reads a property set in the M2 layout, where each entry under Properties/Queue is an
 * AbstractProperty node with a Type enum and a Value; entries are added in document order, so the
 * first entry of a given type wins and later ones are ignored.
 */
using System.Xml;

using EldeVel.DocumentLoadSave.DocumentBuilder.XML.ObjectsBuilder;
using EldeVel.DocumentLoadSave.Exceptions;
using EldeVel.Model.Property;
using EldeVel.Utility;


namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.M2.ObjectsBuilder
{
    internal sealed class AbstractPropertySetBuilder : BaseDefaultConstructorBuilder<AbstractPropertySet>
    {
        #region Overrides of BaseObjectBuilderTmpl<AbstractPropertySet>

        protected override AbstractPropertySet BuildObjectInternal(DocumentBuilderArgs pBuilderArgs, XmlNode node)
        {
            var abstractPropertySet = base.BuildObjectInternal(pBuilderArgs, node);
            var propertiesNode = GetChildNode(node, "Properties");

            // Without a Queue child the set is cleared, so it comes back empty even if base
            // construction filled it.
            if(TryGetChildNode(propertiesNode, "Queue", out var queueNode))
            {
                foreach(XmlNode propertyNode in queueNode)
                {
                    if(!IsAnyTypeNode(propertyNode, "AbstractProperty"))
                    {
                        throw new DocumentBuilderException(GetIncorrectTagFormatMsg("Properties"));
                    }
                    // The value is read before the type filter, so a malformed Value in an entry
                    // that is later skipped still fails the load.
                    var value = (AbstractPropertyValue)GetChildNodeValue(pBuilderArgs, propertyNode, "Value");
                    var propertyType = GetChildNodeEnumValue<PropertyTypes>(propertyNode, "Type");
                    // FontItalic entries are never added, whatever the file holds.
                    if((propertyType != PropertyTypes.FontItalic) && 
                        !abstractPropertySet.ContainsKey(propertyType))
                    {
                        abstractPropertySet.Add(propertyType, value);
                    }
                }
            }
            else
            {
                abstractPropertySet.Clear();
            }
            return abstractPropertySet;
        }
        #endregion

    }
}
