using System.Xml;
using EldeVel.Model.Abstractions;
using EldeVel.Utility;
using EldeVel.DocumentLoadSave.Exceptions;
using System.Drawing;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.ObjectsBuilder
{
    #region class ShadeBuilder

    /// <summary>
    /// Builder class for building a <see cref="Shade"/> object from an Xml node.
    /// </summary>
    internal sealed class ShadeBuilder : BaseDefaultConstructorBuilder<Shade>
    {
        #region BaseObjectBuilder implementation

        /// <summary>
        /// Builds the Shade object from the specified Xml node.
        /// </summary>
        /// <param name="builderArgs"> Arguments to be used by XML Builder. </param>
        /// <param name="node"> Xml node to map. </param>
        /// <returns> Shade object. </returns>
        protected override Shade BuildObjectInternal(DocumentBuilderArgs builderArgs, XmlNode node)
        {
            // parse the base first
            Shade shade = base.BuildObjectInternal(builderArgs, node);

            // read shade type
            shade.ShadeType = this.GetChildNodeEnumValue<ShadeType>(node, "ShadeType");

            // read shade color
            XmlNode shadeColor;
            // Shade color is optional; when the node is missing the color left by the base builder
            // is kept.
            if (TryGetChildNode(node, "ShadeColor", out shadeColor))
            {
                int red = GetChildNodeInt32Value(shadeColor, "R");
                int green = GetChildNodeInt32Value(shadeColor, "G");
                int blue = GetChildNodeInt32Value(shadeColor, "B");
                // FromArgb throws if any channel is outside 0 to 255, and the result is always
                // fully opaque.
                shade.ShadeColor = Color.FromArgb(red, green, blue);
            }

            // done
            return shade;
        }

        #endregion
    }

    #endregion ShadeBuilder
}
