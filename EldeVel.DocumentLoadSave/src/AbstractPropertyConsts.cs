/*
 * Three string keys for a property entry, each value equal to its field name.
 */
namespace EldeVel.DocumentLoadSave
{
	internal static class AbstractPropertyConsts
	{
		public const string Type = "Type";
		public const string Value = "Value";
		public const string Variable = "Variable";
	}
}
