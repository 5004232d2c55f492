namespace EldeVel.DocumentLoadSave.Exceptions
{
  using System;

  /// <summary>
  /// Exception для построителя документа.
  /// </summary>
  public class DocumentBuilderException : ApplicationException
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="message">Сообщение.</param>
    public DocumentBuilderException(string message) :
      base(string.Format("Unable to build document: {0}", message))
    {
    }
  }
}
