/*
 * Defines a filled five-pointed star autoshape whose outline comes from a shared static table of
 * ten points alternating outer tips and inner corners. CreateObject joins each point to the next,
 * sets position, frame and text rectangle as the constructor does, then calls the base
 * CreateObject. Cloning copies state into a fresh Star and visiting dispatches to the visitor's
 * star method.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Visitors;
using EldeVel.Utility;

namespace EldeVel.Model.Autoshapes
{
    public sealed class Star : FilledObject
    {
        public Star()
            : base()
        {
            this.Position = new PointF(0, 0);
            this.Frame = new AbstractRectangle(new PointF(0, 0), new PointF(200, 200));
            this.TextRectangle = new AbstractRectangle(new PointF(-34f, -15f),
                new PointF(34, 52));
        }

        /// <summary>
        /// Order matters: even indices are the five tips, such as (0, -100) and (100, -20), and odd
        /// indices the inner corners between them.
        /// </summary>
        private static PointF[] _StarPoints = new PointF[] { new PointF(0f, -100f), new PointF(22f, -20),
			 new PointF(100f, -20f), new PointF(38f, 28f),
			new PointF(60f, 100f), new PointF(0f, 55f),
			 new PointF(-60f, 100f), new PointF(-38f, 28f),
			 new PointF(-100f, -20f), new PointF(-22f, -20f)};


        public override void CreateObject()
        {
            for (int i = 0; i < _StarPoints.Length; i++)
            {
                // The modulo wraps the last index to the first: with ten points, i = 9 joins (-22,
                // -20) back to (0, -100), closing the outline.
                this.AddLine(new AbstractLine(_StarPoints[i], _StarPoints[(i+1) % _StarPoints.Length]));
            }
            this.Position = new PointF(0, 0);
            this.Frame = new AbstractRectangle(new PointF(0, 0), new PointF(200, 200));
            this.TextRectangle = new AbstractRectangle(new PointF(-34f, -15f),
                new PointF(34, 52));
            base.CreateObject();
        }

        protected override object CloneInternal()
        {
            Star star = new Star();
            this.CopyTo(star);
            return star;
        }

        public Star Clone()
        {
            return (Star) this.CloneInternal();
        }

        public override void VisitObject(IVisitor pVisitor)
        {
            pVisitor.VisitStar(this);
        }

        /// <summary>
        /// Returns the shared array itself, so changes to its elements affect the outline of every
        /// Star whose CreateObject runs afterwards.
        /// </summary>
        public static PointF[] Points
        {
            get
            {
                return _StarPoints;
            }
        }
    }
}
