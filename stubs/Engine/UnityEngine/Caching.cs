// Stands in for UnityEngine.Caching: the cache of downloaded asset bundles. The stand-in caches nothing.
namespace UnityEngine
{
	public static class Caching
	{
		public static long maximumAvailableDiskSpace { get; set; } = long.MaxValue;
		public static int expirationDelay { get; set; } = 150 * 24 * 60 * 60;
		public static long spaceOccupied { get { return 0; } }
		public static bool ready { get { return true; } }
		public static bool enabled { get; set; } = true;

		public static bool CleanCache() { return true; }

		public static bool IsVersionCached(string url, int version) { return false; }
	}
}
