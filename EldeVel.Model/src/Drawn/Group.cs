/*
 * A container object that lets a set of child objects be handled as one drawn item. Many members
 * recurse: they apply to the group through the base class and then to each child, or they combine
 * a test over the children with any-of or all-of logic, and nested groups take part through the
 * same methods. Cloning creates a new Group and copies into it, optionally keeping the children's
 * IDs. CorrectGroupBounds resizes the frame to enclose the children.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Windows.Forms;

using EldeVel.Model.Visitors;
using EldeVel.Model.Abstractions;
using EldeVel.Utility;

namespace EldeVel.Model.Drawn
{
    public sealed class Group : BaseContainerObject
    {
        #region Properties
        /// <summary>
        /// The correction of group bounds. Added padding
        /// </summary>
        public override float TypeLineWeightWithBounds
        {
            get
            {
                // Zero weight gives zero padding; otherwise the padding is weight times 4 plus
                // 28.2, so a weight of 2 gives 36.2.
                float lineWeight = TypeLineWeight;
                return lineWeight != 0 ? lineWeight * 4f + 28.2f : 0;
            }
        }
        #endregion

        #region Overridden Properties
        public override bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                // Visibility spreads to each direct child, and nested groups pass it further down
                // through this same setter.
                base.Visible = value;
                foreach (ObjectWithProperties obj in this)
                    obj.Visible = value;
            }            
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Group is spellcheckable if it contains Text inside
        /// </summary>
        /// <returns></returns>
        public bool IsSpellCheckable()
        {
            // An empty group counts as spellcheckable; any child that is neither Text nor a
            // spellcheckable group makes the result false.
            foreach (ObjectWithProperties obj in this)
            {
                if (!(obj is Text ||
                  (obj is Group && ((Group)obj).IsSpellCheckable())))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Groups are recognizable only if contain pens inside.
        /// </summary>
        /// <returns></returns>
        public bool IsRecognizeable()
        {
            // Same all-children rule as IsSpellCheckable, applied to Pen; an empty group counts as
            // recognizable.
            foreach (ObjectWithProperties obj in this)
            {
                if (!(obj is Pen ||
                  (obj is Group && ((Group)obj).IsRecognizeable())))
                    return false;                                
            }

            return true;
        }

        /// <summary>
        /// Clone this group.
        /// </summary>
        /// <returns></returns>
        protected override object CloneInternal()
        {
            // Copies without the ID flag; CloneWithObjectsIDs and Clone(true) pass true to keep
            // the children's IDs.
            Group g = new Group();
            CopyTo(g);
            return g;
        }

        /// <summary>
        /// Clone this group.
        /// </summary>
        /// <returns></returns>
        public Group Clone()
        {
            return (Group)CloneInternal();
        }

        /// <summary>
        /// Clone with Id of children objects.
        /// </summary>
        /// <returns></returns>
        public Group CloneWithObjectsIDs()
        {
            Group g = new Group();

            CopyTo(g, true);
            return g;
        }
        
        /// <summary>
        /// Clone, optionally with Id of children objects.
        /// </summary>
        /// <returns></returns>
        public Group Clone(bool copyObjectsIds)
        {
            Group g = new Group();

            CopyTo(g, copyObjectsIds);
            return g;
        }

        /// <summary>
        /// The group's own link and shade icons are checked first. Children are searched in order
        /// only when the shade type is not Solid, and the first hit wins. When nothing is hit, the
        /// icon type is cleared and null is returned.
        /// </summary>
        public override ObjectWithProperties IsPointOnLinkOrShade(ref string pStrIconType, PointF pGlobalPoint, float pIconSize)
        {
             // Test group
            ObjectWithProperties result = null;
            result = base.IsPointOnLinkOrShade(ref pStrIconType, pGlobalPoint, pIconSize);
            if (result != null)
                return result;

             if (Shade.ShadeType != ShadeType.Solid)
             {
                 foreach (ObjectWithProperties item in this)
                 {
                     // Test children
                     result = item.IsPointOnLinkOrShade(ref pStrIconType, pGlobalPoint, pIconSize);
                     if (result != null)
                         return result;
                 }
             }

             // Object is not found
             pStrIconType = "";
            return null;
        }

        public void RotateChildren()
        {
            foreach( ObjectWithProperties item in this )
            {
                if (item is Group)
                    (item as Group).RotateChildren();
            }
        }

        /// <summary>
        /// Update group bound to fit children
        /// </summary>
        public void CorrectGroupBounds(bool pRecursive)
        {
            // With pRecursive set, nested groups are corrected first, so their new frames feed
            // into this group's bound.
            foreach (ObjectWithProperties item in this)
            {
                if (pRecursive && item is Group)
                    ((Group)item).CorrectGroupBounds(true);
            }

            // The bound is measured with 20 and then 20 is subtracted from its width and height; a
            // bound from (0,0) to (120,80) gives a frame from the origin to (100,60).
            AbstractRectangle boundsNew = GetBoundFor(this, 20);

            Frame = new AbstractRectangle(PointF.Empty, 
                    new PointF(boundsNew.Point2.X - boundsNew.Point1.X - 20,
                        boundsNew.Point2.Y - boundsNew.Point1.Y - 20));
        }

        /// <summary>
        /// Counts the first two pen groups contained in this group
        /// </summary>
        /// <param name="pCount"></param>
        public override void CountFirst2PenGroups(ref int pCount)
        {
            // After the base call, a count of exactly 1 in a group that holds only pens stops here
            // without visiting the children; otherwise the loop over children runs only when fewer
            // than 2 have been counted.
            base.CountFirst2PenGroups(ref pCount);

            if (pCount == 1 && IsOnlyPensInObject())
                return;

            if (pCount < 2)
            {
                for (int i = 0; i < Count; i++)
                {
                    this[i].CountFirst2PenGroups(ref pCount);
                }                
            }
        }

        //only pens or groups with only pens inside allowed
        public override bool IsOnlyPensInObject()
        {
            // An empty group is not pens-only, and the loop stops at the first child that fails.
            bool result = Count > 0;
            for (int i = 0; result != false && i < this.Count; i++)
            {
                result &= this[i].IsOnlyPensInObject();
            }
            return result;
        }
        public override bool IsObjectContainsPens()
        {
            // Every child is queried with no early exit; an empty group gives false.
            bool result = false;
            foreach (ObjectWithProperties item in this)
            {
                result |= item.IsObjectContainsPens();
            }
            return result;
        }

    
        public override bool CloseAudioDevice(bool pWithChildren)
        {
            // The base closes the group's own device; the children are closed only when
            // pWithChildren is true, and the result is true if any close reported true.
            bool closed = base.CloseAudioDevice(pWithChildren);

            if(pWithChildren)
            { foreach (ObjectWithProperties obj in this)
                closed |= obj.CloseAudioDevice(true);
            }
            
            return closed; 
        }

        /// <summary>
        /// Get all media objects, that are visible now
        /// </summary>
        /// <param name="pWithShaded">Contain shaded objects</param>
        /// <param name="pWithGroups">Contain groups, that are visible now</param>
        /// <returns></returns>
        public override ObjectWithProperties[] GetAllObjects(bool pWithShaded, bool pWithGroups)
        {
            List<ObjectWithProperties> list = new List<ObjectWithProperties>();
            ObjectWithProperties[] tempArray;

            // The base results are included, and placed first, only when groups are requested;
            // each child's results then follow in child order, recursively.
            if (pWithGroups)
            {
                tempArray = base.GetAllObjects(pWithShaded, true);
                foreach (ObjectWithProperties obj in tempArray)
                {
                    list.Add(obj);
                }
            }

            foreach (ObjectWithProperties obj in this)
            {
                tempArray = obj.GetAllObjects(pWithShaded, pWithGroups);
                foreach (ObjectWithProperties item in tempArray)
                {
                    list.Add(item);
                }
            }

            return list.ToArray();
        }

        public override void RenewMediaRegion()
        {
            // Renews the group's own region and then each child's; nested groups recurse through
            // this same override.
            base.RenewMediaRegion();

            foreach (ObjectWithProperties obj in this)
                obj.RenewMediaRegion();
        }

        public override void VisitObject(IVisitor pVisitor)
        {
            pVisitor.VisitGroup(this);
        }

        public override void CorrectLink(Document doc)
        {
            // Corrects the group's own link and then each child's.
            base.CorrectLink(doc);

            foreach (ObjectWithProperties obj in this)
                obj.CorrectLink(doc);
        }

        public override bool ContainsMediaObjects()
        {
            foreach (ObjectWithProperties obj in this)
            {
                // True as soon as any child reports media; an empty group gives false.
                if (obj.ContainsMediaObjects())
                    return true;
            }

            return false;
        }

        public override bool ContainsFlashMedia()
        {
            foreach (ObjectWithProperties obj in this)
            {
                if (obj.ContainsFlashMedia())
                    return true;
            }

            return false;
        }

        public override bool ContainsMediaObjectWithoutLoop()
        {
            foreach (ObjectWithProperties obj in this)
            {
                if (obj.ContainsMediaObjectWithoutLoop())
                    return true;
            }

            return false;
        }

        public override bool ContainsMediaObjectsOnly()
        {
            foreach (ObjectWithProperties obj in this)
            {
                // Every child must qualify, and an empty group returns false.
                if (!obj.ContainsMediaObjectsOnly())
                    return false;
            }

            return Count != 0;
        }

        #endregion
    }
}
