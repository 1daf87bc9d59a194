// Stand-in for UnityEngine.CanvasRenderer (draws a UI element of a uGUI canvas; nothing is drawn).
namespace UnityEngine
{
	public sealed class CanvasRenderer : Component
	{
	}
}
