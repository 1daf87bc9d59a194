// Stand-in for UnityEngine.RenderSettings (the scene's lighting settings; kept, nothing is drawn).
namespace UnityEngine
{
	public static class RenderSettings
	{
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
		public static bool fog { get; set; }
		public static Color fogColor { get; set; } = Color.gray;
	}
}
