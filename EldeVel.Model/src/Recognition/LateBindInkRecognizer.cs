using System.Drawing;
using System.Collections;
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using EldeVel.Utility;
using EldeVel.Model.Abstractions;
namespace EldeVel.Model.Recognition
{
	/// <summary>
	/// This class do recognition on core Strokes of the OWPs (see the description of OWP) under using
	/// reflection, so the ink assembly is only used if it is installed on the machine.
	/// </summary>
	public class LateBindInkRecognizer : Recognizer
	{
		/// <summary>
		/// The types are resolved once through reflection and shared by all instances; they stay
		/// null when the ink assembly cannot be loaded.
		/// </summary>
		static private System.Type _RecognizerType = null;
		static private System.Type _RecognizersType = null;
		static private System.Type _RecognizerContextType = null;
		static private System.Type _RecognitionResultType = null;
		static private System.Type _InkType = null;
		static private System.Type _StrokesType = null;
		static private System.Type _AlternatesType = null;

		/// <summary>
		/// This function recognizes the core Strokes of an object with properties
		/// </summary>
		/// <remarks>
		/// If <code>nAlternativesRequest</code> is one, only the best alternate is retrieved and stored in the
		/// result <code>string[]</code> array.<br/>
		/// If the value is greater than one, the specific amount of alternates string representation
		/// is returned in the result <code>string[]</code>, depending of the currently used
		/// <code>Recognizer</code>.
		/// </remarks>
		/// <param name="owp">The OWP to recognize.</param>
		/// <param name="nLCID">The LCID (international ID) of the language.</param>
		/// <param name="nAlternativesRequest">Specific amount of alternative string request.</param>
		/// <returns>Requested alternatives of the recognized OWP.</returns>
		public override string[] RecognizeOWP(ObjectWithProperties owp, int nLCID, int nAlternativesRequest)
		{
			if (owp == null) throw new System.NullReferenceException();
			// Returns null, not an empty array, when no recognizer was found; callers must handle
			// both null and the recognition failures below.
			if (Enabled == false) return null;
			ArrayList sl = GetStrokesFromOWP(owp);						// Get the Strokes of the OWP
			object recoContext = PutStrokesToContext(sl, nLCID);		// store the points in an Strokes var in a RecognizerContext
			if (recoContext == null) return null;						//		using an Ink object
			string[] s = null;
			try
			{
				object[] param = new object[1];
				object[] param2 = new object[2];
				object[] param3 = new object[3];
				object recognitionResult = _RecognizerContextType.InvokeMember(
					"Recognize", BindingFlags.InvokeMethod, Type.DefaultBinder, 
					recoContext, param);											// Rekognize the PO Strokes

				// A request of 0 or less falls through both branches and returns null.
				if (nAlternativesRequest == 1)
				{
					s = new string[1];
					s[0] = (string)_RecognitionResultType.InvokeMember(
						"TopString", BindingFlags.GetProperty, Type.DefaultBinder, 
						recognitionResult, null);							// Retrieve the one and the only alternative
				}
				else if (nAlternativesRequest > 1)
				{
					// Arguments for GetAlternatesFromSelection: start 0 and length -1 select all
					// strokes, and the third caps the number of alternates. The actual count may
					// be lower, so the array is sized from Count.
					param3[0] = 0;
					param3[1] = -1;
					param3[2] = nAlternativesRequest;
					object alternates = _RecognitionResultType.InvokeMember(
						"GetAlternatesFromSelection", BindingFlags.InvokeMethod, Type.DefaultBinder,
						recognitionResult, param3);							// Retrieve the more alternatives
					int nCount = (int)_AlternatesType.InvokeMember(
						"Count", BindingFlags.GetProperty, Type.DefaultBinder, alternates, null);
					s = new string[nCount];
					object[] o = new object[nCount];
					// CopyTo fills the supplied object array starting at index 0.
					param2[0] = o;
					param2[1] = 0;
					_AlternatesType.InvokeMember(
						"CopyTo", BindingFlags.InvokeMethod, Type.DefaultBinder, 
						alternates, param2);
					for (int i = 0; i < nCount; i++)							// Copy all alternatives into
					{															//		the result string[] array
						s[i] = o[i].ToString();
					}
				}
			}
			catch (Exception e)
			{
				ExceptionService.Instance.HandleException("TODO: change message here", e);
				return null;
			}
			finally
			{
				DisposeContext(recoContext);
			}
			return s;
		}


		/// <summary>
		/// Indicates whether the ink assembly has been loaded.
		/// </summary>
		public static bool InkAssemblyAvailable
		{
			get { return _inkAssembly != null; }
		}

		/// <summary>
		/// Kept out of line so a failed assembly load raises inside this method's try/catch rather
		/// than in the caller.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static Assembly LoadInkAssemblyInternal()
		{
			Assembly assembly;
			try
			{
				// The exact version is tried first; if no assembly is returned, any version is
				// accepted, but a version below the required one is rejected.
				try
				{
					assembly = Assembly.Load("Microsoft.Ink, Version=1.7.2600.2180, Culture=neutral, PublicKeyToken=31bf3856ad364e35");
				}
				catch (Exception)
				{
					assembly = null;
				}
				if (assembly == null)
				{
					assembly = Assembly.Load("Microsoft.Ink, PublicKeyToken=31bf3856ad364e35");
					if ((assembly != null) && assembly.GetName().Version < new Version("1.7.2600.2180"))
					{
						assembly = null;
					}
				}
			}
			catch (Exception)
			{
				// Any load failure means ink is unavailable; the recognizer then stays disabled
				// instead of throwing.
				return null;
			}
			return assembly;
		}

		private static Assembly _inkAssembly = null;



		/// <summary>
		/// Object initializer, finds Microsoft Windows XP Tablet PC Edition 
		/// based InkRecognitionService installed on machine dynamically by checking
		/// global assembly cache.
		/// </summary>
		public LateBindInkRecognizer()
		{
			// Written to a static field, so every instance constructed reloads it and overwrites
			// the value seen by the others.
			_inkAssembly = LoadInkAssemblyInternal();

			if (InkAssemblyAvailable == true)
			{
				GetTypes();
				try
				{
					object alRecognizers = ConstructObject(_RecognizersType);	// Get all recognizers installed
					int nRecoCount =
						(int)_RecognizersType.InvokeMember("Count",
							BindingFlags.GetProperty, Type.DefaultBinder, alRecognizers, null);
					// With only one installed recognizer the culture list stays empty and the
					// recognizer stays disabled.
					if (nRecoCount > 1)
					{
						IEnumerator enumerator =
							(IEnumerator)_RecognizersType.InvokeMember("GetEnumerator",
								BindingFlags.InvokeMethod, Type.DefaultBinder, alRecognizers, null);
						while (enumerator.MoveNext() == true)
						{									// Check the old recognizer
							object nextRecognizer = null;
							String strName = "";
							try
							{
								nextRecognizer = enumerator.Current;
								// Recognizers that cannot create a context are skipped here,
								// before any culture is built for them.
								((IDisposable)_RecognizerType.InvokeMember("CreateRecognizerContext",
									BindingFlags.InvokeMethod, Type.DefaultBinder, nextRecognizer, null)).Dispose();
								strName = (string)_RecognizerType.InvokeMember("Name",
									BindingFlags.GetProperty, Type.DefaultBinder, nextRecognizer, null);
							}
							catch (Exception e)
							{
								ExceptionService.Instance.HandleException("TODO: change message here", e);
								continue;							// If the context cannot be created skip subsequential lines
							}
							RecognitionCulture rc = CreateRecognitionCulture(strName, nextRecognizer);	// Create RecognitionCulture object
							// Duplicates are skipped using RecognitionCulture's own equality.
							if ((rc != null) && (!_alRecognitionCultures.Contains(rc)))
							{							// If a valid RecognitionCulture object was created put it into
								_alRecognitionCultures.Add(rc);		//		the list, if it has not yet been done
							}
						}
						if (_alRecognitionCultures.Count > 0)
						{
							_bEnabled = true;
							// Sorting uses RecognitionCulture's own ordering, so cultures need to
							// be comparable.
							_alRecognitionCultures.Sort();
						}
					}
				}
				catch (Exception e)
				{
					ExceptionService.Instance.HandleException("TODO: change message here", e);
				}
			}
		}


		/// <summary>
		/// Creates a RecognitionCulture for the given recognizer
		/// using the first of its languages.
		/// </summary>
		/// <param name="strRecognizerName">The recognizer's name.</param>
		/// <param name="nextRecognizer">The recognizer to check the Languages for.</param>
		/// <returns>The RecognitionCulture, or null if the recognizer has no languages.</returns>
		private RecognitionCulture CreateRecognitionCulture(string strRecognizerName, object nextRecognizer)
		{
			RecognitionCulture rc = null;
			short[] languages = (short[])_RecognizerType.InvokeMember("Languages", 
									BindingFlags.GetProperty, Type.DefaultBinder, nextRecognizer, null);
			// Only the first language is used; recognizers with no languages produce no culture.
			if (languages.Length > 0)								// If there are some languages
			{														// Use only the first one
				rc = new RecognitionCulture(
					languages[0], strRecognizerName, nextRecognizer);
			}
			return rc;
		}


		/// <summary>
		/// Because the Types are serialized in the dlls,
		/// the Types have to be dynamically received from
		/// the assembly.
		/// A precondition for this call is, that
		/// _inkAssembly has been set correctly, so
		/// check for that.
		/// </summary>
		private static void GetTypes()
		{
			if (_inkAssembly != null)
			{
				_RecognizerType = _inkAssembly.GetType("Microsoft.Ink.Recognizer");
				_RecognizersType = _inkAssembly.GetType("Microsoft.Ink.Recognizers");
				_RecognizerContextType = _inkAssembly.GetType("Microsoft.Ink.RecognizerContext");
				_RecognitionResultType = _inkAssembly.GetType("Microsoft.Ink.RecognitionResult");
				_InkType = _inkAssembly.GetType("Microsoft.Ink.Ink");
				_StrokesType = _inkAssembly.GetType("Microsoft.Ink.Strokes");
				_AlternatesType = _inkAssembly.GetType("Microsoft.Ink.RecognitionAlternates");
			}
		}

		/// <summary>
		/// Put Strokes into a RecognizerContext and prepare it for
		/// future rekognition.
		/// </summary>
		/// <param name="alStrokeList">Contains the points of all Strokes.</param>
		/// <param name="nLCID">LCID of the preferred recognition's Language.</param>
		private object PutStrokesToContext(ArrayList alStrokeList, int nLCID)
		{
			if (alStrokeList == null) throw new NullReferenceException();
			object recoContext = null;
			try
			{
				object[] param = new object[1];
				object ink = ConstructObject(_InkType);								// Create a necessary Stroke object
				object strokes = _InkType.InvokeMember("CreateStrokes",
					BindingFlags.InvokeMethod, Type.DefaultBinder, ink, null);
				foreach (ArrayList al in alStrokeList)								// For all Strokes
				{
					// Each entry must be an ArrayList of Point, giving one stroke.
					param[0] = (Point[])al.ToArray(typeof(Point));					// Get it's points and
					object strk = _InkType.InvokeMember("CreateStroke",				// create a Stoke object
						BindingFlags.InvokeMethod, Type.DefaultBinder, ink, param);
					param[0] = strk;
					_StrokesType.InvokeMember("Add",
						BindingFlags.InvokeMethod, Type.DefaultBinder, strokes, param);	// put the Stroke object into the Strokes
				}
				recoContext = GetRecoContext(nLCID);								// Get the suitable RecoContext
				param[0] = strokes;
				// Assigning Strokes to the context is the step that makes the ink visible to
				// Recognize.
				_RecognizerContextType.InvokeMember("Strokes",						// Put the points into the Context
						BindingFlags.SetProperty, Type.DefaultBinder, recoContext, param);
			}
			catch (Exception e)
			{
				ExceptionService.Instance.HandleException("TODO: change message here", e);
				return null;
			}
			return recoContext;
		}


		/// <summary>
		/// Creates a recognizer context using the recognizer of the
		/// RecognitionCulture with the given LCID.
		/// </summary>
		/// <param name="nLCID">LCID of the preferred recognition's Language.</param>
		private object GetRecoContext(int nLCID)
		{
			object conext = null;

			int nIndex = 0;									// Search for a RecognitionCulture with suitable LCID
			while (((RecognitionCulture)_alRecognitionCultures[nIndex++]).LCID != nLCID) ;

			try
			{
				if (((RecognitionCulture)_alRecognitionCultures[nIndex-1]).LCID == nLCID)	// If there is, create a context using
				{															// Recognizer set in the RecognitionCulture object
					conext = _RecognizerType.InvokeMember("CreateRecognizerContext",
						BindingFlags.InvokeMethod, Type.DefaultBinder,
						((RecognitionCulture)_alRecognitionCultures[nIndex-1]).Recognizer, null);
				}
			}
			catch (Exception e)
			{
				ExceptionService.Instance.HandleException("TODO: change message here", e);
				return null;
			}
			return conext;
		}


		private static object ConstructObject(Type t)
		{
			// The type must have a public parameterless constructor.
			System.Reflection.ConstructorInfo matchingConstructor = t.GetConstructor(new Type[0]);
			object obj = matchingConstructor.Invoke(new object[0]);
			return obj;
		}

		private static void DisposeContext(object recoContext)
		{
			object strokes = _RecognizerContextType.InvokeMember("Strokes",
				BindingFlags.GetProperty, Type.DefaultBinder, recoContext, null);
			IDisposable ink = (strokes == null) ? null : _StrokesType.InvokeMember("Ink",
				BindingFlags.GetProperty, Type.DefaultBinder, strokes, null) as IDisposable;
			((IDisposable)recoContext).Dispose();
			if (ink != null) ink.Dispose();
		}
	}
}
