/*
 * Maps a LocaleStringName value to the text in the static Locale field of the same name.
 * Reflection runs once per value, and the field handle is cached in a static dictionary so later
 * lookups skip the name search.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using EldeVel.Localization;

namespace EldeVel.Utility
{
	public class LocaleStringConverter
	{
		public static string GetString(LocaleStringName pLocaleStringName)
		{
			string value = null;
			FieldInfo field = null;
			RuntimeFieldHandle handle;
			if (fields.TryGetValue(pLocaleStringName, out handle))
			{
				field = FieldInfo.GetFieldFromHandle(handle);
			}
			else
			{
				// A value not defined in the enum has no name, and then null is returned.
				string fieldName = Enum.GetName(typeof(LocaleStringName), pLocaleStringName);

				if (fieldName != null)
				{
					field = typeof(Locale).
									GetField(fieldName, BindingFlags.Static | 
                                                        BindingFlags.DeclaredOnly |
                                                        BindingFlags.Public | BindingFlags.NonPublic);
					// Only a found name is cached, keyed by enum value.
					fields.Add(pLocaleStringName, field.FieldHandle);
				}
			}

			if (field != null)
			{
                // Static field, so no instance is passed; a non-string value yields null.
                value = field.GetValue(null) as string;
			}

			return value;
		}
		private static readonly Dictionary<LocaleStringName, RuntimeFieldHandle> fields = new Dictionary<LocaleStringName, RuntimeFieldHandle>();
	}    // Class LocaleStringConverter
}
