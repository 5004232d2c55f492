/*
 * Wraps the WacomMGLib Vadem handwriting engine as a Recognizer. The constructor asks the engine
 * for its language numbers and turns the ones named English or German into RecognitionCulture
 * entries keyed by LCID, storing the engine's number as the recognizer name. RecognizeOWP maps a
 * requested LCID back to that number and passes the object's strokes to the engine.
 */
using System;
using System.Collections;
using WacomMGLib;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;

namespace EldeVel.Model.Recognition
{
    public class VademRecognizer : Recognizer
    {
        #region "Private Members"

        private MgVademRecognizer _Recognizer = new MgVademRecognizer();
        #endregion

        #region "Constructor(s)"

        public VademRecognizer()
        {
            //Collect recognition languages
            int[] languages = _Recognizer.GetLanguages();

            // Enabled as soon as the engine reports any language, even one that the switch below
            // does not map.
            if (languages.Length > 0)
            {
                _bEnabled = true;
            }

            for (int i = 0; i < languages.Length; i++)
            {
                RecognitionCulture culture = null;

                switch (_Recognizer.GetLanguageName((ushort)languages[i]))
                {
                    case "English":
                        culture = new RecognitionCulture(1033, languages[i].ToString(), null); //en-US
                        break;

                    case "German":
                        culture = new RecognitionCulture(1031, languages[i].ToString(), null); //de-DE
                        break;

                    default:
                        break;
                }

                // A culture already in the list, as judged by Contains, is not added a second
                // time.
                if (culture != null && (!_alRecognitionCultures.Contains(culture)))
                {
                    _alRecognitionCultures.Add(culture);
                }
            }
        }

        #endregion

        #region "Public Method(s)"

        public override string[] RecognizeOWP(ObjectWithProperties owp, int nLCID, int nAlternativesRequest)
        {
            ArrayList strokes = GetStrokesFromOWP(owp);

            // Starts at 65535. A culture whose LCID matches replaces this with its stored engine
            // number, and when several match the last one wins, because the loop does not stop.
            // With no match, 65535 is what goes to the engine.
            ushort nRecognizerCulture = 65535;

            foreach (RecognitionCulture culture in _alRecognitionCultures)
            {
                if (culture.LCID == nLCID)
                {
                    nRecognizerCulture = ushort.Parse(culture.RecognizerName);
                }
            }
            return nRecognizerCulture >= 0 ? _Recognizer.RecognizeStrokes(strokes, nRecognizerCulture, nAlternativesRequest) : null;
        }

        #endregion
    }
}
