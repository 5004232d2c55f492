/*
 * Holds a rectangle-based shape whose content is an RTF string, plus horizontal and vertical flip
 * flags. Equality and hashing combine the base rectangle's result with the text and both flags.
 * Cloning builds a default instance and then overwrites its state through CopyTo. Visitors reach
 * it through double dispatch in VisitObject.
 */
using System;
using System.Drawing;
using EldeVel.Model.Visitors;

namespace EldeVel.Model.Abstractions
{
    public sealed class AbstractTextualObject : AbstractRectangle, IEquatable<AbstractTextualObject>
    {
        private const string DEFAULT_TEXT = @"{\rtf1\ansi\ansicpg1251\deff0\deflang1049{\fonttbl{\f0\fnil\fcharset0 Courier New;}{\f1\fnil\fcharset204{\*\fname Courier New;}Courier New CYR;}}\viewkind4\uc1\pard\lang1033\f0\fs32 Abc123\lang1049\f1\par}";

        private bool _HFlipped;
        private string _RTFText;
        private bool _VFlipped;

        /// <summary>
        /// Uses the built-in RTF constant when no text is supplied.
        /// </summary>
        public AbstractTextualObject() : this(DEFAULT_TEXT)
        {
        }

        /// <summary>
        /// Without points, the corners (-100,-30) and (100,30) span 200 by 60 around the origin.
        /// </summary>
        public AbstractTextualObject(string pRTF) : this(pRTF, new PointF(-100, -30), new PointF(100, 30))
        {
        }

        public AbstractTextualObject(string pRTF, PointF pPoint1, PointF pPoint2)
            : base(pPoint1, pPoint2)
        {
            _RTFText = pRTF;
            _VFlipped = false;
            _HFlipped = false;
        }

        public bool HFlipped
        {
            get { return _HFlipped; }
            set { _HFlipped = value; }
        }

        public bool VFlipped
        {
            get { return _VFlipped; }
            set { _VFlipped = value; }
        }

        public string RTFText
        {
            get { return _RTFText; }
            set { _RTFText = value; }
        }

        public static bool operator ==(AbstractTextualObject pLeft, AbstractTextualObject pRight)
        {
            // The static object.Equals gives true for two nulls and false for one null before
            // calling the overridden Equals, so neither operand needs a null check.
            return Equals(pLeft, pRight);
        }

        public static bool operator !=(AbstractTextualObject pLeft, AbstractTextualObject pRight)
        {
            return !Equals(pLeft, pRight);
        }

        public AbstractTextualObject Clone()
        {
            return (AbstractTextualObject) CloneInternal();
        }

        public bool Equals(AbstractTextualObject pOther)
        {
            if (ReferenceEquals(null, pOther))
                return false;

            if (ReferenceEquals(this, pOther))
                return true;

            // The static Equals compares the texts so that two null texts count as equal without
            // throwing.
            return base.Equals(pOther) && pOther._HFlipped.Equals(_HFlipped) && Equals(pOther._RTFText, _RTFText) &&
                   pOther._VFlipped.Equals(_VFlipped);
        }

        public override bool Equals(object pObj)
        {
            if (ReferenceEquals(null, pObj))
                return false;

            if (ReferenceEquals(this, pObj))
                return true;

            // The as-cast yields null for any other type, which the typed Equals turns into false.
            return Equals(pObj as AbstractTextualObject);
        }

        public override int GetHashCode()
        {
            int result = base.GetHashCode();
            // Multiplying by 397 before each XOR keeps field order significant and mirrors the
            // fields used in Equals.
            result = (result * 397) ^ _HFlipped.GetHashCode();
            result = (result * 397) ^ (_RTFText != null ? _RTFText.GetHashCode() : 0);
            result = (result * 397) ^ _VFlipped.GetHashCode();
            return result;
        }

        public override void VisitObject(IVisitor pVisitor)
        {
            pVisitor.VisitAbstractTextualObject(this);
        }

        protected override object CloneInternal()
        {
            // The default text set here is replaced by CopyTo.
            var clone = new AbstractTextualObject();
            CopyTo(clone);
            return clone;
        }

        private void CopyTo(AbstractTextualObject pAbstractTextualObject)
        {
            // Copies rectangle state first, then this type's own fields.
            base.CopyTo(pAbstractTextualObject);
            pAbstractTextualObject._RTFText = _RTFText;
            pAbstractTextualObject._HFlipped = _HFlipped;
            pAbstractTextualObject._VFlipped = _VFlipped;
        }
    }
}
