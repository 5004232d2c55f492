/*
 * Shared base for document loaders, supplying the argument check a loader runs before reading its
 * file.
 */
using System;
using System.IO;
using EldeVel.DocumentLoadSave.Exceptions;
using EldeVel.Utility;

namespace EldeVel.DocumentLoadSave.DocumentLoad
{
  internal abstract class BaseDocumentLoad : IDocumentLoad
  {
    public abstract DocumentType Type { get; }

    public abstract Model.Document Load(DocumentLoadArgs pLoadArgs);

    public abstract bool CanLoad(DocumentLoadArgs pLoadArgs);

    /// <summary>
    /// Throws ArgumentException for a null or empty name, and DocumentLoadException when the file
    /// is missing or cannot be opened.
    /// </summary>
    protected static void CheckLoadParams(DocumentLoadArgs pLoadArgs)
    {
      if(string.IsNullOrEmpty(pLoadArgs.FileName))
        throw new ArgumentException("The name of the file can not be empty");
      if(!File.Exists(pLoadArgs.FileName))
        throw new DocumentLoadException(string.Format("File, named '{0}' does not exists", pLoadArgs.FileName));
      try
      {
        // Opening and at once closing the file proves read access; denied access or an I/O error
        // goes to the exception service, then is rethrown as a DocumentLoadException naming the
        // file.
        File.OpenRead(pLoadArgs.FileName).Close();
      }
      catch(UnauthorizedAccessException ex)
      {
        ExceptionService.Instance.HandleException("Check for the file read access was failed", ex);
        throw new DocumentLoadException(string.Format("File, named '{0}' can not be opened for reading", pLoadArgs.FileName));
      }
      catch(IOException ex)
      {
        ExceptionService.Instance.HandleException("Check for the file read access was failed", ex);
        throw new DocumentLoadException(string.Format("File, named '{0}' can not be opened for reading", pLoadArgs.FileName));
      }
    }
  }
}
