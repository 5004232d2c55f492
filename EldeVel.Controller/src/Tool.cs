/*
 * Describes a drawing tool by its type, an optional profiler, a shape-recognition flag and a
 * default marker, and compares tools by all four. Shape recognition is stored as enabled only when
 * it is both requested and allowed at construction time. It is allowed only for the four freehand
 * types, and only when the profile's current entry is not a fader pen.
 */
using System;
using Win32Interop;
using EldeVel.Model;
using EldeVel.Model.Profiler;
using EldeVel.Model.Property;
using EldeVel.Utility;
using Assembly = System.Reflection.Assembly;

namespace EldeVel.Controller
{
    using Interface = EldeVel.Model.Interface;

    public sealed class Tool : Interface.ITool, IEquatable<Interface.ITool>
    {
        readonly AbstractProfiler m_profile;
        readonly bool m_isShapeRecognitionEnabled;
        readonly GuiCommandType m_toolType;

        public Tool(GuiCommandType toolType)
            : this(toolType, null, false)
        {}

        public Tool(GuiCommandType toolType, AbstractProfiler profiler)
            : this( toolType, profiler, false )
        {}

        public Tool(GuiCommandType toolType, AbstractProfiler profiler, bool isShapeRecognitionEnabled)
        {
            m_profile = profiler;
            m_toolType = toolType;
            // Evaluated once here, so later changes to the profile's current entry do not change
            // the stored flag. With no profiler, as in the one-argument constructor, the flag is
            // always false.
            m_isShapeRecognitionEnabled = IsShapeRecognitionAllowed && isShapeRecognitionEnabled;
            IsToolSetByDefault = false;
        }

        public GuiCommandType ToolType
        {
            get { return m_toolType; }
        }

        public bool IsShapeRecognitionEnabled
        {
            get { return m_isShapeRecognitionEnabled; }
        }

        public bool IsShapeRecognitionAllowed
        {
            get
            {
                // The main program's pens are the coloured pens; the others are the tool palette's.
                var isAbleToRecognizeShapes = m_toolType == GuiCommandType.PenBlack ||
                                              m_toolType == GuiCommandType.PenRed ||
                                              m_toolType == GuiCommandType.PenBlue ||
                                              m_toolType == GuiCommandType.PenGreen ||
                                              m_toolType == GuiCommandType.Pen ||
                                              m_toolType == GuiCommandType.Pencil ||
                                              m_toolType == GuiCommandType.Brush ||
                                              m_toolType == GuiCommandType.Calligraphy;

                if (isAbleToRecognizeShapes && Profile != null)
                {
                    AbstractPropertyValue property = Profile[Profile.CurrentIndex][PropertyTypes.IsFaderPen];
                    // A missing IsFaderPen property counts as not a fader pen, so recognition is
                    // then allowed.
                    return property == null || !((IsFaderPenPropertyValue)property).IsFaderPen;
                }
                return false;
            }
        }

        public bool IsToolSetByDefault { get; set; }

        public AbstractProfiler Profile
        {
            get { return m_profile; }
        }
        
        public bool Equals(Interface::ITool other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            // Because of the exact-type check, an ITool of any other class never equals a Tool;
            // the cast then selects the Equals(Tool) overload.
            if (other.GetType() != typeof (Tool)) return false;
            return Equals((Tool) other);
        }

        public override bool Equals(object other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            if (other.GetType() != typeof (Tool)) return false;
            return Equals((Tool) other);
        }

        public bool Equals(Tool other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            // Profiles are compared with object.Equals, so two null profiles match.
            // IsToolSetByDefault also takes part, and since it can be set after construction, the
            // same instance can compare differently before and after it is set.
            return Equals(other.m_profile, m_profile) && other.m_isShapeRecognitionEnabled.Equals(m_isShapeRecognitionEnabled)
                   && Equals(other.m_toolType, m_toolType) && other.IsToolSetByDefault.Equals(IsToolSetByDefault);
        }

        public override int GetHashCode()
        {
            // Each field is folded in by multiplying the running value by 397 and XORing in the
            // next hash, with a null profile contributing 0. unchecked lets the multiplication
            // wrap on overflow instead of throwing.
            unchecked
            {
                int result = (m_profile != null ? m_profile.GetHashCode() : 0);
                result = (result*397) ^ m_isShapeRecognitionEnabled.GetHashCode();
                result = (result*397) ^ m_toolType.GetHashCode();
                result = (result*397) ^ IsToolSetByDefault.GetHashCode();
                return result;
            }
        }
    }
}
