/*
 * Hands out document loaders and savers per DocumentType. Each is created on first request by a
 * switch and cached in a static dictionary, so later calls for the same type return the same
 * instance. Loaders exist for six types and savers for three; any other type throws
 * NotImplementedException.
 */
using System;
using System.Collections.Generic;
using EldeVel.DocumentLoadSave.DocumentLoad;
using EldeVel.DocumentLoadSave.DocumentLoad.IPB;
using EldeVel.DocumentLoadSave.DocumentLoad.IPS;
using EldeVel.DocumentLoadSave.DocumentLoad.M2;
using EldeVel.DocumentLoadSave.DocumentLoad.M3;
using EldeVel.DocumentLoadSave.DocumentLoad.Recovery;
using EldeVel.DocumentLoadSave.DocumentSave;

using Recovery_Save = EldeVel.DocumentLoadSave.DocumentSave.Recovery;
using M3_Save = EldeVel.DocumentLoadSave.DocumentSave.M3;

namespace EldeVel.DocumentLoadSave
{
	public static class Factory
	{
		/// <summary>
		/// Keyed by type, so Document_4_0 and Document_3_0 each hold their own instance of the same
		/// M3 class.
		/// </summary>
		private static readonly Dictionary<DocumentType, IDocumentLoad> m_LoadRepository;
		private static readonly Dictionary<DocumentType, IDocumentSave> m_SaveRepository;

		#region Constructor

		/// <summary>
		/// Both caches start empty; nothing is created until a getter is called.
		/// </summary>
		static Factory()
		{
			m_LoadRepository = new Dictionary<DocumentType, IDocumentLoad>();
			m_SaveRepository = new Dictionary<DocumentType, IDocumentSave>();
		}
		#endregion

		public static IDocumentLoad GetDocumentLoader(DocumentType pDocumentType)
		{
			// A failed creation throws before Add, so nothing is cached and the next call for that
			// type throws again.
			if(!m_LoadRepository.TryGetValue(pDocumentType, out IDocumentLoad documentLoad))
			{
				documentLoad = CreateDocumentLoader(pDocumentType);
				m_LoadRepository.Add(pDocumentType, documentLoad);
			}
			return documentLoad;
		}

		private static IDocumentLoad CreateDocumentLoader(DocumentType pDocumentType)
		{
			IDocumentLoad documentLoad;
			switch(pDocumentType)
			{
				case DocumentType.Document_4_0:
				case DocumentType.Document_3_0:
                    documentLoad = new DocumentLoad.M3.DocumentLoad();
                    break;
				case DocumentType.Document_2_0:
					documentLoad = new DocumentLoad.M2.DocumentLoad();
					break;
				case DocumentType.Recovery:
					documentLoad = new DocumentLoad.Recovery.DocumentLoad();
					break;
				case DocumentType.IPB:
					documentLoad = new DocumentLoad.IPB.DocumentLoad();
					break;
				case DocumentType.IPS:
					documentLoad = new DocumentLoad.IPS.DocumentLoad();
					break;
				default:
					// GetName returns null for a value outside the enum, which string.Format
					// prints as empty.
					string docTypeStr = Enum.GetName(typeof (DocumentType), pDocumentType);
					throw new NotImplementedException(string.Format("This type of document ({0}) is not implemented yet.", docTypeStr));
			}
			return documentLoad;
		}

		public static IDocumentSave GetDocumentSaver(DocumentType pDocumentType)
		{
			if(!m_SaveRepository.TryGetValue(pDocumentType, out IDocumentSave documentSave))
			{
				documentSave = CreateDocumentSaver(pDocumentType);
				m_SaveRepository.Add(pDocumentType, documentSave);
			}
			return documentSave;
		}

		/// <summary>
		/// Only the M3 and Recovery formats can be saved; Document_2_0, IPB and IPS load but fall
		/// to the default branch here.
		/// </summary>
		private static IDocumentSave CreateDocumentSaver(DocumentType pDocumentType)
		{
			IDocumentSave documentSave;
			switch(pDocumentType)
			{
				case DocumentType.Document_4_0:
                case DocumentType.Document_3_0:
                    documentSave = new M3_Save.DocumentSave();
                    break;
				case DocumentType.Recovery:
					documentSave = new Recovery_Save.DocumentSave();
					break;
				default:
					string docTypeStr = Enum.GetName(typeof (DocumentType), pDocumentType);
					throw new NotImplementedException(string.Format("This type of document ({0}) is not implemented yet.", docTypeStr));
			}
			return documentSave;
		}
	}
}
