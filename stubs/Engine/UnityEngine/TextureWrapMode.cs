// Stand-in for UnityEngine.TextureWrapMode (texture addressing, with Unity's values).
namespace UnityEngine
{
	public enum TextureWrapMode
	{
		Repeat = 0,
		Clamp = 1,
	}
}
