/*
 * A drawing tool identified by its GuiCommandType, with shape-recognition flags and its
 * AbstractProfiler. It implements IEquatable<ITool> so tools can be compared.
 */
using System;
using EldeVel.Model.Profiler;
using EldeVel.Utility;

namespace EldeVel.Model.Interface
{
    public interface ITool : IEquatable<ITool>
    {
        GuiCommandType ToolType { get; }
        bool IsShapeRecognitionEnabled { get; }
        bool IsShapeRecognitionAllowed { get; }
        bool IsToolSetByDefault { get; set; }
        AbstractProfiler Profile { get; }
    }
}
