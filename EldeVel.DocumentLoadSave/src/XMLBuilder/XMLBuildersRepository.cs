/*
 * Maps type names to XML builders and caches one builder instance per name. GetXMLBuilder(string)
 * returns the cached builder, or creates one through CreateXMLBuilder and stores it. Lookup by
 * Type is left to subclasses. CreateXMLBuilder is a switch over known names covering wrappers,
 * property values, document parts and drawn objects, and it throws NotImplementedException for any
 * other name. Because one builder is reused for every object with that name, builders must not
 * keep per-call state between CreateElement calls.
 */
using System;
using System.Collections.Generic;
using EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder;

namespace EldeVel.DocumentLoadSave.XMLBuilder {
	internal abstract class XMLBuildersRepository{

        #region internal methods

        /// <summary>
        /// Left to subclasses; this class provides only name-based creation and caching.
        /// </summary>
        public abstract IXMLBuilder GetXMLBuilder(Type pType);

        #endregion

        #region private members

        /// <summary>
        /// Cache keyed by type name using the default case-sensitive ordinal comparison, so "page"
        /// and "Page" are different keys. Entries live as long as the repository does.
        /// </summary>
        private readonly Dictionary<string, IXMLBuilder> m_xmlBuildersRepository;

		#endregion

		#region constructors/destructors

		/// <summary>
		/// Starts with an empty cache; builders are added only when a name is first requested.
		/// </summary>
		protected XMLBuildersRepository()
		{
			m_xmlBuildersRepository = new Dictionary<string, IXMLBuilder>();

		}

		#endregion

		#region public methods

		public IXMLBuilder GetXMLBuilder(string pTypeName)
		{
			IXMLBuilder xmlBuilder;
			// A miss creates and stores the builder. If CreateXMLBuilder throws, nothing is added,
			// so the next call with that name throws again. A null name makes TryGetValue throw
			// ArgumentNullException.
			if (!m_xmlBuildersRepository.TryGetValue(pTypeName, out xmlBuilder))
			{
				xmlBuilder = CreateXMLBuilder(pTypeName);
				m_xmlBuildersRepository.Add(pTypeName, xmlBuilder);
			}
			return xmlBuilder;
		}

		#endregion

		#region created methods

        /// <summary>
        /// Virtual so a subclass can handle extra names and fall back to this switch for the rest;
        /// each instance it returns is created once per name, not once per object.
        /// </summary>
        protected virtual IXMLBuilder CreateXMLBuilder(string pTypeName)
        {
            switch (pTypeName)
			{
					//object wrapper
				case "ArrayOfAnyType":
					return new WrapperXMLBuilder();
                case "Attachment":
                    return new AttachmentXMLBuilder();
                case "Document_DOCUMENTINFO":
                    return new DocumentInfoXMLBuilder();
					//DocumentProperties
                case "TransparencyPropertyValue":
                    return new TransparencyPropertyValueXMLBuilder();
                case "LineWeightPropertyValue":
                    return new LineWeightPropertyValueXMLBuilder();
                case "LinePointsDistancePropertyValue":
                    // This key differs from the builder's class name; lookups go by the key, not
                    // the class name.
                    return new PointsDistancePropertyValueXMLBuilder();
                case "LineStylePropertyValue":
                    return new LineStylePropertyValueXMLBuilder();
                case "LineEndPropertyValue":
                    return new LineEndPropertyValueXMLBuilder();
                case "FontUnderlinePropertyValue":
                    return new FontUnderlinePropertyValueXMLBuilder();
                case "FontSizePropertyValue":
                    return new FontSizePropertyValueXMLBuilder();
                case "FontItalicPropertyValue":
                    return new FontItalicPropertyValueXMLBuilder();
                case "FontFamilyPropertyValue":
                    return new FontFamilyPropertyValueXMLBuilder();
                case "FontDecorationPropertyValue":
                    return new FontDecorationPropertyValueXMLBuilder();
                case "FontBoldPropertyValue":
                    return new FontBoldPropertyValueXMLBuilder();
                case "FontAlignmentPropertyValue":
                    return new FontAlignmentPropertyValueXMLBuilder();
                case "ColorPropertyValue":
                    return new ColorPropertyValueXMLBuilder();
					//Document
                case "Document":
                    return new DocumentXMLBuilder();
                case "AbstractPropertySet":
                    return new AbstractPropertySetXMLBuilder();
                case "ListAttachments":
                    // Each list name picks a ListXMLBuilder closed over its element type, so each
                    // list kind gets its own builder.
                    return new ListXMLBuilder<Model.Attachment>();
                case "ListPages":
                    return new ListXMLBuilder<Model.Page>();
                case "ListObjectWithProperties":
                    return new ListXMLBuilder<Model.Abstractions.ObjectWithProperties>();
                case "ListAbstractRectangle":
                    return new ListXMLBuilder<Model.Abstractions.AbstractRectangle>();
                case "ListAbstractLine":
                    return new ListXMLBuilder<Model.Abstractions.AbstractLine>();
                case "ListAbstractTextualObject":
                    return new ListXMLBuilder<Model.Abstractions.AbstractTextualObject>();
                case "ListFilledObjectPart":
                    return new ListXMLBuilder<Model.Abstractions.FilledObjectPart>();
                case "ListAbstractObject":
                    return new ListXMLBuilder<Model.Abstractions.AbstractObject>();
                case "ListPointF":
                    return new ListXMLBuilder<System.Drawing.PointF>();
                case "Size":
                    return new SizeXMLBuilder();
                case "PointF":
                    return new PointFXMLBuilder();
                case "AbstractEllipse":
                    return new AbstractEllipseXMLBuilder();
                case "BezierSpline2D":
                    return new BezierSpline2DXMLBuilder();
                case "AbstractLine":
                    return new AbstractLineXMLBuilder();
                case "AbstractRectangle":
                    // The generic rectangle template is used directly, with the abstract rectangle
                    // type as T.
                    return new AbstractRectangleXMLBuilderTmpl<Model.Abstractions.AbstractRectangle>();
                case "AbstractTextualObject":
                    return new AbstractTextualObjectXMLBuilder();
                case "AbstractShade":
                    return new ShadeXMLBuilder();
                case "AbstractLink":
                    return new LinkXmlBuilder();
                // All these shape names share one builder type closed over FilledObject, yet each
                // name caches its own instance; the runtime check in CreateElement accepts any
                // FilledObject subclass.
                case "Square":
                case "Rhomb":
                case "Cylinder":
                case "SingleArrow":
                case "RectNote":
                case "CuttedSquare":
                case "RoundNote":
                case "IsoscelesTriangle":
                case "Circle":
                case "Sun":
                case "RoundBrackets":
                case "Hexagon":
                case "BracketsWithRoundedCorners":
                case "Star":
                case "RightTriangle":
                case "DoubleArrow":
                case "Braces":
                case "RoundedSquare":
                case "Trapezium":
                case "Cube":
                case "Parallelogram":
                    return new FilledObjectXMLBuilderTmpl<Model.Abstractions.FilledObject>();
                case "Group":
                    return new GroupXMLBuilder();
                case "Pen":
                    return new PenXMLBuilder();
                case "FancyPen":
                    return new FancyPenXMLBuilder();
                case "Highliter":
                    return new HighliterXMLBuilder();
                case "Line":
                    return new LineXMLBuilder();
                case "Text":
                    return new TextXMLBuilder();
                case "Flash":
                    return new FlashXMLBuilder();
                case "Video":
                    return new VideoXMLBuilder();
                case "ImageObject":
                    return new ImageObjectXMLBuilder();
                case "Page":
                    return new PageXMLBuilder();
					//Others

				default: throw new NotImplementedException(string.Format("Processing of type '{0}' is not implemented.", pTypeName));
			}
		}

		#endregion
	}



}
