using System;
using System.Drawing;
using EldeVel.Model.utility;

namespace EldeVel.Model.Recognition.MicrosoftInk
{
  /// <summary>
  ///   Base class of all nodes
  /// </summary>
  internal class ContextNode : LateBindType
  {
    /// <summary>
    /// The type is looked up by name in the loaded ink analysis assembly; it is null if that
    /// assembly does not contain the type.
    /// </summary>
    static ContextNode()
    {
      _Type = LateBindInkAnalizer.InkAnalysisAssembly.GetType("Microsoft.Ink.ContextNode");
    }

    protected ContextNode(object contextNode) : base(contextNode)
    {
    }

    public override Type AssemblyType
    {
      get { return _Type; }
    }

    internal static ContextNode InstanceOf(object contextNode)
    {
      // Builds a plain node first to read its Type, then wraps it again as the subtype when it is
      // a drawing node.
      var node = new ContextNode(contextNode);
      if (node.Type == ContextNodeType.InkDrawing)
        return new InkDrawingNode(contextNode);
      return node;
    }

    /// <summary>
    ///   Type of Node.
    /// </summary>
    public Guid Type
    {
      // Unboxing throws if the property returns something other than a Guid.
      get { return (Guid) GetProperty("Type"); }
    }

    /// <summary>
    ///   Strokes for node
    /// </summary>
    public Strokes Strokes
    {
      // Each read wraps a new Strokes around the object the call returns.
      get { return new Strokes(GetProperty("Strokes")); }
    }

    private static Type _Type;
  }

  /// <summary>
  ///   Represents a hand drawn shape
  /// </summary>
  internal class InkDrawingNode : ContextNode
  {
    static InkDrawingNode()
    {
      // Each subclass keeps its own _Type, so calls bind against the subclass's members.
      _Type = LateBindInkAnalizer.InkAnalysisAssembly.GetType("Microsoft.Ink.InkDrawingNode");
    }

    internal InkDrawingNode(object inkDrawingNode) : base(inkDrawingNode)
    {
    }

    public override Type AssemblyType
    {
      get { return _Type; }
    }

    /// <summary>
    ///   Get Centroid of shape
    /// </summary>
    public Point Centroid
    {
      get { return (Point) GetProperty("Centroid"); }
    }

    /// <summary>
    ///   Get shape's Hot Points (e.g. edge points for simple polygon).
    /// </summary>
    public Point[] HotPoints
    {
      get { return (Point[]) GetProperty("HotPoints"); }
    }

    /// <summary>
    /// Returns the points as the late-bound call gives them; the cast throws if the result is not a
    /// Point array.
    /// </summary>
    public Point[] GetRotatedBoundingBox()
    {
      return (Point[]) InvokeMethod("GetRotatedBoundingBox");
    }

    public string GetShapeName()
    {
      return (string) InvokeMethod("GetShapeName");
    }

    private static Type _Type;
  }
}
