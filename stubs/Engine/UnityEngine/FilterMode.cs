// Stand-in for UnityEngine.FilterMode (texture sampling, with Unity's values).
namespace UnityEngine
{
	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1,
		Trilinear = 2,
	}
}
