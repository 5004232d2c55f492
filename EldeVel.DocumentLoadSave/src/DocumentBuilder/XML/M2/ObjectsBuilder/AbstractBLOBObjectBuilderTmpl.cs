/*
 * Base builder for objects whose data is kept in a separate file next to the XML. It adds one
 * helper for putting such a file at a new path while the object is being read.
 */
namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.M2.ObjectsBuilder
{
    using EldeVel.DocumentLoadSave.DocumentBuilder.XML.ObjectsBuilder;
    using EldeVel.Model.Abstractions;
    using System;
    using System.IO;

    internal abstract class AbstractBLOBObjectBuilderTmpl<T> : ObjectWithPropertiesBuilderTmpl<T> where T: AbstractBLOBObject
    {
        protected AbstractBLOBObjectBuilderTmpl()
        {
        }

        /// <summary>
        /// Only acts when the source file exists and the two paths differ, compared
        /// case-insensitively. If the destination already exists, the source is deleted instead of
        /// moved, so the existing destination file is kept. A missing source or identical paths
        /// leave the disk unchanged.
        /// </summary>
        protected void MoveIfNotExist(string pSrcFileName, string pDstFileName)
        {
            if (File.Exists(pSrcFileName))
            {
                if (!string.Equals(pSrcFileName, pDstFileName, StringComparison.OrdinalIgnoreCase))
                {
                    if (File.Exists(pDstFileName))
                    {
                        File.Delete(pSrcFileName);
                    }
                    else
                    {
                        File.Move(pSrcFileName, pDstFileName);
                    }
                }
            }
        }
    }
}
