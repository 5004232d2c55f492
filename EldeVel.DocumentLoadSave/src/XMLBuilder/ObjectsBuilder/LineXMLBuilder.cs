namespace EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder
{
  using System.Collections.Generic;
  using System.Xml;
  using EldeVel.Model.Drawn;
  using XMLBuilder;

  /// <summary>
  /// Построитель для линии.
  /// </summary>
  internal sealed class LineXMLBuilder : ObjectWithPropertiesXMLBuilderTmpl<Line>
  {
    /// <summary>
    /// Переопределяется наследниками для создания 
    /// элемента xml-документа на основе данных из объекта. 
    /// </summary>
    /// <param name="pBuilderArgs">Аргументы для построителя документа.</param>
    /// <param name="pParent">Родительский элемент для добавления данных.</param>
    /// <param name="pElementName">Наимнование создаваемого элемента.</param>
    /// <param name="pObject">Объект, на основе которого будут заполняться данные.</param>
    /// <returns>Созданный элемент.</returns>
    public override XmlElement CreateElement(XMLBuilderArgs pBuilderArgs, XmlNode pParent, 
                                             string pElementName, Line pObject)
    {
      // Progress is split in halves: the base fields report within 0-49, the nested line within
      // 50-99.
      pBuilderArgs.CurrSaveProgress = 0;
      XMLBuilderArgs innerArgs = pBuilderArgs.GetLimitedBuilderArgs(49);
      XmlElement result = base.CreateElement(innerArgs, pParent, pElementName, pObject);
      pBuilderArgs.CurrSaveProgress = 50;
      innerArgs = pBuilderArgs.GetLimitedBuilderArgs(99);
      // The line's abstract object is written as a list of zero or one item, so a null
      // AbstractLine gives an empty "Objects" element.
      List<Model.Abstractions.AbstractLine> abstractObjects = new List<Model.Abstractions.AbstractLine>(1);
      if (pObject.AbstractLine != null)
      {
        abstractObjects.Add(pObject.AbstractLine);
      } // if
      BuildElement(innerArgs, result, "Objects", abstractObjects);
      pBuilderArgs.CurrSaveProgress = 100;
      return result;
    }
  }
}
