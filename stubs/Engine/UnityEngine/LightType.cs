// Stand-in for UnityEngine.LightType (the kind of a Light, with Unity's values).
namespace UnityEngine
{
	public enum LightType
	{
		Spot = 0,
		Directional = 1,
		Point = 2,
		Area = 3,
	}
}
