/*
 * A single key string whose value equals its field name.
 */
using System;

namespace EldeVel.DocumentLoadSave
{
	internal static class WrapperConsts
	{
		public const string Object = "Object";
	}
}
