namespace EldeVel.DocumentLoadSave.DocumentSave.Recovery
{
  using System;
  using System.IO;
  using Model;
  using Exceptions;
  using EldeVel.Utility;

  /// <summary>
  /// Сохранить документ для backup.
  /// </summary>
  internal class DocumentSave : BaseDocumentSave
	{
    /// <summary>
    /// Тип.
    /// </summary>
    public override DocumentType Type
    {
      get { return DocumentType.Recovery; }
    }

    /// <summary>
    /// Выполнить сохранения контента документа pDocument в файл pFileName.
    /// </summary>
    /// <param name="pSaveArgs">Аргументы для выполнения сохранения.</param>
    public override void Save(DocumentSaveArgs pSaveArgs)
    {
      Stream stream = null;
      try
      {
        pSaveArgs.CurrSaveProgress = 0;
        CheckSaveParams(pSaveArgs);
        // Create doc info.
        MakeDocumentInfo(pSaveArgs);
        pSaveArgs.CurrSaveProgress = 2;
        // Создание файла, если его не существует.
        if (!File.Exists(pSaveArgs.FileName))
        {
          // The file is created first because the path is converted to its DOS short name below,
          // and that conversion needs an existing file.
          File.Create(pSaveArgs.FileName).Close();
        } // if
        // Открытие/создание файла и обрезание его содержимого.
        string dosFileName = Model.Utility.GetDOSFileName(pSaveArgs.FileName);
        pSaveArgs.CurrSaveProgress = 5;
        // Truncate clears any earlier recovery copy, so stale bytes never trail the new XML.
        stream = File.Open(dosFileName, FileMode.Truncate, FileAccess.Write);
        // Сериализуем класс Wrapper в файл.
        DocumentSerializer.Serialize(null, stream, pSaveArgs);
        stream.Seek(0, SeekOrigin.Begin);
        pSaveArgs.CurrSaveProgress = 97;
      } // try
      catch (IOException ex)
      {
        // Every IOException here, not only a full disk, is reported as NoFreeSpaceException.
        throw new NoFreeSpaceException(ex.Message, ex.InnerException);
      } // catch
      finally
      {
        // Закрыть поток
        if (stream != null)
        {
          try
          {
            // An error while closing is only reported, so it never replaces an exception already
            // thrown from the try block.
            stream.Close();
          } // try
          catch (Exception ex)
          {
            ExceptionService.Instance.HandleException("Unable to close xml stream", ex);
          } // catch
        } // if
        // Progress reaches 100 even when saving fails.
        pSaveArgs.CurrSaveProgress = 100;
      } // finally
    }

    /// <summary>
    /// Выполнить проверку возможности сохранения виде конкретного типа.
    /// </summary>
    /// <param name="pSaveArgs">Аргументы для сохранения.</param>
    /// <returns>Результат вызова.</returns>
    public override bool CanSave(DocumentSaveArgs pSaveArgs)
    {
      return true;
    }
  }
}
