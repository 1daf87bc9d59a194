// Stand-in for UnityEngine.AnimatorControllerParameterType (the type of an Animator parameter, Unity's values).
namespace UnityEngine
{
	public enum AnimatorControllerParameterType
	{
		Float = 1,
		Int = 3,
		Bool = 4,
		Trigger = 9,
	}
}
