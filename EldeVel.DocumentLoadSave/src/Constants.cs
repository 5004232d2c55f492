/*
 * Holds one numeric limit for the library.
 */
namespace EldeVel.DocumentLoadSave
{
	internal static class Constants
	{
		/// <summary>
		/// 1048576 is 1024 × 1024.
		/// </summary>
		public const int MAX_FILE_BUFFER_SIZE		= 1048576;
	}
}
