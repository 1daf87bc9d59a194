// Stand-in for UnityEngine.WrapMode (how an AnimationCurve or Animation repeats outside its range, Unity's values).
namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8,
	}
}
