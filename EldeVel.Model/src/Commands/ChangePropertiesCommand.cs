/*
 * Applies edited property values from a parallel list of changed objects onto the selected page
 * objects, and records the change on the page's undo/redo stack. The constructor snapshots clones
 * of the selection and keeps the changed list. CanExecute requires both lists to be non-empty.
 * Execute copies properties and shade colour, and for text also content and frame, recursing
 * through groups with CheckOnGroup.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;
using EldeVel.Utility;

namespace EldeVel.Model.Commands
{
  /// <summary>
  ///   Command to change property of selection objects
  /// </summary>
  internal sealed class ChangePropertiesCommand : BasePageCommand
  {
    /// <summary>
    ///   Initializes a new instance of the ChangePropertiesCommand class.
    /// </summary>
    /// <param name="pSelection">One or more object for change property.</param>
    /// <param name="pChangedObjects">List of changed objects</param>
    /// <param name="pParent">This command parent.</param>
    public ChangePropertiesCommand(IList<ObjectWithProperties> pSelection, List<ObjectWithProperties> pChangedObjects, Page pParent)
      : base(CommandName.ChangeProperties, pParent)
    {
      m_Objects = new List<ObjectWithProperties>();
      m_OldObjects = new List<ObjectWithProperties>();
      m_NewObjects = new List<ObjectWithProperties>();

      // If either list is null, all three lists stay empty, so CanExecute returns false.
      if (pSelection != null && pChangedObjects != null)
      {
        for (int i = 0; i < pSelection.Count; i++)
        {
          m_OldObjects.Add(pSelection[i].Clone());
        }
        m_NewObjects = pChangedObjects;
        // The selection is copied into a new list, so later edits to the caller's list do not
        // change which objects are updated. pChangedObjects is stored as passed and must line up
        // index by index with pSelection.
        m_Objects = new List<ObjectWithProperties>(pSelection);
      }
    }

    public override bool CanExecute(PointF pPoint1, PointF pPoint2)
    {
      return base.CanExecute(pPoint1, pPoint2) && m_Objects.Count != 0 && m_NewObjects.Count != 0;
    }

    public override void Execute(PointF pPoint1, PointF pPoint2)
    {
      base.Execute(pPoint1, pPoint2);
      for (int i = 0; i < m_Objects.Count; i++)
      {
        ObjectWithProperties currentObj = m_Objects[i];
        ObjectWithProperties newObj = m_NewObjects[i];
        currentObj.Properties = newObj.Properties;
        currentObj.Shade.ShadeColor = newObj.Shade.ShadeColor;
        if (m_Objects[i] is Text)
        {
          ((Text) currentObj).AbstractTextualObject = ((Text) newObj).AbstractTextualObject;
          // Position is adjusted before Frame is replaced because it reads the current frame. For
          // example, a width of 100 at scale 1 changing to 60 at scale 1 moves X by -(100 - 60) /
          // 2 = -20, and Y moves the same way using heights.
          currentObj.Position = new PointF(
            currentObj.Position.X - (currentObj.Frame.Width * currentObj.Scale.X - newObj.Frame.Width * newObj.Scale.X) / 2,
            currentObj.Position.Y - (currentObj.Frame.Height * currentObj.Scale.Y - newObj.Frame.Height * newObj.Scale.Y) / 2);
          currentObj.Frame = newObj.Frame;
        }

        if (m_Objects[i] is Group)
        {
          // Groups are walked child by child so that nested text and properties follow the changed
          // copy.
          CheckOnGroup((Group)m_Objects[i], (Group)m_NewObjects[i]);
        }
      }
      // The undo point is created only after every object has been updated.
      m_CurPage.UndoRedoStack.CreateUndoPoint(this, true);
    }

    /// <summary>
    /// Walks pNewObject and pOldObject in parallel by child index, so both groups must have the
    /// same shape. Each non-group child takes properties and shade colour, and for text also
    /// content and frame, from the child at the same index in pOldObject.
    /// </summary>
    private static void CheckOnGroup(Group pNewObject, Group pOldObject)
    {
      bool needResize = false;
      for (int i = 0; i < pNewObject.Count; i++)
      {
        ObjectWithProperties childObj = pNewObject[i];
        if (childObj is Group)
        {
          CheckOnGroup((Group)childObj, (Group)pOldObject[i]);
        }
        else
        {
          childObj.Properties = pOldObject[i].Properties;
          childObj.Shade.ShadeColor = pOldObject[i].Shade.ShadeColor;
          if (childObj is Text)
          {
            ((Text)childObj).AbstractTextualObject = ((Text)pOldObject[i]).AbstractTextualObject;
            childObj.Frame = pOldObject[i].Frame;
            // A text child whose height differs from the group's frame height by more than 0.01
            // marks the group for a height refit after the loop.
            if (((double)Math.Abs(childObj.Frame.Height - pNewObject.Frame.Height) > 0.01))
            {
              needResize = true;
            }
          }
        }
      }
      if (needResize)
      {
        // The group's bound is recomputed with the argument 20. Only the Y of Point2 is replaced,
        // so the right edge X is kept.
        var rect = ObjectWithProperties.GetBoundFor(pNewObject, 20);
        pNewObject.Frame.Point2 = new PointF(pNewObject.Frame.Point2.X, rect.Height);
      }
    }

    #region Fields

    private readonly List<ObjectWithProperties> m_NewObjects;
    private readonly List<ObjectWithProperties> m_Objects;
    private readonly List<ObjectWithProperties> m_OldObjects;

    #endregion
  }
}
