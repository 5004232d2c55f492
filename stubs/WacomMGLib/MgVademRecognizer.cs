// Stand-in for the Wacom/Vadem handwriting recognizer (WacomMGLib), which does not exist here.
// It reports no languages, so the model's VademRecognizer stays disabled, and it reads no strokes.
using System.Collections;

namespace WacomMGLib
{
    public class MgVademRecognizer
    {
        public int[] GetLanguages()
        {
            return new int[0];
        }

        public string GetLanguageName(ushort language)
        {
            return string.Empty;
        }

        public string[] RecognizeStrokes(ArrayList strokes, ushort language, int alternatives)
        {
            return null;
        }
    }
}
