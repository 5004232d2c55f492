namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.M3.ObjectsBuilder
{
  using System.Xml;
  using EldeVel.Model.Property;
  using Model;
  using EldeVel.Utility;
  using XML.ObjectsBuilder;
  using Exceptions;

  /// <summary>
  /// Построитель для набора свойст.
  /// </summary>
  internal sealed class AbstractPropertySetBuilder : BaseDefaultConstructorBuilder<AbstractPropertySet>
	{
    /// <summary>
    /// Метод для создания объекта на основе данных из узла node.
    /// Переопределяется наследниками.
    /// </summary>
    /// <param name="pBuilderArgs">Аргументы для построителя документа.</param>
    /// <param name="node">Узел с параметрами объекта.</param>
    /// <returns>Построенный объект.</returns>
    protected override AbstractPropertySet BuildObjectInternal(DocumentBuilderArgs pBuilderArgs, XmlNode node)
		{
      // Each child of "Properties" must be an AbstractProperty node; any other child aborts the
      // whole build.
      AbstractPropertySet abstractPropertySet = base.BuildObjectInternal(pBuilderArgs, node);
      XmlNode propertiesNode;
      if (TryGetChildNode(node, "Properties", out propertiesNode))
      {
        foreach (XmlNode propertyNode in propertiesNode)
        {
          if (!IsAnyTypeNode(propertyNode, "AbstractProperty"))
          {
            throw new DocumentBuilderException(GetIncorrectTagFormatMsg("Properties"));
          } // if
          AbstractPropertyValue value = (AbstractPropertyValue)GetChildNodeValue(pBuilderArgs, propertyNode, "Value");
          PropertyTypes type = GetChildNodeEnumValue<PropertyTypes>(propertyNode, "Type");
          // OnMaster entries are skipped, so the set never holds that type after loading.
          if (type != PropertyTypes.OnMaster)
          {
            abstractPropertySet.Add(type, value);
          } // if
        } // foreach
      } // if
      else
      {
        // A missing "Properties" tag means an empty set, not the defaults the constructor may have
        // filled in.
        abstractPropertySet.Clear();
      } // else
      return abstractPropertySet;
    }
	}
}
