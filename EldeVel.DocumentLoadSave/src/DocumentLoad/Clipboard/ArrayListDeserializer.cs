namespace EldeVel.DocumentLoadSave.DocumentLoad.Clipboard
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Xml;
  using EldeVel.Model;
  using EldeVel.Model.Abstractions;
  using EldeVel.Utility;
  using DocumentBuilder.XML;
  using DocumentBuilder.XML.Clipboard;
  using Exceptions;

  /// <summary>
  /// Десериализатор элементов из буфера обмена.
  /// </summary>
	public sealed class ArrayListDeserializer
	{
    /// <summary>
    /// Десериализовать элементы из буфера обмена.
    /// </summary>
    /// <param name="pTempDir">Временная директория.</param>
    /// <param name="pXMLFileStream">Данные, которые будут десериализованы.</param>
    /// <param name="pDocument">Документ, который будет использоваться для десериализации.</param>
    /// <param name="pSimulate">True, если не выполнять создание объектов.</param>
    /// <returns>Десериализованные объекты.</returns>
    private static List<ObjectWithProperties> Deserialize(string pTempDir, Stream pXMLFileStream, Document pDocument,
                                                          bool pSimulate)
		{
      // Инициализация xml.
      XmlDocument xmlDocument = new XmlDocument();
      // With no resolver, external entities and DTDs in clipboard XML are never fetched while the
      // document loads.
      xmlDocument.XmlResolver = null;
      xmlDocument.Load(pXMLFileStream);
      // The root must be "ArrayOfAnyType"; the same name selects the builder that unwraps the
      // list.
      XmlElement root = xmlDocument["ArrayOfAnyType"];
      if (root == null)
      {
        throw new DocumentBuilderException(string.Format("Wrong XML file format: unable to find a tag '{0}'",
            "ArrayOfAnyType"));
      } // if
      // Создаем объекта построения из xml.
      DocumentBuilder.XML.DocumentBuildersRepository objectsBuilder =
          DocumentBuilder.XML.Clipboard.DocumentBuildersRepository.Instance;
      // Аргументы для построения из файла.
      DocumentBuilderArgs builderArgs = new DocumentBuilderArgs(objectsBuilder, pDocument, pTempDir, pSimulate);
      // Строим объект из xml.
      Wrapper wrapper = (Wrapper)objectsBuilder.GetObjectBuilder("ArrayOfAnyType").
          BuildObject(builderArgs, root);
      // The builder returns a Wrapper, and only its list is handed back.
      return wrapper.Object;
    }

    /// <summary>
    /// Десериализовать элементы из буфера обмена.
    /// </summary>
    /// <param name="pTempDir">Временная директория.</param>
    /// <param name="pXMLFileStream">Данные, которые будут десериализованы.</param>
    /// <param name="pDocument">Документ, который будет использоваться для десериализации.</param>
    /// <returns>Десериализованные объекты.</returns>
    public static List<ObjectWithProperties> Deserialize(string pTempDir, Stream pXMLFileStream,
                                                         Document pDocument)
    {
      return Deserialize(pTempDir, pXMLFileStream, pDocument, false);
    }

    /// <summary>
    /// Проверить возможность десериализации элементов из буфера обмена.
    /// </summary>
    /// <param name="pTempDir">Временная директория.</param>
    /// <param name="pXMLFileStream">Данные, которые будут десериализованы.</param>
    /// <param name="pDocument">Документ, который будет использоваться для десериализации.</param>
    /// <returns>Результат вызова.</returns>
    public static List<ObjectWithProperties> CanDeserialize(string pTempDir, Stream pXMLFileStream, Document pDocument)
    {
      try
      {
        // The check runs on a clone in simulate mode, so the caller's document is never changed by
        // a trial paste.
        Document clone = pDocument.Clone();
        try
        {
          List<ObjectWithProperties> result = Deserialize(pTempDir, pXMLFileStream, clone, true);
          return result;
        } // try
        finally
        {
          clone.Dispose();
        } // finally
      } // try
      catch (Exception ex)
      {
        // Any failure is reported and turned into a null result, so null means the clipboard data
        // can't be pasted.
        ExceptionService.Instance.HandleException("Unable to deserialize object in clipboard.", ex);
      } // catch
      return null;
    }
	}
}
