namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.ObjectsBuilder
{
  using System.Xml;
  using EldeVel.Model.Property;

  /// <summary>
  /// Построитель подчёркнутого начертания.
  /// </summary>
  internal sealed class FontUnderlinePropertyValueBuilder : AbstractPropertyValueBuilder<FontUnderlinePropertyValue>
  {
    /// <summary>
    /// Метод для создания объекта на основе данных из узла node.
    /// Переопределяется наследниками.
    /// </summary>
    /// <param name="pBuilderArgs">Аргументы для построителя документа.</param>
    /// <param name="node">Узел с параметрами объекта.</param>
    /// <returns>Построенный объект.</returns>
    protected override FontUnderlinePropertyValue BuildObjectInternal(DocumentBuilderArgs pBuilderArgs, XmlNode node)
    {
      // Base fields are read first; only the Underline flag is specific to this value.
      FontUnderlinePropertyValue result = base.BuildObjectInternal(pBuilderArgs, node);
      // The flag is read from the "Underline" child, the name the matching XML builder writes.
      result.Underline = GetChildNodeBooleanValue(node, "Underline");
      return result;
    }
  }
}
