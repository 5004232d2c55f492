/*
 * Builds media objects from clipboard XML: inherited properties first, then the loop flag and file
 * name from child nodes, and that file name feeds the BLOB source step.
 */
using System.Xml;
using EldeVel.DocumentLoadSave.DocumentBuilder.XML.ObjectsBuilder;
using EldeVel.Model.Drawn;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.Clipboard.ObjectsBuilder
{
  internal abstract class BaseMediaObjectBuilder<T> : AbstractBLOBObjectBuilderTmpl<T> where T : BaseMediaObject, new()
  {
    protected override T BuildObjectInternal(DocumentBuilderArgs pBuilderArgs, XmlNode node)
    {
      T t = base.BuildObjectInternal(pBuilderArgs, node);
      t.Loop = GetChildNodeBooleanValue(node, "m_bLoop");
      t.FileName = GetChildNodeStringValue(node, "m_pFileName");
      // Has to follow the FileName assignment, since the source is looked up by that name.
      BuildBLOBSource(t, t.FileName, pBuilderArgs.Simulate);
      return t;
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
