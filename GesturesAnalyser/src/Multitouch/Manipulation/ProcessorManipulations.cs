/*
 * Bit flags that select which manipulations a processor handles. Values combine with bitwise OR,
 * so ALL, 15, is the union of both translations, scale and rotation.
 */
using System;

namespace GesturesAnalyser.Multitouch.Manipulation
{
	[Flags]
	public enum ProcessorManipulations
	{
		/// <summary>
		/// No manipulations
		/// </summary>
		NONE = 0,

		/// <summary>
		/// Translation on x-axis
		/// </summary>
		TRANSLATE_X = 1,

		/// <summary>
		/// Translation on y-axis
		/// </summary>
		TRANSLATE_Y = 2,

		/// <summary>
		/// Scaling
		/// </summary>
		SCALE = 4,

		/// <summary>
		/// Rotation
		/// </summary>
		ROTATE = 8,

		/// <summary>
		/// All manipulations
		/// </summary>
		ALL = 15
	}

}
