using EldeVel.Model.Abstractions;
using EldeVel.Model.Autoshapes;
using EldeVel.Model.Drawn;

namespace EldeVel.Model.Visitors
{
    /// <summary>
    /// Visitor that walks the type hierarchy: each method hands the object on to the method of its
    /// base type, and VisitAbstractObject visits the children of pages, groups and documents first.
    /// Subclasses override the methods of the types they want.
    /// </summary>
    public abstract class HierarchyVisitor : IVisitor
    {
        public virtual void VisitIVisitorObject(IVisitorObject pObject)
        {
        }

        public virtual void VisitAbstractObject(AbstractObject pObject)
        {
            var container = pObject as BaseContainerObject;
            if (container != null)
                foreach (ObjectWithProperties child in new System.Collections.Generic.List<ObjectWithProperties>(container))
                    child.VisitObject(this);
            var document = pObject as Document;
            if (document != null)
            {
                foreach (Page page in document.Pages)
                    page.VisitObject(this);
                foreach (Attachment attachment in document.Attachments)
                    attachment.VisitObject(this);
            }
        }

        public virtual void VisitAbstractEllipse(AbstractEllipse pObject)
        {
            VisitAbstractObject(pObject);
        }

        public virtual void VisitAbstractLine(AbstractLine pObject)
        {
            VisitAbstractObject(pObject);
        }

        public virtual void VisitLink(Link pObject)
        {
            VisitAbstractObject(pObject);
        }

        public virtual void VisitAbstractRectangle(AbstractRectangle pObject)
        {
            VisitAbstractObject(pObject);
        }

        public virtual void VisitAbstractTextualObject(AbstractTextualObject pObject)
        {
            VisitAbstractRectangle(pObject);
        }

        public virtual void VisitShade(Shade pObject)
        {
            VisitAbstractObject(pObject);
        }

        public virtual void VisitBezierSpline2D(BezierSpline2D pObject)
        {
            VisitAbstractObject(pObject);
        }

        public virtual void VisitDocument(Document pObject)
        {
            VisitAbstractObject(pObject);
        }

        public virtual void VisitObjectWithProperties(ObjectWithProperties pObject)
        {
            VisitAbstractObject(pObject);
        }

        public virtual void VisitAbstractBLOBObject(AbstractBLOBObject pObject)
        {
            VisitObjectWithProperties(pObject);
        }

        public virtual void VisitAttachment(Attachment pObject)
        {
            VisitAbstractBLOBObject(pObject);
        }

        public virtual void VisitFlash(Flash pObject)
        {
            VisitBaseMediaObject(pObject);
        }

        public virtual void VisitImageObject(ImageObject pObject)
        {
            VisitAbstractBLOBObject(pObject);
        }

        public virtual void VisitVideo(Video pObject)
        {
            VisitBaseMediaObject(pObject);
        }

        public virtual void VisitEraser(Eraser pObject)
        {
            VisitObjectWithProperties(pObject);
        }

        public virtual void VisitFilledObject(FilledObject pObject)
        {
            VisitBaseObjectWithText(pObject);
        }

        public virtual void VisitBraces(Braces pObject)
        {
            VisitFilledObject(pObject);
        }

        public virtual void VisitBracketsWithRoundedCorners(BracketsWithRoundedCorners pObject)
        {
            VisitFilledObject(pObject);
        }

        public virtual void VisitCircle(Circle pObject)
        {
            VisitFilledObject(pObject);
        }

        public virtual void VisitCube(Cube pObject)
        {
            VisitFilledObject(pObject);
        }

        public virtual void VisitCuttedSquare(CuttedSquare pObject)
        {
            VisitFilledObject(pObject);
        }

        public virtual void VisitCylinder(Cylinder pObject)
        {
            VisitFilledObject(pObject);
        }

        public virtual void VisitDoubleArrow(DoubleArrow pObject)
        {
            VisitFilledObject(pObject);
        }

        public virtual void VisitHexagon(Hexagon pObject)
        {
            VisitFilledObject(pObject);
        }

        public virtual void VisitIsoscelesTriangle(IsoscelesTriangle pObject)
        {
            VisitFilledObject(pObject);
        }

        public virtual void VisitParallelogram(Parallelogram pObject)
        {
            VisitFilledObject(pObject);
        }

        public virtual void VisitRectNote(RectNote pObject)
        {
            VisitFilledObject(pObject);
        }

        public virtual void VisitRhomb(Rhomb pObject)
        {
            VisitFilledObject(pObject);
        }

        public virtual void VisitRightTriangle(RightTriangle pObject)
        {
            VisitFilledObject(pObject);
        }

        public virtual void VisitRoundBrackets(RoundBrackets pObject)
        {
            VisitFilledObject(pObject);
        }

        public virtual void VisitRoundedSquare(RoundedSquare pObject)
        {
            VisitFilledObject(pObject);
        }

        public virtual void VisitRoundNote(RoundNote pObject)
        {
            VisitFilledObject(pObject);
        }

        public virtual void VisitSingleArrow(SingleArrow pObject)
        {
            VisitFilledObject(pObject);
        }

        public virtual void VisitSquare(Square pObject)
        {
            VisitFilledObject(pObject);
        }

        public virtual void VisitStar(Star pObject)
        {
            VisitFilledObject(pObject);
        }

        public virtual void VisitSun(Sun pObject)
        {
            VisitFilledObject(pObject);
        }

        public virtual void VisitTrapezium(Trapezium pObject)
        {
            VisitFilledObject(pObject);
        }

        public virtual void VisitGroup(Group pObject)
        {
            VisitObjectWithProperties(pObject);
        }

        public virtual void VisitHighliter(Highliter pObject)
        {
            VisitBaseMarker(pObject);
        }

        public virtual void VisitLine(Line pObject)
        {
            VisitObjectWithProperties(pObject);
        }

        public virtual void VisitPage(Page pObject)
        {
            VisitObjectWithProperties(pObject);
        }

        public virtual void VisitPen(Pen pObject)
        {
            VisitBaseMarker(pObject);
        }

        public virtual void VisitBaseMarker(BaseMarker pObject)
        {
            VisitObjectWithProperties(pObject);
        }

        public virtual void VisitText(Text pObject)
        {
            VisitBaseObjectWithText(pObject);
        }

        public virtual void VisitBaseObjectWithText(BaseObjectWithText pObject)
        {
            VisitObjectWithProperties(pObject);
        }

        public virtual void VisitBaseMediaObject(BaseMediaObject pObject)
        {
            VisitObjectWithProperties(pObject);
        }
    

        public virtual void VisitAbstractShade(AbstractShade pObject)
        {
            VisitAbstractObject(pObject);
        }

        public virtual void VisitAbstractLink(AbstractLink pObject)
        {
            VisitAbstractObject(pObject);
        }

        public virtual void VisitAbstractImage(AbstractImage pObject)
        {
            VisitAbstractRectangle(pObject);
        }
    }
}
