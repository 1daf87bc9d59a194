// Stand-in for the namespace UnityEngine.SocialPlatforms (Game Center / social API). One game file names it in a
// using directive and uses none of its types, so it holds only this internal marker, which keeps the namespace
// present without adding names.
namespace UnityEngine.SocialPlatforms
{
	internal static class SocialPlatformsModule
	{
	}
}
