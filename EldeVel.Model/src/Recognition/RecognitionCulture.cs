using System;
using System.Globalization;

namespace EldeVel.Model.Recognition
{
  // Summary:
  //     Specifies information about a culture, as well as the culture's Microsoft
  //     Windows and ISO language name the culture is associated with, and the recognizer
  //     name of the recognition engine the culture is assigned to. This class inherits
  //     from System.Globalization.CultureInfo.
  public class RecognitionCulture : CultureInfo, IComparable
  {
    #region Fields
    private string _strRecognizerName;

    private object _Recognizer;
    #endregion

    #region Initialization
    /// <summary>
    /// The culture is built with user overrides turned off (false), so names and data do not depend
    /// on the user's regional settings.
    /// </summary>
    public RecognitionCulture(int lcid, string strRecognizerName, object Recognizer)
      : base(lcid, false)
    {
      _strRecognizerName = strRecognizerName;

      _Recognizer = Recognizer;
    }
    #endregion

    #region Properties
    public string RecognizerName
    {
      get
      {
        return _strRecognizerName;
      }
    }

    public object Recognizer
    {
      get
      {
        return _Recognizer;
      }
    }
    #endregion

    #region Implementation of IComparable
    /// <summary>
    /// Sort order: the current culture's LCID first, then LCID 1033, then the rest by display name.
    /// For example with current culture 1031, the order is 1031, 1033, then alphabetical.
    /// </summary>
    public int CompareTo(object obj)
    {
      if (obj is RecognitionCulture)
      {
        RecognitionCulture ci = (RecognitionCulture)obj;
        int DefaultLCID = 1033; // American English
        int LocalRecognizerLCID = CultureInfo.CurrentCulture.LCID;
        if (this.LCID == ci.LCID)
          return 0;             // Cultures are equal
        else if (this.LCID == LocalRecognizerLCID)
          return -1;            // This is first
        else if (ci.LCID == LocalRecognizerLCID)
          return 1;             // obj comes first
        else if ((this.LCID == DefaultLCID) && (ci.LCID != LocalRecognizerLCID))
          return -1;            // This is second
        else if ((ci.LCID == DefaultLCID) && (this.LCID != LocalRecognizerLCID))
          return 1;             // obj comes second
        else                    // Alphabetical
          return (this.DisplayName.CompareTo(ci.DisplayName));
      }
      else
      {
        // Comparing with any other type, including null, throws.
        throw (new System.ArgumentException("object is not a RecognitionCulture"));
      }
    }
    #endregion
  }
}
