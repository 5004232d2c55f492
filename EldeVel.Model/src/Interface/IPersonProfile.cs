/*
 * A per-person set of tool profiles (eraser, pens, highlighters, shape, text, line, menu settings
 * and text recognition), together with the tool that is currently selected and an event for when
 * that changes.
 */
using EldeVel.Model.Profiler;
using EldeVel.Model.Property;

using Win32Interop;

namespace EldeVel.Model.Interface
{
    public interface IPersonProfile
    {
        EraserProfile EraserProfile { get; }
        GreenPenProfile GreenPenProfile { get; }
        BlackPenProfile BlackPenProfile { get; }
        BluePenProfile BluePenProfile { get; }
        FancyPenProfile FancyPenProfile { get; }
        HighlighterProfile HighlighterProfile { get; }
        /// <summary>
        /// The general highlighter and the three colored highlighter properties all have the type
        /// HighlighterProfile.
        /// </summary>
        HighlighterProfile YellowHighlighterProfile { get; }
        HighlighterProfile GreenHighlighterProfile { get; }
        HighlighterProfile PinkHighlighterProfile { get; }
        RedPenProfile RedPenProfile { get; }
        ShapeProfile ShapeProfile { get; }
        TextProfile TextProfile { get; }
        LineProfile LineProfile { get; }
        SettingsOfMenuProfile SettingsOfMenuProfile { get; }
        TextRecognitionProfile TextRecognitionProfile { get; }

        ITool SelectedTool { get; set; }
        event System.EventHandler SelectedToolChanged;
        void HandleToolWasUsed();
        void SetPreviousTool();
        void SendToEPBMsg();
        void SendToEPBMultiModelMsg();

        /// <summary>
        /// Takes an AbstractProfiler, the same type that ITool.Profile returns.
        /// </summary>
        void RefreshSelectedTool(AbstractProfiler pProfiler);

        /// <summary>
        /// Same signature as IPerson.HandleRotarySW, taking a PenType from Win32Interop.
        /// </summary>
        void HandleRotarySW(PenType penType);
    }
}
