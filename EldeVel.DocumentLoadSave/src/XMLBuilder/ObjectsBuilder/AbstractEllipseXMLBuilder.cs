namespace EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder
{
  using System.Xml;
  using EldeVel.Model;
  using EldeVel.Model.Abstractions;
  using EldeVel.Model.Drawn;
  using XMLBuilder;

  /// <summary>
  /// Построитель эллипса.
  /// </summary>
  internal sealed class AbstractEllipseXMLBuilder : AbstractObjectXMLBuilderTmpl<AbstractEllipse>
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
                                             string pElementName, AbstractEllipse pObject)
    {
      // Progress is split in thirds: base fields within 0-32, Point1 within 33-65, Point2 within
      // 66-99.
      pBuilderArgs.CurrSaveProgress = 0;
      XMLBuilderArgs innerArgs = pBuilderArgs.GetLimitedBuilderArgs(32);
      XmlElement result = base.CreateElement(innerArgs, pParent, pElementName, pObject);
      pBuilderArgs.CurrSaveProgress = 33;
      innerArgs = pBuilderArgs.GetLimitedBuilderArgs(65);
      BuildElement(innerArgs, result, "Point1", pObject.Point1);
      pBuilderArgs.CurrSaveProgress = 66;
      innerArgs = pBuilderArgs.GetLimitedBuilderArgs(99);
      BuildElement(innerArgs, result, "Point2", pObject.Point2);
      pBuilderArgs.CurrSaveProgress = 100;
      return result;
		}
  }
}
