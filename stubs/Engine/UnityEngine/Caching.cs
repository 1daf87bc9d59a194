// Stands in for UnityEngine.Caching: the cache of downloaded asset bundles. The stand-in caches nothing.
namespace UnityEngine
{
	public static class Caching
	{
		public static long maximumAvailableDiskSpace { get; set; } = long.MaxValue;

		public static bool CleanCache() { return true; }

		public static bool IsVersionCached(string url, int version) { return false; }
	}
}
