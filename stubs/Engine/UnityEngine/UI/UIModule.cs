// Stand-in for the namespace UnityEngine.UI (uGUI). Three game files name it in a using directive and use none
// of its types, so it holds only this internal marker, which keeps the namespace present without adding names.
namespace UnityEngine.UI
{
	internal static class UIModule
	{
	}
}
