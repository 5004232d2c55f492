using System;
using System.Collections.Generic;
using EldeVel.DocumentLoadSave.DocumentBuilder.XML.M3.ObjectsBuilder;
using EldeVel.DocumentLoadSave.DocumentBuilder.XML.ObjectsBuilder;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Autoshapes;
using EldeVel.Model.Drawn;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML
{
	/// <summary>
	/// Maps an element type name, or a model type through its element name, to the builder that
	/// reads it, and keeps one builder per name. Each format adds the builders of its own version.
	/// </summary>
	internal abstract class DocumentBuildersRepository
	{
		private readonly Dictionary<string, IDocumentBuilder> m_Builders = new Dictionary<string, IDocumentBuilder>();

		public IDocumentBuilder GetObjectBuilder(Type pType)
		{
			return GetObjectBuilder(DocumentLoadSave.M3.ModelTypes.Instance.GetXMLElementName(pType));
		}

		public IDocumentBuilder GetObjectBuilder(string pTypeName)
		{
			IDocumentBuilder builder;
			if (!m_Builders.TryGetValue(pTypeName, out builder))
			{
				builder = CreateObjectBuilder(pTypeName);
				m_Builders.Add(pTypeName, builder);
			}
			return builder;
		}

		protected virtual IDocumentBuilder CreateObjectBuilder(string pTypeName)
		{
			switch (pTypeName)
			{
				case "ArrayOfAnyType": return new WrapperBuilder();
				case "Document_DOCUMENTINFO": return new DocumentInfoBuilder();
				case "TransparencyPropertyValue": return new TransparencyPropertyValueBuilder();
				case "LineWeightPropertyValue": return new LineWeightPropertyValueBuilder();
				case "LinePointsDistancePropertyValue": return new LinePointsDistancePropertyValueBuilder();
				case "LineStylePropertyValue": return new LineStylePropertyValueBuilder();
				case "LineEndPropertyValue": return new LineEndPropertyValueBuilder();
				case "FontUnderlinePropertyValue": return new FontUnderlinePropertyValueBuilder();
				case "FontSizePropertyValue": return new FontSizePropertyValueBuilder();
				case "FontItalicPropertyValue": return new FontItalicPropertyValueBuilder();
				case "FontFamilyPropertyValue": return new FontFamilyPropertyValueBuilder();
				case "FontDecorationPropertyValue": return new FontDecorationPropertyValueBuilder();
				case "FontBoldPropertyValue": return new FontBoldPropertyValueBuilder();
				case "FontAlignmentPropertyValue": return new FontAlignmentPropertyValueBuilder();
				case "ListAttachments": return new ListBuilder<Attachment>();
				case "ListPages": return new ListBuilder<Page>();
				case "ListAbstractRectangle": return new ListBuilder<AbstractRectangle>();
				case "ListAbstractLine": return new ListBuilder<AbstractLine>();
				case "ListAbstractTextualObject": return new ListBuilder<AbstractTextualObject>();
				case "ListFilledObjectPart": return new ListBuilder<FilledObjectPart>();
				case "ListAbstractObject": return new ListBuilder<AbstractObject>();
				case "ListPointF": return new ListBuilder<System.Drawing.PointF>();
				case "PointFArray": return new ArrayBuilder<System.Drawing.PointF>();
				case "Size": return new SizeBuilder();
				case "PointF": return new PointFBuilder();
				case "AbstractEllipse": return new AbstractEllipseBuilder();
				case "BezierSpline2D": return new BezierSpline2DBuilder();
				case "AbstractLine": return new AbstractLineBuilder();
				case "AbstractRectangle": return new RectangleBuilderTmpl();
				case "AbstractTextualObject": return new M3.ObjectsBuilder.AbstractTextualObjectBuilder();
				case "AbstractShade": return new ShadeBuilder();
				case "AbstractLink": return new LinkBuilder();
				case "Square": return new FilledObjectBuilderTmpl<Square>();
				case "Rhomb": return new FilledObjectBuilderTmpl<Rhomb>();
				case "Cylinder": return new FilledObjectBuilderTmpl<Cylinder>();
				case "SingleArrow": return new FilledObjectBuilderTmpl<SingleArrow>();
				case "RectNote": return new FilledObjectBuilderTmpl<RectNote>();
				case "CuttedSquare": return new FilledObjectBuilderTmpl<CuttedSquare>();
				case "RoundNote": return new FilledObjectBuilderTmpl<RoundNote>();
				case "IsoscelesTriangle": return new FilledObjectBuilderTmpl<IsoscelesTriangle>();
				case "Circle": return new FilledObjectBuilderTmpl<Circle>();
				case "Sun": return new FilledObjectBuilderTmpl<Sun>();
				case "RoundBrackets": return new FilledObjectBuilderTmpl<RoundBrackets>();
				case "Hexagon": return new FilledObjectBuilderTmpl<Hexagon>();
				case "BracketsWithRoundedCorners": return new FilledObjectBuilderTmpl<BracketsWithRoundedCorners>();
				case "Star": return new FilledObjectBuilderTmpl<Star>();
				case "RightTriangle": return new FilledObjectBuilderTmpl<RightTriangle>();
				case "DoubleArrow": return new FilledObjectBuilderTmpl<DoubleArrow>();
				case "Braces": return new FilledObjectBuilderTmpl<Braces>();
				case "RoundedSquare": return new FilledObjectBuilderTmpl<RoundedSquare>();
				case "Trapezium": return new FilledObjectBuilderTmpl<Trapezium>();
				case "Cube": return new FilledObjectBuilderTmpl<Cube>();
				case "Parallelogram": return new FilledObjectBuilderTmpl<Parallelogram>();
				case "Group": return new GroupBuilder();
				case "Pen": return new ObjectsBuilder.PenBuilder();
				case "FancyPen": return new FancyPenBuilder();
				case "Highliter": return new ObjectsBuilder.HighliterBuilder();
				case "Line": return new LineBuilder();
				case "Text": return new TextBuilder();
				case "Page": return new PageBuilder();
				default: throw new NotImplementedException(string.Format("Processing of type '{0}' is not implemented.", pTypeName));
			}
		}
	}
}
