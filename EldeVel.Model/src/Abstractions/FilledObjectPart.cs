/*
 * Abstract object part that can give a polyline approximation of its outline and a typed clone
 * built on CloneInternal.
 */
using System.Drawing;

namespace EldeVel.Model.Abstractions
{
  public abstract class FilledObjectPart : AbstractObject
  {
    #region Internal methods
    internal abstract PointF[] GetLinesApproximation();
    #endregion

    public new FilledObjectPart Clone()
    {
      return (FilledObjectPart)CloneInternal();
    }
  }
}
