/*
 * Builds an image object from its XML node during load, after the base BLOB builder has filled in
 * the shared fields. It reads the optional quality flag, then resolves the image file through the
 * builder args' CorrectedFiles map. When a temporary file name is present, that name is combined
 * with the original's folder, must stay inside that folder, and is passed to MoveIfNotExist
 * together with the original path. Any failure is reported, the resolved file is deleted if it
 * exists, and a MediaObjectBuildFailedException carrying the source and position is thrown, the
 * exception type ObjectWithPropertiesListBuilder handles.
 */
using System;
using System.IO;
using System.Xml;
using EldeVel.DocumentLoadSave.Exceptions;
using EldeVel.Model;
using EldeVel.Model.Drawn;
using EldeVel.Utility;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.M2.ObjectsBuilder {
	internal sealed class ImageObjectBuilder: AbstractBLOBObjectBuilderTmpl<ImageObject> {

		protected override ImageObject BuildObjectInternal (DocumentBuilderArgs pBuilderArgs, XmlNode node)
		{
			ImageObject result = base.BuildObjectInternal(pBuilderArgs, node);

			XmlNode attributeNode;
			// The quality flag is optional, so when the child is absent QualityAlways keeps
			// whatever the base builder or constructor set.
			if (TryGetChildNode(node, "m_bQualityAlways", out attributeNode)) {
				result.QualityAlways = GetNodeBooleanValue(attributeNode);
			}

			string fileName = GetChildNodeStringValue(node, "m_FileName");
			string fileNameForTmp = null;
			if(TryGetChildNode(node, "m_FileNameTemporary", out attributeNode)) {
				fileNameForTmp = GetNodeStringValue(attributeNode);
			}

			string imageFileName = null;
			try {
				// A null or empty temporary name means the corrected original file is used as is.
				if(string.IsNullOrEmpty(fileNameForTmp)) {
					imageFileName = pBuilderArgs.CorrectedFiles[fileName];
				} else {
					string oldFileFullName = pBuilderArgs.CorrectedFiles[fileName];
					string imageDirectory = Path.GetDirectoryName(oldFileFullName);
					string candidateFileName = Utility.CorrectFileName(imageDirectory + "\\" + fileNameForTmp);
					// This check rejects a temporary name that climbs out of the folder: with
					// folder C:\doc and name "..\x.png" the full path C:\x.png does not start with
					// "C:\doc\".
					if (!IsInsideDirectory(candidateFileName, imageDirectory)) {
						throw new InvalidDataException(string.Format("Image file name '{0}' points outside of the document folder", fileNameForTmp));
					}
					// imageFileName is assigned only after the check passes, so a rejected
					// candidate is never deleted by the handler below.
					imageFileName = candidateFileName;
					MoveIfNotExist(oldFileFullName, imageFileName);
				}

				result.Source = (ImageBlobSource)BLOBSourceManager.GetBlobSource(imageFileName, false);
			} catch (Exception ex) {
				ExceptionService.Instance.HandleException("Unable to correct loaded data.", ex);

				// Without a temporary name, imageFileName is the corrected original file itself,
				// so a failure in GetBlobSource deletes that file.
				if(!string.IsNullOrEmpty(imageFileName) && File.Exists(imageFileName)) {
					try {
						File.Delete(imageFileName);
					} catch (Exception deleteEx) {
						ExceptionService.Instance.HandleException(string.Format("Unable to delete file '{0}'", imageFileName), deleteEx);
					}
				}

				// result.Source is whatever was assigned before the failure; if the lookup or cast
				// above did not complete, it is the value the base builder left.
				throw new MediaObjectBuildFailedException("Failed to build image object", ex, result.Source, result.Position);
			}

			return result;
		}

		/// <summary>
		/// Both paths are made absolute, and the folder gets exactly one trailing separator so a
		/// sibling such as C:\docs2\a.png does not match the prefix C:\doc\. An empty folder stands
		/// for the current directory, and the comparison ignores case.
		/// </summary>
		private static bool IsInsideDirectory (string pPath, string pDirectory)
		{
			string fullDirectory = Path.GetFullPath(string.IsNullOrEmpty(pDirectory) ? "." : pDirectory)
				.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			string fullPath = Path.GetFullPath(pPath);
			return fullPath.StartsWith(fullDirectory, StringComparison.OrdinalIgnoreCase);
		}

		protected override ImageObject CreateInstance ()
		{
			return new ImageObject ();
		}

		protected override ImageObject GetEmptyValue ()
		{
			return new ImageObject();
		}
	}
}
