using System.Xml;
using EldeVel.Model.Abstractions;

namespace EldeVel.DocumentLoadSave.XMLBuilder.Clipboard.ObjectsBuilder
{
    /// <summary>
    /// Serializes AbstractBLOBObject as Xml element with specified name and parent.
    /// All children of specified element are instances of AbstractBLOBObject, Properties, Position.
    /// </summary>
    /// <typeparam name="T">AbstractBLOBObject or derived type</typeparam>
    internal abstract class AbstractBLOBObjectXMLBuilderTmpl<T>
        : XMLBuilder.ObjectsBuilder.ObjectWithPropertiesXMLBuilderTmpl<T>
        where T : AbstractBLOBObject
    {
        /// <summary>
        /// Adds no members. It only narrows T to AbstractBLOBObject for the clipboard builders.
        /// </summary>
        protected AbstractBLOBObjectXMLBuilderTmpl()
            : base() { }
    }
}
