/*
 * Loads recovery documents, recognised by the .pe~ extension. Load checks the file, converts its
 * name with GetDOSFileName, then deserializes it along with a map of extracted object files,
 * moving progress from 0 to 100.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EldeVel.DocumentLoadSave.DocumentLoad.M3;
using EldeVel.Model;
using Utility = EldeVel.Model.Utility;

namespace EldeVel.DocumentLoadSave.DocumentLoad.Recovery
{
  internal sealed class DocumentLoad : BaseDocumentLoad
  {
    public override EldeVel.DocumentLoadSave.DocumentType Type
    {
      get
      {
        return DocumentType.Recovery;
      }
    }

    public override Model.Document Load(DocumentLoadArgs pLoadArgs)
    {
      try
      {
        pLoadArgs.CurrLoadProgress = 0M;
        CheckLoadParams(pLoadArgs);
        string xmlFileName = Model.Utility.GetDOSFileName(pLoadArgs.FileName);
        pLoadArgs.CurrLoadProgress = 5M;
        return LoadDocument(pLoadArgs, xmlFileName);
      }
      finally
      {
        // Set in finally so progress ends at 100 even when the check or deserializing throws.
        pLoadArgs.CurrLoadProgress = 100M;
      }
    }

    public override bool CanLoad(DocumentLoadArgs pLoadArgs)
    {
      if(string.IsNullOrEmpty(pLoadArgs.FileName))
        return false;
      return string.Equals(Path.GetExtension(pLoadArgs.FileName), ".pe~", StringComparison.OrdinalIgnoreCase);
    }

    private static Model.Document LoadDocument(DocumentLoadArgs pLoadArgs, string pXMLFileName)
    {
      List<string> objectFiles = new List<string>();
      // TempDir is joined by plain concatenation, so it must end with a separator; an absent
      // directory leaves the map empty, and keys are bare file names from one directory.
      if(Directory.Exists(pLoadArgs.TempDir + "objects\\"))
        objectFiles.AddRange(Directory.GetFiles(pLoadArgs.TempDir + "objects\\"));
      Dictionary<string, string> objectFileMap = new Dictionary<string, string>();
      foreach(string objectFile in objectFiles)
        objectFileMap.Add(Path.GetFileName(objectFile), objectFile);
      Model.Document document = DocumentDeserializer.Deserialize(pLoadArgs, pXMLFileName, objectFileMap);
      // Versions above 4000 are refused after deserializing, e.g. 4001 throws while 4000 loads.
      if(document.Info.m_DocumentVersion > 4000)
        throw new InvalidOperationException("Wrong wersion: " + document.Info.m_DocumentVersion);
      pLoadArgs.CurrLoadProgress = 75M;
      return document;
    }
  }
}
