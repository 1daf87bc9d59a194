// Stand-in for UnityEngine.GUI (the immediate-mode GUI; nothing is drawn, the changed flag is kept).
namespace UnityEngine
{
	public static class GUI
	{
		public static bool changed { get; set; }
	}
}
