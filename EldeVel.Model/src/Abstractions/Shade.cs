using System;
using System.Drawing;
using EldeVel.Model.Visitors;
using EldeVel.Utility;

namespace EldeVel.Model.Abstractions
{
    /// <summary>
    /// Masking of an object: its type (hidden at start, shown, none...) and the color it is covered with.
    /// </summary>
    [Serializable]
    public sealed class Shade : AbstractObject, IEquatable<Shade>
    {
        public Shade() : this(ShadeType.None)
        {
        }

        public Shade(ShadeType pShadeType)
        {
            ShadeType = pShadeType;
            ShadeColor = Color.Black;
        }

        public ShadeType ShadeType { get; set; }

        public Color ShadeColor { get; set; }

        public new Shade Clone()
        {
            return (Shade)CloneInternal();
        }

        protected override object CloneInternal()
        {
            return new Shade(ShadeType) { ShadeColor = ShadeColor };
        }

        public bool Equals(Shade pOther)
        {
            return !ReferenceEquals(null, pOther) && pOther.ShadeType == ShadeType && pOther.ShadeColor.ToArgb() == ShadeColor.ToArgb();
        }

        public override bool Equals(object pObj)
        {
            return Equals(pObj as Shade);
        }

        public override int GetHashCode()
        {
            return ((int)ShadeType * 397) ^ ShadeColor.ToArgb();
        }

        public override void VisitObject(IVisitor pVisitor)
        {
            pVisitor.VisitShade(this);
        }
    }
}
