namespace EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder
{
  using System.Collections.Generic;
  using System.Xml;
  using EldeVel.Model.Drawn;
  using XMLBuilder;

  /// <summary>
  /// Построитель для текста.
  /// </summary>
  internal sealed class TextXMLBuilder : ObjectWithPropertiesXMLBuilderTmpl<Text>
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
                                             string pElementName, Text pObject)
    {
      // Base fields report within 0-49 and the nested textual object within 50-99.
      pBuilderArgs.CurrSaveProgress = 0;
      XMLBuilderArgs innerArgs = pBuilderArgs.GetLimitedBuilderArgs(49);
      XmlElement result = base.CreateElement(innerArgs, pParent, pElementName, pObject);
      pBuilderArgs.CurrSaveProgress = 50;
      innerArgs = pBuilderArgs.GetLimitedBuilderArgs(99);
      // The textual object is written as a list of zero or one item; a null object gives an empty
      // "Objects" element.
      List<Model.Abstractions.AbstractTextualObject> abstractObjects = new List<Model.Abstractions.AbstractTextualObject>(1);
      if (pObject.AbstractTextualObject != null)
      {
        abstractObjects.Add(pObject.AbstractTextualObject);
      } // if
      BuildElement(innerArgs, result, "Objects", abstractObjects);
      pBuilderArgs.CurrSaveProgress = 100;
      return result;
    }
  }
}
