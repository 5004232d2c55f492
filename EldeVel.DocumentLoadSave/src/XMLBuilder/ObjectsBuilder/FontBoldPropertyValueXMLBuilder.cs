namespace EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder
{
  using System.Xml;
  using EldeVel.Model.Property;
  using XMLBuilder;

  /// <summary>
  /// Построитель жирного начертания.
  /// </summary>
	internal sealed class FontBoldPropertyValueXMLBuilder : AbstractPropertyValueXMLBuilder<FontBoldPropertyValue>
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
                                             string pElementName, FontBoldPropertyValue pObject)
    {
      // Base fields report within 0-49 and the Bold flag within 50-99.
      pBuilderArgs.CurrSaveProgress = 0;
      XMLBuilderArgs innerArgs = pBuilderArgs.GetLimitedBuilderArgs(49);
      XmlElement result = base.CreateElement(innerArgs, pParent, pElementName, pObject);
      pBuilderArgs.CurrSaveProgress = 50;
      innerArgs = pBuilderArgs.GetLimitedBuilderArgs(99);
      // The child name "Bold" must be the one the loader reads back.
      BuildElement(innerArgs, result, "Bold", pObject.Bold);
      pBuilderArgs.CurrSaveProgress = 100;
      return result;
    }
  }
}
