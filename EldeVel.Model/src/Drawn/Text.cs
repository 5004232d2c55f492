using EldeVel.Model.Abstractions;
using EldeVel.Model.Property;
using EldeVel.Model.Visitors;

namespace EldeVel.Model.Drawn
{
    /// <summary>
    /// Free text block: an object whose whole content is its RTF textual object.
    /// </summary>
    public sealed class Text : BaseObjectWithText
    {
        public Text() : this(new AbstractTextualObject())
        {
        }

        public Text(AbstractPropertySet pProperties) : this()
        {
            Properties = pProperties;
        }

        public Text(AbstractTextualObject pAbstractTextualObject) : base(pAbstractTextualObject)
        {
            Frame = new AbstractRectangle(new System.Drawing.PointF(0, 0), new System.Drawing.PointF(pAbstractTextualObject.Width, pAbstractTextualObject.Height));
        }

        protected override object CloneInternal()
        {
            Text text = new Text();
            CopyTo(text);
            return text;
        }

        public new Text Clone()
        {
            return (Text)CloneInternal();
        }

        public override void VisitObject(IVisitor pVisitor)
        {
            pVisitor.VisitText(this);
        }
    }
}
