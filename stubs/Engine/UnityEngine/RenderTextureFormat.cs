// Stand-in for UnityEngine.RenderTextureFormat (pixel formats of a RenderTexture, with Unity's values).
namespace UnityEngine
{
	public enum RenderTextureFormat
	{
		ARGB32 = 0,
		Depth = 1,
		ARGBHalf = 2,
		RGB565 = 4,
		ARGB4444 = 5,
		Default = 7,
	}
}
