namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.M3.ObjectsBuilder
{
   using System.IO;
   using System.Xml;
   using System;
   using EldeVel.Model.Drawn;
   using EldeVel.Utility;
   using System.Text;
   using EldeVel.DocumentLoadSave.DocumentBuilder.XML.ObjectsBuilder;
   using Model;
   using DocumentLoadSave.Exceptions;

  /// <summary>
  /// Image objects builder.
  /// </summary>
  internal sealed class ImageObjectBuilder : AbstractBLOBObjectBuilderTmpl<ImageObject>
  {
    /// <summary>
    /// Метод для создания объекта на основе данных из узла node.
    /// Переопределяется наследниками.
    /// </summary>
    /// <param name="pBuilderArgs">Аргументы для построителя документа.</param>
    /// <param name="pNode">Узел с параметрами объекта.</param>
    /// <param name="pBlobObjectHash">Hash объекта.</param>
    /// <returns>Построенный объект.</returns>
    protected override ImageObject BuildObjectInternal(DocumentBuilderArgs pBuilderArgs, XmlNode pNode,
                                                       string pBlobObjectHash)
    {
      // The base builder creates the object and reads the common fields; this override only
      // resolves the image file and its hash.
      ImageObject imageObject = base.BuildObjectInternal(pBuilderArgs, pNode, pBlobObjectHash);
      string fileName = GetChildNodeStringValue(pNode, "m_FileName");
      string fileNameTemporary = GetChildNodeStringValue(pNode, "m_FileNameTemporary");
      string newFileName = null;
      try
      {
        // Without a temporary name the image keeps the corrected file it was loaded under.
        if (string.IsNullOrEmpty(fileNameTemporary))
        {
          newFileName = pBuilderArgs.CorrectedFiles[fileName];
        } // if
        else
        {
          // With a temporary name the file is moved beside the corrected file under that name, so
          // both share one directory.
          string correctedFileName = pBuilderArgs.CorrectedFiles[fileName];
          string directoryName = Path.GetDirectoryName(correctedFileName);
          string temporaryFileName = DocumentLoadSave.Utility.CorrectFileName(directoryName + "\\" + fileNameTemporary);
          // The temporary name comes from the XML, so a value with ".." or a rooted path could
          // point outside the directory; such names are rejected before any file is moved.
          if (!IsInsideDirectory(directoryName, temporaryFileName))
          {
            throw new DocumentBuilderException(string.Format("Incorrect temporary file name '{0}'",
                                                             fileNameTemporary));
          } // if
          newFileName = temporaryFileName;
          MoveIfNotExist(correctedFileName, newFileName);
          // The ".md5" companion moves with the image so the hash stays next to the file it
          // describes.
          MoveIfNotExist(correctedFileName + ".md5", newFileName + ".md5");
        } // else
        string ImageHash = null;
        string ImageHashFileName = newFileName + ".md5"; 
        // A hash file beside the image takes precedence; the hash passed in from the XML is used
        // only when that file is absent or empty.
        if (File.Exists(ImageHashFileName))
        {
           ImageHash = File.ReadAllText(ImageHashFileName,Encoding.ASCII);
        }
        if (string.IsNullOrEmpty(ImageHash))
           ImageHash = pBlobObjectHash;
        imageObject.Source = (ImageBlobSource)Model.BLOBSourceManager.GetBlobSource(newFileName, ImageHash, null, false);
      } // try
      catch (Exception ex)
      {
        ExceptionService.Instance.HandleException("Unable to correct loaded data.", ex);
        // On failure the resolved file is deleted so a half-built image leaves no stray file; a
        // failed delete is reported but does not hide the original error.
        if (!string.IsNullOrEmpty(newFileName) && File.Exists(newFileName))
        {
          try
          {
            File.Delete(newFileName);
          } // try
          catch (Exception e)
          {
            ExceptionService.Instance.HandleException(string.Format("Unable to delete file '{0}'", newFileName), e);
          } // catch
        } // if
        throw new MediaObjectBuildFailedException("Failed to build image object", ex, imageObject.Source,
                                                  imageObject.Position);
      } // catch
      return imageObject;
    }

    /// <summary>
    /// Проверяет, что файл находится внутри указанной директории.
    /// </summary>
    /// <param name="pDirectory">Директория.</param>
    /// <param name="pFileName">Имя файла.</param>
    /// <returns>True, если файл находится внутри директории.</returns>
    private static bool IsInsideDirectory(string pDirectory, string pFileName)
    {
      // A trailing separator is added so that "C:\a" does not count as containing "C:\ab\x";
      // GetFullPath resolves ".." before the prefix test.
      string directory = Path.GetFullPath(pDirectory + "\\");
      string fullFileName = Path.GetFullPath(pFileName);
      // The length check rejects the directory itself; the comparison ignores case, as Windows
      // paths do.
      return fullFileName.Length > directory.Length &&
             fullFileName.StartsWith(directory, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Метод создает экземпляр типа.
    /// </summary>
    /// <returns>Созданный экземпляр.</returns>
    protected override ImageObject CreateInstance()
    {
      return new ImageObject();
    }

    /// <summary>
    /// Метод возвращает объект, значение которого
    /// эквивалентно отсутствию данных для объекта.
    /// </summary>
    /// <returns>Дефолтное значение.</returns>
    protected override ImageObject GetEmptyValue()
    {
      return new ImageObject();
    }
  } // class ImageObjectBuilder
} // namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.M3.ObjectsBuilder
