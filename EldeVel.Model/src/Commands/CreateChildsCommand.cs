/*
 * Command that places a set of created objects on the page, gives every object in each object tree
 * a fresh ID, and records a committed undo point. Execute first runs the base creation.
 * FinalizeExecute then adds the objects to the page and marks the command executed, and only after
 * that are the IDs regenerated. FreeMemory and RestoreMemory pack and unpack the image objects in
 * the flattened object list, but only while the command has not executed, and m_Packed keeps
 * either from running twice.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;
using EldeVel.Model.Factory;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.Model.Commands
{
  /// <summary>
  /// Command for creating and storing child object.
  /// </summary>
  sealed class CreateChildsCommand : BaseCreateObjectsCommand
  {
    #region Variable Declarations

    /// <summary>
    /// If true, this command has been executed already.
    /// </summary>
    bool m_Executed;

    /// <summary>
    /// Indicates whether interals were packed.
    /// </summary>
    bool m_Packed;

    #endregion Variable Declarations

    #region Constructors
    public CreateChildsCommand(Page pParent, CreationFactory pFactory)
      : base(CommandName.CreateChildsCommand, pParent, pFactory)
    {
    }
    #endregion Constructors

    public override void Execute(PointF pPoint1, PointF pPoint2)
    {
      base.Execute(pPoint1, pPoint2);

      FinalizeExecute(null);

      var createdObjects = CreatedObjects;
      // The same instances that were just added to the page receive their new IDs here.
      GenerateNewGuids(ref createdObjects);

      m_Executed = true;

      m_CurPage.UndoRedoStack.CreateUndoPoint(this, true);
    }

    /// <summary>
    /// Walks each root and its nested containers depth-first with an explicit stack, so deep groups
    /// need no recursion; every visited object, container or leaf, gets a new Guid.
    /// </summary>
    static void GenerateNewGuids(ref List<ObjectWithProperties> copyObjs)
    {
      Stack<ObjectWithProperties> stack = new Stack<ObjectWithProperties>();
      foreach (ObjectWithProperties curContinerObj in copyObjs)
      {
        stack.Push(curContinerObj);
        while (stack.Count > 0)
        {
          ObjectWithProperties popedObj = stack.Pop();
          BaseContainerObject contObj = popedObj as BaseContainerObject;
          if (contObj != null)
          {
            for (int i = 0; i < contObj.Count; i++)
            {
              stack.Push(contObj[i]);
            }
          }
          popedObj.ID = Guid.NewGuid();
        }
      }
    }

    #region ICommand Members

    /// <see cref="BaseCommand.FreeMemory">{@inheritDoc}</see> 
    public override void FreeMemory()
    {
      // Packing only happens before execution and at most once; after Execute or FinalizeExecute
      // nothing is packed.
      if (!(this.m_Executed || this.m_Packed))
      {
        bool hasPacked = false;
        List<ObjectWithProperties> flatObjectList = new List<ObjectWithProperties>();
        Utility.GetUngroupedObjects(CreatedObjects, flatObjectList, true);

        foreach (ObjectWithProperties curObjetc in flatObjectList)
        {
          ImageObject imgObj = curObjetc as ImageObject;
          if (imgObj != null)
          {
            imgObj.Pack();
            hasPacked = true;
          }
        }

        this.m_Packed = true;

        if (hasPacked)
        {
          // A forced collection runs only when at least one image was actually packed.
          System.GC.Collect();
        }
      }
    }

    /// <summary>
    /// Adds the created objects to the current page.
    /// </summary>
    public void FinalizeExecute(IView pView)
    {
      base.Redo(pView);

      foreach (ObjectWithProperties curObject in CreatedObjects)
      {
        m_CurPage.Add(curObject);
      }

      this.m_Executed = true;
    }

    /// <see cref="BaseCommand.RestoreMemory">{@inheritDoc}</see> 
    public override void RestoreMemory()
    {
      // Mirrors FreeMemory: unpacks only what was packed before execution, then clears the flag so
      // a later FreeMemory can pack again.
      if (!this.m_Executed && this.m_Packed)
      {
        List<ObjectWithProperties> flatObjectList = new List<ObjectWithProperties>();
        Utility.GetUngroupedObjects(CreatedObjects, flatObjectList, true);

        foreach (ObjectWithProperties curObject in flatObjectList)
        {
          ImageObject imgObj = curObject as ImageObject;
          if (imgObj != null)
          {
            imgObj.Unpack();
          }
        }

        this.m_Packed = false;
      }
    }
    #endregion
  }
}
