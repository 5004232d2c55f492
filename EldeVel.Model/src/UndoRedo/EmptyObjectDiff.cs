/*
 * A shared, stateless undo diff that reports itself empty and does nothing on apply, revert or
 * dispose. The static constructor creates the single Instance, and the private constructor
 * prevents any other instances.
 */
using System;
using EldeVel.Model.Abstractions;
using EldeVel.Model.UndoRedo.Interface;

namespace EldeVel.Model.UndoRedo
{
  [Serializable]
  internal sealed class EmptyObjectDiff : IObjectDiff
  {
      static EmptyObjectDiff()
      {
          Instance = new EmptyObjectDiff();
      }
      private EmptyObjectDiff()
      {
          
      }

      public static EmptyObjectDiff Instance { get; private set; }

      #region IObjectDiff Members
    public bool IsEmpty
    {
      get
      {
        return true;
      }
    }
    public void Apply(AbstractObject pTo)
    {
    }

    public void Revert(AbstractObject pFrom)
    {
    }
    #endregion


    #region IDisposable Impl

    public void Dispose()
    {
    }
    #endregion

  }
}
