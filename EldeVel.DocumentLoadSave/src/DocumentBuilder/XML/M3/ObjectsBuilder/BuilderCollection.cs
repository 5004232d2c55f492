/*
 * Rebuilds model objects from XML by stacking builders: each override first calls its base
 * BuildObjectInternal, then reads its own child elements into the instance that the base returned.
 * The property-object layer sets flips, properties, link, shade, lock mode, position, scale, angle
 * and ids. Rectangle and textual builders add their corner points and flips. BLOB builders read an
 * optional hash, and media builders give the object its file, saved control size, loop and
 * control, through screenshot and control-size hooks. DocumentBuilder reads the attachment list,
 * then the page list, with arguments derived from the new document, then gives each page a
 * distinct IDClip.
 */
using System;
using System.Collections.Generic;
using EldeVel.DocumentLoadSave.DocumentBuilder;
using EldeVel.DocumentLoadSave.DocumentBuilder.XML;
using EldeVel.DocumentLoadSave.DocumentBuilder.XML.ObjectsBuilder;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;
using EldeVel.Model.Property;
using EldeVel.Utility;

#region XML

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.M3.ObjectsBuilder
{
	#region M3

    /// <summary>
    /// Flash builder that reads the screenshot from the XML itself rather than from a file, and
    /// reads the control size from a required child.
    /// </summary>
    internal sealed class FlashBuilder : BaseMediaObjectBuilder<Flash>
    {
        /// <summary>
        /// Calls Flash.CheckFlashControl and nothing else.
        /// </summary>
        protected override void CanCreateMediaObject()
        {
            Flash.CheckFlashControl();
        }

        /// <summary>
        /// Always returns null, so the file-based screenshot loading in the base class is never
        /// used for Flash.
        /// </summary>
        protected override System.IO.MemoryStream GetDXScreenShotStream(String pFileName)
        {
            return null;
        }

        /// <summary>
        /// The screenshot element is optional: null when it is absent, and an empty array when it
        /// has no text, because an empty string decodes to zero bytes.
        /// </summary>
        protected override byte[] GetBitmapScreenShotStream(DocumentBuilderArgs pBuilderArgs, System.Xml.XmlNode pNode)
        {
            byte[] oResult = null;

            System.Xml.XmlNode oNode;
            if (TryGetChildNode(pNode, "m_pBitmapScreenShotStream", out oNode))
                oResult = GetNodeBase64Value(oNode);

            return oResult;
        }

        /// <summary>
        /// The size element is required; GetChildNode throws DocumentBuilderException when it is
        /// missing.
        /// </summary>
        protected override System.Drawing.Size GetMediaControlSize(DocumentBuilderArgs pBuilderArgs, System.Xml.XmlNode pNode)
        {
            return GetChildNodeValue<System.Drawing.Size>(pBuilderArgs, pNode, "m_pFlashControlSize");
        }
    }

	/// <summary>
	/// Base for media builders. It declares the hooks that subclasses supply, and uses the new()
	/// constraint so that both the created value and the empty value are fresh default instances.
	/// </summary>
	internal abstract class BaseMediaObjectBuilder<T> : AbstractBLOBObjectBuilderTmpl<T> where T : BaseMediaObject, new()
	{
		protected abstract void CanCreateMediaObject();
		protected abstract byte[] GetBitmapScreenShotStream(DocumentBuilderArgs pBuilderArgs, System.Xml.XmlNode pNode);
		protected abstract System.Drawing.Size GetMediaControlSize(DocumentBuilderArgs pBuilderArgs, System.Xml.XmlNode pNode);

		/// <summary>
		/// Gives the object its file from the book and then, as for a newly inserted one, its
		/// control at the saved size. Where no control can be had, the object fails as a media
		/// object, which the page list replaces with a link to its file.
		/// </summary>
		protected override T BuildObjectInternal(DocumentBuilderArgs pBuilderArgs, System.Xml.XmlNode pNode, string pBlobObjectHash)
		{
			T oResult = base.BuildObjectInternal(pBuilderArgs, pNode, pBlobObjectHash);
			oResult.FileName = pBuilderArgs.CorrectedFiles[GetChildNodeStringValue(pNode, BaseMediaObjectConsts.FileNameXML)];
			oResult.Source = BLOBSourceManager.GetBlobSource(oResult.FileName, pBlobObjectHash, GetDXScreenShotStream(oResult.FileName + ".tmb"), false);
			byte[] oScreenShot = GetBitmapScreenShotStream(pBuilderArgs, pNode);
			Flash oFlash = oResult as Flash;
			if (oFlash != null && oScreenShot != null && oScreenShot.Length > 0)
				oFlash.BitmapScreenShot = (System.Drawing.Bitmap)System.Drawing.Image.FromStream(new System.IO.MemoryStream(oScreenShot));
			oResult.MediaControlSize = GetMediaControlSize(pBuilderArgs, pNode);
			try
			{
				CanCreateMediaObject();
				oResult.CreateControl();
			}
			catch (Exception ex)
			{
				throw new Exceptions.MediaObjectBuildFailedException("Failed to build media object", ex, oResult.Source, oResult.Position);
			}
			oResult.Loop = GetChildNodeBooleanValue(pNode, BaseMediaObjectConsts.Loop);
			return oResult;
		}

		protected override T CreateInstance()
		{
			return new T();
		}

		protected override T GetEmptyValue()
		{
			return new T();
		}
	}

    internal abstract class AbstractBLOBObjectBuilderTmpl<T> : ObjectWithPropertiesBuilderTmpl<T> where T : AbstractBLOBObject
    {
        /// <summary>
        /// Sealed so that every BLOB builder reads the hash the same way. The hash stays null when
        /// its element is absent, and is empty when the element has no text. The hash then goes to
        /// the overload below.
        /// </summary>
        protected sealed override T BuildObjectInternal(DocumentBuilderArgs pBuilderArgs, System.Xml.XmlNode node)
        {
            string oBlobObjectHash = null;

            System.Xml.XmlNode oNode;
            if (TryGetChildNode(node, "szBlobObjectHash", out oNode))
                oBlobObjectHash = GetNodeStringValue(oNode);

            return BuildObjectInternal(pBuilderArgs, node, oBlobObjectHash);
        }

        /// <summary>
        /// Subclasses override this to use the hash. By default the hash is ignored and building
        /// continues in ObjectWithPropertiesBuilderTmpl.
        /// </summary>
        protected virtual T BuildObjectInternal(DocumentBuilderArgs pBuilderArgs, System.Xml.XmlNode pNode, string pBlobObjectHash)
        {
            return base.BuildObjectInternal(pBuilderArgs, pNode);
        }

        /// <summary>
        /// Does nothing when the source is missing or when both paths name the same file, compared
        /// ignoring case. If the destination already exists, the source is deleted, so the existing
        /// destination is kept. For example, with a.tmp and b.dat both present, only b.dat remains.
        /// </summary>
        protected void MoveIfNotExist(string pSrcFileName, string pDstFileName)
        {
            if (System.IO.File.Exists(pSrcFileName) && !String.Equals(pSrcFileName, pDstFileName, StringComparison.OrdinalIgnoreCase))
            {
                if (System.IO.File.Exists(pDstFileName))
                    System.IO.File.Delete(pSrcFileName);
                else
                    System.IO.File.Move(pSrcFileName, pDstFileName);
            }
        }

        /// <summary>
        /// Returns null unless the file exists and the media feature is enabled. Otherwise it
        /// decodes the image and writes it again in its own RawFormat into a new in-memory stream.
        /// </summary>
        protected virtual System.IO.MemoryStream GetDXScreenShotStream(String pFileName)
        {
            System.IO.MemoryStream oResult = null;

            if (System.IO.File.Exists(pFileName) && BaseMediaObject.IsMediaFeatureEnabled())
            {
                var oImage = (System.Drawing.Bitmap)System.Drawing.Image.FromFile(pFileName);
                oResult = new System.IO.MemoryStream();
                oImage.Save(oResult, oImage.RawFormat);
                // Disposing releases the file that Image.FromFile keeps open while the bitmap is
                // alive.
                oImage.Dispose();
            }
            return oResult;
        }

    }

	#endregion
}

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.ObjectsBuilder
{
    #region ObjectsBuilder

    /// <summary>
    /// Adds the two corner points, read as PointF values through the builders repository, after the
    /// base builder has created the object.
    /// </summary>
    internal abstract class AbstractRectangleBuilderTmpl<T> : AbstractObjectBuilderTmpl<T> where T : AbstractRectangle
    {
        protected override T BuildObjectInternal(DocumentBuilderArgs pBuilderArgs, System.Xml.XmlNode node)
        {
            T oResult = base.BuildObjectInternal(pBuilderArgs, node);

            oResult.Point1 = GetChildNodeValue<System.Drawing.PointF>(pBuilderArgs, node, "Point1");
            oResult.Point2 = GetChildNodeValue<System.Drawing.PointF>(pBuilderArgs, node, "Point2");

            return oResult;
        }
    }

    /// <summary>
    /// Textual builder fixed to AbstractTextualObject. It adds the vertical and horizontal flip
    /// flags from the m_b-named children, and both flags are required.
    /// </summary>
    internal abstract class AbstractTextualObjectBuilder : AbstractRectangleBuilderTmpl<AbstractTextualObject>
    {
        protected override AbstractTextualObject BuildObjectInternal(DocumentBuilderArgs pBuilderArgs, System.Xml.XmlNode node)
        {
            AbstractTextualObject result = base.BuildObjectInternal(pBuilderArgs, node);

            result.VFlipped = GetChildNodeBooleanValue(node, "m_bVFlipped");
            result.HFlipped = GetChildNodeBooleanValue(node, "m_bHFlipped");

            return result;
        }

        protected override AbstractTextualObject CreateInstance()
        {
            return new AbstractTextualObject();
        }

        protected override AbstractTextualObject GetEmptyValue()
        {
            return new AbstractTextualObject();
        }
    }

    /// <summary>
    /// Adds the required Type child, parsed as a PropertyValueTypes name ignoring case.
    /// </summary>
    internal abstract class AbstractPropertyValueBuilder<T> : BaseDefaultConstructorBuilder<T> where T : AbstractPropertyValue, new()
    {
        protected override T BuildObjectInternal(DocumentBuilderArgs pBuilderArgs, System.Xml.XmlNode node)
        {
            T oResult = base.BuildObjectInternal(pBuilderArgs, node);

            oResult.Type = GetChildNodeEnumValue<PropertyValueTypes>(node, "Type");

            return oResult;
        }

        protected override T CreateInstance()
        {
            return new T();
        }

        protected override T GetEmptyValue()
        {
            return new T();
        }
    }

    internal abstract class ObjectWithPropertiesBuilderTmpl<T> : AbstractObjectBuilderTmpl<T> where T : ObjectWithProperties
    {
        /// <summary>
        /// Every child read here is required except Frame, so a missing element throws
        /// DocumentBuilderException. Angle is converted after it is read, using the Parent of the
        /// instance at that point.
        /// </summary>
        protected override T BuildObjectInternal(DocumentBuilderArgs pBuilderArgs, System.Xml.XmlNode node)
        {
            T oResult = base.BuildObjectInternal(pBuilderArgs, node);

            oResult.FlippedH = GetChildNodeBooleanValue(node, "m_flippedH");
            oResult.FlippedV = GetChildNodeBooleanValue(node, "m_flippedV");
            oResult.Properties = GetChildNodeValue<AbstractPropertySet>(pBuilderArgs, node, "Properties");
            oResult.Link = GetChildNodeValue<Link>(pBuilderArgs, node, "Link");
            oResult.Shade = GetChildNodeValue<Shade>(pBuilderArgs, node, "Shade");
            oResult.LockMode = GetChildNodeEnumValue<LockMode>(node, "LockMode");
            oResult.Position = GetChildNodeValue<System.Drawing.PointF>(pBuilderArgs, node, "Position");
            oResult.Scale = GetChildNodeValue<System.Drawing.PointF>(pBuilderArgs, node, "Scale");
            var oAngle = GetChildNodeSingleValue(node, "Angle");
            oResult.Angle = GetConvertedAngleDocument35(oAngle, oResult);
            // The Guid text is parsed with XmlConvert.ToGuid, which throws on malformed text.
            oResult.IDClip = GetChildNodeGuidValue(node, "IDClip");
            oResult.ID = GetChildNodeGuidValue(node, "ID");

            // Frame is optional. When it is absent, the Frame property keeps whatever value the
            // instance already had.
            System.Xml.XmlNode oFrame;
            if (TryGetChildNode(node, "Frame", out oFrame))
                oResult.Frame = GetNodeValue<AbstractRectangle>(pBuilderArgs, oFrame);
            return oResult;
        }

        /// <summary>
        /// Walks up the parents, stopping at the first Page or at null, and negates the angle once
        /// for each FlippedH and once for each FlippedV. With an angle of 30 and one parent flipped
        /// only horizontally, the result is -30. A parent flipped both ways leaves 30, and so do
        /// two parents each flipped horizontally.
        /// </summary>
        float GetConvertedAngleDocument35(float angle, T Object)
        {
            var parent = Object.Parent;
            while (parent != null && !(parent is Page))
            {
                if (parent.FlippedH)
                    angle = -angle;
                if (parent.FlippedV)
                    angle = -angle;
                parent = parent.Parent;
            }
            return angle;
        }
    }

    internal abstract class DocumentBuilder : AbstractObjectBuilderTmpl<Document>
    {
        protected override Document BuildObjectInternal(DocumentBuilderArgs pBuilderArgs, System.Xml.XmlNode node)
        {
            Document oResult = base.BuildObjectInternal(pBuilderArgs, node);
            // The page list is built with arguments derived from the document being built, not
            // with the caller's arguments.
            DocumentBuilderArgs oInnerArgs = pBuilderArgs.GetNewArgs(oResult);
            BuildAttachments(oInnerArgs, node, oResult);
            oResult.Pages = GetChildNodeValue<List<Page>>(oInnerArgs, node, "Pages");
            // Runs only after every page is built, so all IDClips are known before any duplicates
            // are resolved.
            CorrectIDClips(oResult.Pages);
            return oResult;
        }

        /// <summary>
        /// Reads the book's attachment list before its pages, so that a link to an attachment finds
        /// it there by name (LinkBuilder) instead of adding its own copy.
        /// </summary>
        protected abstract void BuildAttachments(DocumentBuilderArgs pBuilderArgs, System.Xml.XmlNode node, Document doc);

        /// <summary>
        /// Keeps the first occurrence of each IDClip and gives later duplicates new Guids, retrying
        /// until one is unused. For pages with IDClips X, X, Y, the second page gets a new Guid,
        /// and X and Y are kept.
        /// </summary>
        private void CorrectIDClips(IEnumerable<Page> pages)
        {
            var dicPages = new Dictionary<Guid, bool>();
            foreach (var page in pages)
            {
                while (dicPages.ContainsKey(page.IDClip))
                    page.IDClip = Guid.NewGuid();
                dicPages.Add(page.IDClip, true);
            }
        }

        protected override Document CreateInstance()
        {
            return new Document();
        }

        protected override Document GetEmptyValue()
        {
            return new Document();
        }
    }

    /// <summary>
    /// For types with a parameterless constructor, both the created value and the empty value are
    /// new default instances.
    /// </summary>
    internal abstract class BaseDefaultConstructorBuilder<T> : BaseBuilder<T> where T : new()
    {
        protected override T CreateInstance()
        {
            return new T();
        }

        protected override T GetEmptyValue()
        {
            return new T();
        }
    }

    /// <summary>
    /// Adds no behaviour. It only restricts T to AbstractObject for the object builders.
    /// </summary>
    internal abstract class AbstractObjectBuilderTmpl<T> : BaseBuilder<T> where T : AbstractObject
    {
    }

    #endregion
}

#endregion
