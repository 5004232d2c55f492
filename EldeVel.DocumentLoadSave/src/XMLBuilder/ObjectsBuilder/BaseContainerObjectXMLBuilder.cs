/*
 * Writes a container object to XML in two halves: its own properties through the base builder,
 * then an Objects element holding its children.
 */
using System.Collections.Generic;
using System.Xml;
using EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder;
using EldeVel.Model.Abstractions;

namespace EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder
{
  internal abstract class BaseContainerObjectXMLBuilder<T> : ObjectWithPropertiesXMLBuilderTmpl<T> where T : BaseContainerObject
  {
    public override XmlElement CreateElement(XMLBuilderArgs pBuilderArgs, XmlNode pParent, string pElementName, T pObject)
    {
      pBuilderArgs.CurrSaveProgress = 0M;
      // The halves get args limited to 49 and then 99, between the progress marks 0, 50 and 100
      // set on the outer args.
      XMLBuilderArgs pBuilderArgs1 = pBuilderArgs.GetLimitedBuilderArgs(49M);
      XmlElement xmlElement = base.CreateElement(pBuilderArgs1, pParent, pElementName, pObject);
      pBuilderArgs.CurrSaveProgress = 50M;
      XMLBuilderArgs pBuilderArgs2 = pBuilderArgs.GetLimitedBuilderArgs(99M);
      List<ObjectWithProperties> objList = new List<ObjectWithProperties>(pObject);
      BuildElement(pBuilderArgs2, xmlElement, "Objects", objList);
      pBuilderArgs.CurrSaveProgress = 100M;
      return xmlElement;
    }
  }
}
