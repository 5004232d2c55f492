/*
 * Replaces a multi-pen selection with a single group before recognition. The constructor snapshots
 * the selection into m_OriginalOldPens. ExecutePrologue, when more than one pen was selected,
 * clones each entry of m_OldPens into a new group. The group is sized to the pens' combined bounds
 * and uses their largest line weight. m_OldPens then becomes a one-item list. WriteChanges removes
 * the snapshotted originals from the page, adds m_OldPens[0] and then defers to the base. Cancel
 * unlocks the originals, and the epilogue picks the next tool depending on whether the command was
 * canceled.
 */
using System.Collections.Generic;

using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;
using EldeVel.Model.Interface;
using EldeVel.Model.Property;

using EldeVel.Utility;

namespace EldeVel.Model.Commands
{
    internal sealed class DTRecognizeSelectionCommand : BaseRecognizeSelectionCommand
    {
        //--------------------------------------- BaseRecognizeSelectionCommand ------------------------
        protected override void ExecuteEpilogue()
        {
            // A finished command returns to the previously used tool, while a canceled one
            // switches to the Hand command.
            if (!IsCanceled)
                m_Person.Profile.SetPreviousTool();
            else
                m_Person.GuiCommandManager.GetCommand(GuiCommandType.Hand).Execute();
        }

        protected override void ExecutePrologue()
        {
            // With zero or one selected pen m_OldPens is left exactly as the base holds it.
            if (m_OriginalOldPens.Count > 1)
            {
                //распознаются только два маркера, далее графически они объединяются при помощи группы.            
                Group newgroup = new Group();
                // Bounds and weight come from the originals, not from m_OldPens, so the frame
                // matches what was on the page.
                AbstractRectangle rect = ObjectWithProperties.GetBoundFor(m_OriginalOldPens); 
                uint w = (uint) ObjectWithProperties.GetMaxWeightFor(m_OriginalOldPens);
                //для внешнего удобства задаем одинаковый вес для всех маркеров            
                newgroup.Properties.Add(PropertyTypes.Lineweight, new LineWeightPropertyValue(w));

                // Frame size is the bound shrunk by one line weight. Example: bound
                // (10,20)-(110,70) with w=4 gives width 96 and height 46.
                float width = rect.Point2.X - rect.Point1.X - w;
                float height = rect.Point2.Y - rect.Point1.Y - w;

                // This works out to the centre of the bound: 10+2+48=60 and 20+2+23=45 in the
                // example above.
                float posx = rect.Point1.X + w / 2f + (width) / 2;
                float posy = rect.Point1.Y + w / 2f + (height) / 2;
                // The frame starts at the origin and only carries the size; the group is placed by
                // Position.
                newgroup.Frame = new AbstractRectangle(new System.Drawing.PointF(0,0), new System.Drawing.PointF(width, height));
                newgroup.Position = new System.Drawing.PointF(posx, posy);
                                
                foreach (ObjectWithProperties obj in m_OldPens)
                {
                    // Only clones go into the group, so the originals stay untouched on the page
                    // until WriteChanges removes them.
                    ObjectWithProperties newmarker = obj.Clone();
                    newmarker.TransformRelativeToGroup(newgroup, true);
                    
                    newgroup.Add(newmarker);

                    // Audio state is copied from each source object onto its clone so it survives
                    // the regrouping.
                    Utility.CopyAudioState(obj, newmarker);
                }

                // Make Collection with single object - group over pointers               
                m_OldPens = new List<ObjectWithProperties>();
                // WriteChanges reads only index 0, so the group has to be the sole entry.
                m_OldPens.Add(newgroup);
            }
        }
        
        protected override void WriteChanges(EldeVel.Model.Interface.IView pView)
        {
            // Every object captured at construction is removed, even if the prologue did not build
            // a group.
            foreach (ObjectWithProperties obj in m_OriginalOldPens)
            {
                m_Parent.Remove(obj);
            }
            
            // m_OldPens must hold at least one entry here, or the indexer throws.
            m_Parent.Add(m_OldPens[0]);

            base.WriteChanges(pView);
        }

        public override void Cancel()
        {
            base.Cancel();

            // Base cancel runs first; afterwards each original gets NoLock so it can be edited
            // again.
            UnLockOriginalPens();
        }

        private void UnLockOriginalPens()
        {
            if (m_OriginalOldPens != null)
            {
                foreach (ObjectWithProperties o in m_OriginalOldPens)
                    o.LockMode = LockMode.NoLock;
            }
        }

        //--------------------------------------- DTRecognizeSelectionCommand ------------------------
        private List<ObjectWithProperties> m_OriginalOldPens;

        //--------------------------------------- Constructors ------------------------
        public DTRecognizeSelectionCommand(Selection pSelection, Page pParent, int LCID, IPerson pPerson)
            : base(CommandName.DTRecognizeSelection, pParent, pSelection, pPerson, LCID)
        {
            // The List constructor copies the selection's items, so later changes to the selection
            // do not alter this snapshot.
            m_OriginalOldPens = new List<ObjectWithProperties>(pSelection);         
        }
    }
}
