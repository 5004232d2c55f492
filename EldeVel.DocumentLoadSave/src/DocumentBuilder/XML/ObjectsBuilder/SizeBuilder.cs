/*
 * Builds a System.Drawing.Size from the Width and Height child integers, starting from the default
 * value given by the base builder.
 */
using System.Xml;
using EldeVel.Model.Abstractions;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.ObjectsBuilder
{
    internal sealed class SizeBuilder : BaseDefaultConstructorBuilder<System.Drawing.Size>
    {
        protected override System.Drawing.Size BuildObjectInternal(DocumentBuilderArgs pBuilderArgs, XmlNode node)
        {
            // Size is a struct, so the fields are set on this local copy, and the filled value is
            // returned by value.
            System.Drawing.Size lResult = base.BuildObjectInternal(pBuilderArgs, node);
            lResult.Width = GetChildNodeInt32Value(node, "Width");
            lResult.Height = GetChildNodeInt32Value(node, "Height");
            return lResult;
        }
    }
}
