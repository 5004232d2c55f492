/*
 * Maps model and collection types to the XML element names used when a document is written, and
 * holds those names as string constants. GetXMLElementName compares the given type against a fixed
 * list with exact equality, so a derived or differently parameterised type gets no name and
 * throws. Several types share one name: both page collections map to ListPages, and three property
 * value types map to NonSerializablePropertyValue. Some constants differ from their identifiers,
 * such as Link, Shade, DocumentInfo and Wrapper, so the string value, not the identifier, is what
 * appears as the element name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;

using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Autoshapes;
using static EldeVel.Model.Document;
using EldeVel.Model.Drawn;
using EldeVel.Model.Property;

using ArrayList = System.Collections.ArrayList;
using Group = EldeVel.Model.Drawn.Group;
using Line = EldeVel.Model.Drawn.Line;
using Pen = EldeVel.Model.Drawn.Pen;

namespace EldeVel.DocumentLoadSave
{
    /// <summary>
    /// Cannot be instantiated directly; a derived class can override the virtual GetXMLElementName
    /// to extend or change the mapping, and the constants stay reachable as static members.
    /// </summary>
    internal abstract class ModelTypes
    {
        /// <summary>
        /// Returned only for the exact AbstractEllipse type; shapes derived from it need their own
        /// branch in GetXMLElementName.
        /// </summary>
        public const string AbstractEllipse = "AbstractEllipse";
        /// <summary>
        /// Returned for the AbstractLine type itself; a list of AbstractLine gets the separate
        /// ListAbstractLine name.
        /// </summary>
        public const string AbstractLine = "AbstractLine";
        /// <summary>
        /// The identifier is Link but the element name is AbstractLink; GetXMLElementName returns
        /// it for the Link type.
        /// </summary>
        public const string Link = "AbstractLink";
        public const string AbstractProperty = "AbstractProperty";
        /// <summary>
        /// Returned for the exact AbstractPropertySet type.
        /// </summary>
        public const string AbstractPropertySet = "AbstractPropertySet";
        /// <summary>
        /// Returned for the exact AbstractRectangle type; List of AbstractRectangle maps to
        /// ListAbstractRectangle instead.
        /// </summary>
        public const string AbstractRectangle = "AbstractRectangle";
        /// <summary>
        /// The identifier is Shade but the element name is AbstractShade; it is returned for the
        /// Shade type.
        /// </summary>
        public const string Shade = "AbstractShade";
        /// <summary>
        /// Returned for the AbstractTextualObject type; its list form uses
        /// ListAbstractTextualObject.
        /// </summary>
        public const string AbstractTextualObject = "AbstractTextualObject";
        /// <summary>
        /// Returned for the non-generic ArrayList that the alias at the top names; a constant is
        /// not a type, so typeof(ArrayList) does not resolve to this field.
        /// </summary>
        public const string ArrayList = "ArrayList";
        /// <summary>
        /// Returned for List of Attachment; a ReadOnlyCollection of Attachment has no branch and
        /// throws.
        /// </summary>
        public const string ListAttachments = "ListAttachments";
        /// <summary>
        /// Returned only for List of ObjectWithProperties, with exact generic argument matching.
        /// </summary>
        public const string ListObjectWithProperties = "ListObjectWithProperties";
        /// <summary>
        /// Shared by ReadOnlyCollection of Page and List of Page, so an element with this name does
        /// not record which of the two collection types it came from.
        /// </summary>
        public const string ListPages = "ListPages";
        /// <summary>
        /// Returned for List of PointF; a plain PointF array uses PointFArray instead, so the two
        /// forms stay distinct in the XML.
        /// </summary>
        public const string ListPointF = "ListPointF";
        /// <summary>
        /// Returned only for List of AbstractLine; a list of a derived line type throws.
        /// </summary>
        public const string ListAbstractLine = "ListAbstractLine";
        /// <summary>
        /// Returned for List of FilledObjectPart.
        /// </summary>
        public const string ListFilledObjectPart = "ListFilledObjectPart";
        /// <summary>
        /// Returned for List of AbstractObject; lists of its subclasses have no name here unless
        /// listed separately.
        /// </summary>
        public const string ListAbstractObject = "ListAbstractObject";
        /// <summary>
        /// Returned for List of AbstractRectangle.
        /// </summary>
        public const string ListAbstractRectangle = "ListAbstractRectangle";
        /// <summary>
        /// Returned for List of AbstractTextualObject.
        /// </summary>
        public const string ListAbstractTextualObject = "ListAbstractTextualObject";
        /// <summary>
        /// Returned for the Attachment type.
        /// </summary>
        public const string Attachment = "Attachment";
        /// <summary>
        /// Returned for the BezierSpline2D type.
        /// </summary>
        public const string BezierSpline2D = "BezierSpline2D";
        /// <summary>
        /// Returned for the Braces autoshape type.
        /// </summary>
        public const string Braces = "Braces";
        /// <summary>
        /// Returned for the BracketsWithRoundedCorners type.
        /// </summary>
        public const string BracketsWithRoundedCorners = "BracketsWithRoundedCorners";
        /// <summary>
        /// Returned for the Circle type from the Autoshapes namespace, which GetXMLElementName
        /// names with its full namespace.
        /// </summary>
        public const string Circle = "Circle";
        /// <summary>
        /// Returned for ColorPropertyValue.
        /// </summary>
        public const string ColorPropertyValue = "ColorPropertyValue";
        /// <summary>
        /// Returned for the Cube type.
        /// </summary>
        public const string Cube = "Cube";
        /// <summary>
        /// Returned for the CuttedSquare type.
        /// </summary>
        public const string CuttedSquare = "CuttedSquare";
        /// <summary>
        /// Returned for the Cylinder type.
        /// </summary>
        public const string Cylinder = "Cylinder";
        /// <summary>
        /// Returned for the Document type.
        /// </summary>
        public const string Document = "Document";
        /// <summary>
        /// The element name differs from the identifier: the DocumentInfo type nested in Document,
        /// brought in by the using static directive, is written as Document_DOCUMENTINFO.
        /// </summary>
        public const string DocumentInfo = "Document_DOCUMENTINFO";
        /// <summary>
        /// Returned for the DoubleArrow type.
        /// </summary>
        public const string DoubleArrow = "DoubleArrow";
        /// <summary>
        /// Returned for the Flash type.
        /// </summary>
        public const string Flash = "Flash";
        /// <summary>
        /// Returned for FontAlignmentPropertyValue.
        /// </summary>
        public const string FontAlignmentPropertyValue = "FontAlignmentPropertyValue";
        /// <summary>
        /// Returned for FontBoldPropertyValue.
        /// </summary>
        public const string FontBoldPropertyValue = "FontBoldPropertyValue";
        /// <summary>
        /// Returned for FontDecorationPropertyValue.
        /// </summary>
        public const string FontDecorationPropertyValue = "FontDecorationPropertyValue";
        /// <summary>
        /// Returned for FontFamilyPropertyValue.
        /// </summary>
        public const string FontFamilyPropertyValue = "FontFamilyPropertyValue";
        /// <summary>
        /// Returned for FontItalicPropertyValue.
        /// </summary>
        public const string FontItalicPropertyValue = "FontItalicPropertyValue";
        /// <summary>
        /// Returned for FontSizePropertyValue.
        /// </summary>
        public const string FontSizePropertyValue = "FontSizePropertyValue";
        /// <summary>
        /// Returned for FontUnderlinePropertyValue.
        /// </summary>
        public const string FontUnderlinePropertyValue = "FontUnderlinePropertyValue";
        /// <summary>
        /// Returned for the Group type, which the alias at the top binds to the Drawn namespace.
        /// </summary>
        public const string Group = "Group";
        /// <summary>
        /// Returned for the Hexagon type.
        /// </summary>
        public const string Hexagon = "Hexagon";
        /// <summary>
        /// Returned for the Highliter type, spelled exactly as the type is.
        /// </summary>
        public const string Highliter = "Highliter";
        /// <summary>
        /// Returned for the IsoscelesTriangle type.
        /// </summary>
        public const string IsoscelesTriangle = "IsoscelesTriangle";
        /// <summary>
        /// Returned for the Line type, which the alias at the top binds to the Drawn namespace.
        /// </summary>
        public const string Line = "Line";
        /// <summary>
        /// Returned for LineEndPropertyValue.
        /// </summary>
        public const string LineEndPropertyValue = "LineEndPropertyValue";
        /// <summary>
        /// Returned for LinePointsDistancePropertyValue.
        /// </summary>
        public const string LinePointsDistancePropertyValue = "LinePointsDistancePropertyValue";
        /// <summary>
        /// Returned for LineStylePropertyValue.
        /// </summary>
        public const string LineStylePropertyValue = "LineStylePropertyValue";
        /// <summary>
        /// Returned for LineWeightPropertyValue.
        /// </summary>
        public const string LineWeightPropertyValue = "LineWeightPropertyValue";
        /// <summary>
        /// Returned for the Page type; collections of pages use ListPages.
        /// </summary>
        public const string Page = "Page";
        /// <summary>
        /// Returned for the Parallelogram type.
        /// </summary>
        public const string Parallelogram = "Parallelogram";
        /// <summary>
        /// Returned for the Pen type, which the alias binds to the Drawn namespace; FancyPen is
        /// checked separately and gets its own name.
        /// </summary>
        public const string Pen = "Pen";
        /// <summary>
        /// Returned for FancyPen by its own exact check, even if FancyPen derives from Pen.
        /// </summary>
        public const string FancyPen = "FancyPen";
        /// <summary>
        /// Returned for a single PointF value.
        /// </summary>
        public const string PointF = "PointF";
        /// <summary>
        /// Returned for a PointF array; a List of PointF uses ListPointF instead.
        /// </summary>
        public const string PointFArray = "PointFArray";
        /// <summary>
        /// Returned for the RectNote type.
        /// </summary>
        public const string RectNote = "RectNote";
        /// <summary>
        /// Returned for the Rhomb type.
        /// </summary>
        public const string Rhomb = "Rhomb";
        /// <summary>
        /// Returned for the RightTriangle type.
        /// </summary>
        public const string RightTriangle = "RightTriangle";
        /// <summary>
        /// Returned for the RoundBrackets type.
        /// </summary>
        public const string RoundBrackets = "RoundBrackets";
        /// <summary>
        /// Returned for the RoundedSquare type.
        /// </summary>
        public const string RoundedSquare = "RoundedSquare";
        /// <summary>
        /// Returned for the RoundNote type.
        /// </summary>
        public const string RoundNote = "RoundNote";
        /// <summary>
        /// Returned for the SingleArrow type.
        /// </summary>
        public const string SingleArrow = "SingleArrow";
        /// <summary>
        /// Returned for the Size type.
        /// </summary>
        public const string Size = "Size";
        /// <summary>
        /// Returned for the Square type.
        /// </summary>
        public const string Square = "Square";
        /// <summary>
        /// Returned for the Star type.
        /// </summary>
        public const string Star = "Star";
        /// <summary>
        /// Returned for the Sun type.
        /// </summary>
        public const string Sun = "Sun";
        /// <summary>
        /// Returned for the Text type from the Drawn namespace, which GetXMLElementName names with
        /// its full namespace.
        /// </summary>
        public const string Text = "Text";
        /// <summary>
        /// Returned for TransparencyPropertyValue.
        /// </summary>
        public const string TransparencyPropertyValue = "TransparencyPropertyValue";
        /// <summary>
        /// Returned for the Trapezium type.
        /// </summary>
        public const string Trapezium = "Trapezium";
        /// <summary>
        /// Returned for the Video type.
        /// </summary>
        public const string Video = "Video";
        /// <summary>
        /// The identifier is Wrapper but the element name is ArrayOfAnyType; the Wrapper type is
        /// the first one GetXMLElementName checks.
        /// </summary>
        public const string Wrapper = "ArrayOfAnyType";
        /// <summary>
        /// Shared by FixedAnglePropertyValue, ConstProportionPropertyValue and SimplePropertyValue
        /// of int; other SimplePropertyValue type arguments, such as bool, have no branch and
        /// throw.
        /// </summary>
        public const string NonSerializablePropertyValue = "NonSerializablePropertyValue";

        /// <summary>
        /// Walks the nested if/else chain and returns the constant for the first type equal to
        /// pType; there is no inheritance or interface matching. For example, typeof(Square) passes
        /// every earlier comparison and returns "Square", while a List of Square matches nothing
        /// and reaches the throw. A new model type needs its own branch before the final throw.
        /// </summary>
        public virtual string GetXMLElementName(Type pType)
        {
            // Each branch compares whole Type objects, so for generic types the type arguments
            // must match too. Because equality is exact, at most one branch can match, and moving
            // branches does not change the result.
            if (pType == typeof (Wrapper))
                return Wrapper;
            else
                if (pType == typeof (Page))
                    return Page;
                else
                    if (pType == typeof (Document))
                        return Document;
                    else
                        if (pType == typeof (AbstractRectangle))
                            return AbstractRectangle;
                        else
                            if (pType == typeof (TransparencyPropertyValue))
                                return TransparencyPropertyValue;
                            else
                                if (pType == typeof (LineWeightPropertyValue))
                                    return LineWeightPropertyValue;
                                else
                                    if (pType == typeof (LinePointsDistancePropertyValue))
                                        return LinePointsDistancePropertyValue;
                                    else
                                        if (pType == typeof (LineStylePropertyValue))
                                            return LineStylePropertyValue;
                                        else
                                            if (pType == typeof (LineEndPropertyValue))
                                                return LineEndPropertyValue;
                                            else
                                                if (pType == typeof (FontUnderlinePropertyValue))
                                                    return FontUnderlinePropertyValue;
                                                else
                                                    if (pType == typeof (FontSizePropertyValue))
                                                        return FontSizePropertyValue;
                                                    else
                                                        if (pType == typeof (FontItalicPropertyValue))
                                                            return FontItalicPropertyValue;
                                                        else
                                                            if (pType == typeof (FontFamilyPropertyValue))
                                                                return FontFamilyPropertyValue;
                                                            else
                                                                if (pType == typeof (FontDecorationPropertyValue))
                                                                    return FontDecorationPropertyValue;
                                                                else
                                                                    if (pType == typeof (FontBoldPropertyValue))
                                                                        return FontBoldPropertyValue;
                                                                    else
                                                                        if (pType == typeof (FontAlignmentPropertyValue))
                                                                            return FontAlignmentPropertyValue;
                                                                        else
                                                                            if (pType == typeof (ColorPropertyValue))
                                                                                return ColorPropertyValue;
                                                                            else
                                                                                if (pType == typeof (Size))
                                                                                    return Size;
                                                                                else
                                                                                    if (pType == typeof (PointF[]))
                                                                                        return PointFArray;
                                                                                    else
                                                                                        if (pType == typeof (DocumentInfo))
                                                                                            return DocumentInfo;
                                                                                        else
                                                                                            if (pType == typeof (AbstractPropertySet))
                                                                                                return AbstractPropertySet;
                                                                                            else
                                                                                                if (pType == typeof (ArrayList))
                                                                                                    return ArrayList;
                                                                                                else
                                                                                                    if (pType == typeof (List<Attachment>))
                                                                                                        return ListAttachments;
                                                                                                    else
                                                                                                        if (pType == typeof (ReadOnlyCollection<Page>))
                                                                                                            return ListPages;
                                                                                                        else
                                                                                                            if (pType == typeof (List<Page>))
                                                                                                                return ListPages;
                                                                                                            else
                                                                                                                if (pType == typeof (List<ObjectWithProperties>))
                                                                                                                    return ListObjectWithProperties;
                                                                                                                else
                                                                                                                    if (pType == typeof (List<PointF>))
                                                                                                                        return ListPointF;
                                                                                                                    else
                                                                                                                        if (pType == typeof (List<AbstractLine>))
                                                                                                                            return ListAbstractLine;
                                                                                                                        else
                                                                                                                            if (pType == typeof (List<FilledObjectPart>))
                                                                                                                                return ListFilledObjectPart;
                                                                                                                            else
                                                                                                                                if (pType == typeof (List<AbstractObject>))
                                                                                                                                    return ListAbstractObject;
                                                                                                                                else
                                                                                                                                    if (pType == typeof (List<AbstractRectangle>))
                                                                                                                                        return ListAbstractRectangle;
                                                                                                                                    else
                                                                                                                                        if (pType == typeof (List<AbstractTextualObject>))
                                                                                                                                            return ListAbstractTextualObject;
                                                                                                                                        else
                                                                                                                                            if (pType == typeof (PointF))
                                                                                                                                                return PointF;
                                                                                                                                            else
                                                                                                                                                if (pType == typeof (AbstractLine))
                                                                                                                                                    return AbstractLine;
                                                                                                                                                else
                                                                                                                                                    if (pType == typeof (Link))
                                                                                                                                                        return Link;
                                                                                                                                                    else
                                                                                                                                                        if (pType == typeof (AbstractEllipse))
                                                                                                                                                            return AbstractEllipse;
                                                                                                                                                        else
                                                                                                                                                            if (pType == typeof (Shade))
                                                                                                                                                                return Shade;
                                                                                                                                                            else
                                                                                                                                                                if (pType == typeof (AbstractTextualObject))
                                                                                                                                                                    return AbstractTextualObject;
                                                                                                                                                                else
                                                                                                                                                                    if (pType == typeof (BezierSpline2D))
                                                                                                                                                                        return BezierSpline2D;
                                                                                                                                                                    else
                                                                                                                                                                        if (pType == typeof (Pen))
                                                                                                                                                                            return Pen;
                                                                                                                                                                        else
                                                                                                                                                                            if (pType == typeof (FancyPen))
                                                                                                                                                                                return FancyPen;
                                                                                                                                                                            else
                                                                                                                                                                                if (pType == typeof (Highliter))
                                                                                                                                                                                    return Highliter;
                                                                                                                                                                                else
                                                                                                                                                                                    if (pType == typeof (Line))
                                                                                                                                                                                        return EldeVel.DocumentLoadSave.ModelTypes.Line;
                                                                                                                                                                                    else
                                                                                                                                                                                        if (pType == typeof (Group))
                                                                                                                                                                                            return EldeVel.DocumentLoadSave.ModelTypes.Group;
                                                                                                                                                                                        else
                                                                                                                                                                                            if (pType == typeof (EldeVel.Model.Drawn.Text))
                                                                                                                                                                                                return EldeVel.DocumentLoadSave.ModelTypes.Text;
                                                                                                                                                                                            else
                                                                                                                                                                                                if (pType == typeof (Attachment))
                                                                                                                                                                                                    return EldeVel.DocumentLoadSave.ModelTypes.Attachment;
                                                                                                                                                                                                else
                                                                                                                                                                                                    if (pType == typeof (Video))
                                                                                                                                                                                                        return EldeVel.DocumentLoadSave.ModelTypes.Video;
                                                                                                                                                                                                    else
                                                                                                                                                                                                        if (pType == typeof (Flash))
                                                                                                                                                                                                            return EldeVel.DocumentLoadSave.ModelTypes.Flash;
                                                                                                                                                                                                        else
                                                                                                                                                                                                            if (pType == typeof (Braces))
                                                                                                                                                                                                                return EldeVel.DocumentLoadSave.ModelTypes.Braces;
                                                                                                                                                                                                            else
                                                                                                                                                                                                                if (pType == typeof (Parallelogram))
                                                                                                                                                                                                                    return EldeVel.DocumentLoadSave.ModelTypes.Parallelogram;
                                                                                                                                                                                                                else
                                                                                                                                                                                                                    if (pType == typeof (Cube))
                                                                                                                                                                                                                        return EldeVel.DocumentLoadSave.ModelTypes.Cube;
                                                                                                                                                                                                                    else
                                                                                                                                                                                                                        if (pType == typeof (BracketsWithRoundedCorners))
                                                                                                                                                                                                                            return EldeVel.DocumentLoadSave.ModelTypes.BracketsWithRoundedCorners;
                                                                                                                                                                                                                        else
                                                                                                                                                                                                                            if (pType == typeof (EldeVel.Model.Autoshapes.Circle))
                                                                                                                                                                                                                                return EldeVel.DocumentLoadSave.ModelTypes.Circle;
                                                                                                                                                                                                                            else
                                                                                                                                                                                                                                if (pType == typeof (CuttedSquare))
                                                                                                                                                                                                                                    return EldeVel.DocumentLoadSave.ModelTypes.CuttedSquare;
                                                                                                                                                                                                                                else
                                                                                                                                                                                                                                    if (pType == typeof (Cylinder))
                                                                                                                                                                                                                                        return EldeVel.DocumentLoadSave.ModelTypes.Cylinder;
                                                                                                                                                                                                                                    else
                                                                                                                                                                                                                                        if (pType == typeof (DoubleArrow))
                                                                                                                                                                                                                                            return EldeVel.DocumentLoadSave.ModelTypes.DoubleArrow;
                                                                                                                                                                                                                                        else
                                                                                                                                                                                                                                            if (pType == typeof (Hexagon))
                                                                                                                                                                                                                                                return EldeVel.DocumentLoadSave.ModelTypes.Hexagon;
                                                                                                                                                                                                                                            else
                                                                                                                                                                                                                                                if (pType == typeof (IsoscelesTriangle))
                                                                                                                                                                                                                                                    return EldeVel.DocumentLoadSave.ModelTypes.IsoscelesTriangle;
                                                                                                                                                                                                                                                else
                                                                                                                                                                                                                                                    if (pType == typeof (RectNote))
                                                                                                                                                                                                                                                        return EldeVel.DocumentLoadSave.ModelTypes.RectNote;
                                                                                                                                                                                                                                                    else
                                                                                                                                                                                                                                                        if (pType == typeof (Rhomb))
                                                                                                                                                                                                                                                            return EldeVel.DocumentLoadSave.ModelTypes.Rhomb;
                                                                                                                                                                                                                                                        else
                                                                                                                                                                                                                                                            if (pType == typeof (RightTriangle))
                                                                                                                                                                                                                                                                return EldeVel.DocumentLoadSave.ModelTypes.RightTriangle;
                                                                                                                                                                                                                                                            else
                                                                                                                                                                                                                                                                if (pType == typeof (RoundBrackets))
                                                                                                                                                                                                                                                                    return EldeVel.DocumentLoadSave.ModelTypes.RoundBrackets;
                                                                                                                                                                                                                                                                else
                                                                                                                                                                                                                                                                    if (pType == typeof (RoundedSquare))
                                                                                                                                                                                                                                                                        return EldeVel.DocumentLoadSave.ModelTypes.RoundedSquare;
                                                                                                                                                                                                                                                                    else
                                                                                                                                                                                                                                                                        if (pType == typeof (RoundNote))
                                                                                                                                                                                                                                                                            return EldeVel.DocumentLoadSave.ModelTypes.RoundNote;
                                                                                                                                                                                                                                                                        else
                                                                                                                                                                                                                                                                            if (pType == typeof (SingleArrow))
                                                                                                                                                                                                                                                                                return EldeVel.DocumentLoadSave.ModelTypes.SingleArrow;
                                                                                                                                                                                                                                                                            else
                                                                                                                                                                                                                                                                                if (pType == typeof (Square))
                                                                                                                                                                                                                                                                                    return EldeVel.DocumentLoadSave.ModelTypes.Square;
                                                                                                                                                                                                                                                                                else
                                                                                                                                                                                                                                                                                    if (pType == typeof (Star))
                                                                                                                                                                                                                                                                                        return EldeVel.DocumentLoadSave.ModelTypes.Star;
                                                                                                                                                                                                                                                                                    else
                                                                                                                                                                                                                                                                                        if (pType == typeof (Sun))
                                                                                                                                                                                                                                                                                            return EldeVel.DocumentLoadSave.ModelTypes.Sun;
                                                                                                                                                                                                                                                                                        else
                                                                                                                                                                                                                                                                                            if (pType == typeof (Trapezium))
                                                                                                                                                                                                                                                                                                return EldeVel.DocumentLoadSave.ModelTypes.Trapezium;
                                                                                                                                                                                                                                                                                            else
                                                                                                                                                                                                                                                                                                if (pType == typeof (FixedAnglePropertyValue))
                                                                                                                                                                                                                                                                                                    return NonSerializablePropertyValue;
                                                                                                                                                                                                                                                                                                else
                                                                                                                                                                                                                                                                                                    if (pType == typeof (ConstProportionPropertyValue))
                                                                                                                                                                                                                                                                                                        return NonSerializablePropertyValue;
                                                                                                                                                                                                                                                                                                    else
                                                                                                                                                                                                                                                                                                        if (pType == typeof (SimplePropertyValue<int>))
                                                                                                                                                                                                                                                                                                            return NonSerializablePropertyValue;
            // Reached when no branch matched. A null pType also ends up here, since every
            // comparison with null is false, but then reading FullName throws
            // NullReferenceException rather than ArgumentException.
            throw new ArgumentException(string.Format("Don't know name of the element for type '{0}'", pType.FullName));
        }
    }
}
