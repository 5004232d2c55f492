/*
 * One key string, scoped to M2 like the other format-specific key classes.
 */
using System.Collections.Generic;

namespace EldeVel.DocumentLoadSave.M2
{
	internal static class ArrayListConsts
	{
		public const string Queue = "Queue";
	}
}
