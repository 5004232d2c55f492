/*
 * Replaces each selected group on the page with copies of its children. The constructor keeps only
 * the Group items in the selection. Execute clones each child, maps the clone out of its group's
 * coordinate space and copies its audio state. FinalizeExecute then removes the groups and adds
 * the clones, after which the groups' padded bounds are queued for repaint and an undo point is
 * created.
 */
using System.Collections.Generic;
using System.Drawing;

using EldeVel.Model.Interface;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;
using EldeVel.Utility;


namespace EldeVel.Model.Commands
{
    internal sealed class UngroupSelectionCommand : BasePageCommand
    {
        #region Member Variables
        private readonly List<Group> m_GroupList = null;
        private readonly List<ObjectWithProperties> m_UngroupedObjects;
        #endregion

        #region Constructor

        public UngroupSelectionCommand(Page pPage, Selection pSelection)
            : base(CommandName.UngroupSelectionCommand, pPage)
        {
            this.m_UngroupedObjects = new List<ObjectWithProperties>();
            this.m_GroupList = new List<Group>();

            // Items in the selection that are not groups are ignored; with no groups, CanExecute
            // returns false.
            foreach (ObjectWithProperties obj in pSelection)
            {
                Group group = obj as Group;
                if (group != null)
                {
                    this.m_GroupList.Add(group);
                }
            }

        }

        #endregion

        #region Public Methodes
        public override bool CanExecute(PointF pPoint1, PointF pPoint2)
        {
            return base.CanExecute(pPoint1, pPoint2) && m_CurPage != null && m_GroupList.Count != 0;
        }

        public override void Execute(PointF pPoint1, PointF pPoint2)
        {
            foreach (Group group in this.m_GroupList)
            {
                foreach (ObjectWithProperties obj in group)
                {
                    ObjectWithProperties temp = obj.Clone();
                    // With pForward false the clone is mapped through the group's transform (for a
                    // Line, TransformMatrix rather than its inverse), so it keeps its place on the
                    // page outside the group.
                    temp.TransformRelativeToGroup(group, false);
                    this.m_UngroupedObjects.Add(temp);

                    Utility.CopyAudioState(obj, temp);
                }
            }

            // The clones are built before the groups are removed, because they are copied from the
            // group contents.
            FinalizeExecute(null);

            float[] correction = new float[m_GroupList.Count];

            // One correction per group, in the same order as m_GroupList, so the combined bound
            // includes each group's line-weight padding.
            for (int i = 0; i < m_GroupList.Count; i++)
                correction[i] = m_GroupList[i].TypeLineWeightWithBounds;

            AbstractRectangle bounds = ObjectWithProperties.GetBoundFor(new List<ObjectWithProperties>(m_GroupList.ToArray()),correction);
            UpdateRegion.Add(bounds);

            m_CurPage.UndoRedoStack.CreateUndoPoint(this, true);
        }

        public void FinalizeExecute(IView pView)
        {
            foreach (Group group in this.m_GroupList)
            {
                m_CurPage.Remove(group);
                // Audio is closed only for groups whose status is not "no file", and passing false
                // leaves the children's devices alone.
                if (group.AudioDeviceStatus != "no file")
                    group.CloseAudioDevice(false);
                
            }
            
            foreach (ObjectWithProperties obj in this.m_UngroupedObjects)
            {
                m_CurPage.Add(obj);
            }           
        }
        #endregion
    }
}
