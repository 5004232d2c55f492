namespace EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder
{
  using System.Collections.Generic;
  using System.Xml;
  using EldeVel.DocumentLoadSave.DocumentBuilder.XML;
  using EldeVel.DocumentLoadSave.DocumentBuilder.XML.ObjectsBuilder;
  using EldeVel.DocumentLoadSave.M3;
  using XMLBuilder;

  /// <summary>
  /// Построитель элементов списка.
  /// </summary>
  /// <typeparam name="TType">Тип, для которого будет произведено построение.</typeparam>
  internal sealed class ListXMLBuilder<TType> : BaseXMLBuilderTmpl<IList<TType>>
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
                                             string pElementName, IList<TType> pObject)
    {
      // The element header takes 0-2% and the items share the remaining 98% equally; with 4 items
      // each gets 24.5%, ending at 2+4*24.5=100.
      pBuilderArgs.CurrSaveProgress = 0;
      XMLBuilderArgs innerArgs = pBuilderArgs.GetLimitedBuilderArgs(1);
      XmlElement result = base.CreateElement(innerArgs, pParent, pElementName, pObject);
      pBuilderArgs.CurrSaveProgress = 2;
      if (pObject.Count > 0)
      {
        // Decimal division keeps fractional shares, so progress reaches 100 without rounding
        // drift.
        decimal increment = 98 / (decimal)pObject.Count;
        foreach (TType item in pObject)
        {
          decimal progress = pBuilderArgs.CurrSaveProgress + increment;
          innerArgs = pBuilderArgs.GetLimitedBuilderArgs(progress);
          XmlElement element = this.BuildElement(innerArgs, result, m_ANYTYPE_NODE, item);
          // Each item carries its model type name as an attribute so the reader can pick the right
          // builder.
          BuildTypeAttribute(innerArgs, element, ModelTypes.Instance.GetXMLElementName(item.GetType()));
          pBuilderArgs.CurrSaveProgress = progress;
        } // foreach
      } // if
      pBuilderArgs.CurrSaveProgress = 100;
      return result;
    }
	}
}
