/*
 * Builds a container object from its XML node: the base builder creates and fills it, then the
 * builder arguments are re-derived from that object and the list read from the "Objects" child
 * node is appended to it.
 */
using EldeVel.Model.Abstractions;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.ObjectsBuilder
{
    internal abstract class BaseContainerObjectBuilder<T> : ObjectWithPropertiesBuilderTmpl<T> where T : BaseContainerObject, new()
    {
        protected virtual DocumentBuilderArgs CorrectBuilderArgs(DocumentBuilderArgs pBuilderArgs, T pObject)
        {
            return pBuilderArgs.GetNewArgs(pObject);
        }

        protected override T BuildObjectInternal(DocumentBuilderArgs pBuilderArgs, System.Xml.XmlNode node)
        {
            var obj = base.BuildObjectInternal(pBuilderArgs, node);

            // Children are read with arguments derived from the new container, not with the
            // caller's arguments.
            pBuilderArgs = CorrectBuilderArgs(pBuilderArgs, obj);

            obj.AddRange(GetChildNodeValue<System.Collections.Generic.List<ObjectWithProperties>>(pBuilderArgs, node, "Objects"));

            return obj;
        }

        protected override T CreateInstance()
        {
            return new T();
        }

        protected override T GetEmptyValue()
        {
            return new T();
        }
    }
}
