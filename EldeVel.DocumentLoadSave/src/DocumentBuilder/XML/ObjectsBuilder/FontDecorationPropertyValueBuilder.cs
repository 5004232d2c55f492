using System.Xml;
using EldeVel.Utility;
using EldeVel.Model;
using EldeVel.Model.Property;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.ObjectsBuilder
{
    #region class FontDecorationPropertyValueBuilder

    /// <summary>
    /// Builders class for building a <see cref="FontDecorationPropertyValue" /></b>
    /// object from an Xml node.
    /// </summary>
    internal sealed class FontDecorationPropertyValueBuilder : AbstractPropertyValueBuilder<FontDecorationPropertyValue>
    {
        #region BaseObjectBuilder Implementation

        /// <summary>
        /// Builds the Font Decoration object from the specified Xml node.
        /// </summary>
        /// <param name="pBuilderArgs"> Arguments to be used by XML Builder. </param>
        /// <param name="node"> Xml node to map. </param>
        /// <returns> The newly build property value. </returns>
        protected override FontDecorationPropertyValue BuildObjectInternal(
            DocumentBuilderArgs pBuilderArgs,
            XmlNode node)
        {
            FontDecorationPropertyValue decorPropValue = base.BuildObjectInternal(pBuilderArgs, node);
            // The "Decoration" child is read as an enum value after the base property fields are
            // set.
            decorPropValue.Decoration = this.GetChildNodeEnumValue<FontDecorationPropertyValues>(node, "Decoration");

            return decorPropValue;
        }

        #endregion
    }

    #endregion class FontDecorationPropertyValueBuilder
}
