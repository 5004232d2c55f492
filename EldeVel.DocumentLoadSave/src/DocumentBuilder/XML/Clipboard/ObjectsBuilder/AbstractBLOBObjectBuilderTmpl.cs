/*
 * Base for clipboard XML builders of BLOB objects, adding a step that links each built object to
 * the file holding its data.
 */
using System.IO;
using EldeVel.DocumentLoadSave.DocumentBuilder.XML.ObjectsBuilder;
using EldeVel.DocumentLoadSave.Exceptions;
using EldeVel.Model;
using EldeVel.Model.Abstractions;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.Clipboard.ObjectsBuilder
{
  internal abstract class AbstractBLOBObjectBuilderTmpl<T> : ObjectWithPropertiesBuilderTmpl<T> where T : AbstractBLOBObject
  {
    protected void BuildBLOBSource(AbstractBLOBObject obj, string pFileName, bool pSimulate)
    {
      if(!File.Exists(pFileName))
        throw new DocumentBuilderException("File for BLOB object not found.");
      // In a simulated build the file must still exist, so a missing file fails a dry run too, but
      // no source is attached.
      if(pSimulate)
        return;
      BGPageSource blobSource = BLOBSourceManager.GetBlobSource(pFileName, true);
      obj.Source = blobSource;
      blobSource.GetBLOBStream();
    }
  }
}
