/*
 * Writes a rectangle-like object to XML: the base object builder creates its element, then Point1
 * and Point2 are added under it as child elements. Every step reports progress through
 * pBuilderArgs, and each step gets its own limited args from GetLimitedBuilderArgs with its band's
 * upper bound.
 */
using System.Xml;

namespace EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder
{
  internal class AbstractRectangleXMLBuilderTmpl<T> : AbstractObjectXMLBuilderTmpl<T> where T : EldeVel.Model.Abstractions.AbstractRectangle
  {
    public override XmlElement CreateElement(XMLBuilderArgs pBuilderArgs, XmlNode pParent, string pElementName, T pObject)
    {
      // Progress bands: base 0-32, Point1 33-65, Point2 66-99.
      pBuilderArgs.CurrSaveProgress = 0M;
      XMLBuilderArgs pBuilderArgs1 = pBuilderArgs.GetLimitedBuilderArgs(32M);
      XmlElement xmlElement = base.CreateElement(pBuilderArgs1, pParent, pElementName, pObject);
      pBuilderArgs.CurrSaveProgress = 33M;
      // Corner points are written only for a non-null object; with null, only the base element is
      // produced.
      if((EldeVel.Model.Abstractions.AbstractRectangle) pObject != null)
      {
        XMLBuilderArgs limitedBuilderArgs1 = pBuilderArgs.GetLimitedBuilderArgs(65M);
        // Both corners are attached to the element that the base builder returned, so they nest
        // under pElementName.
        BuildElement(limitedBuilderArgs1, xmlElement, "Point1", pObject.Point1);
        pBuilderArgs.CurrSaveProgress = 66M;
        XMLBuilderArgs pBuilderArgs2 = pBuilderArgs.GetLimitedBuilderArgs(99M);
        BuildElement(pBuilderArgs2, xmlElement, "Point2", pObject.Point2);
      }
      // Completion is reported even when pObject is null and no corners were written.
      pBuilderArgs.CurrSaveProgress = 100M;
      return xmlElement;
    }
  }
}
