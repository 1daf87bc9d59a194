// Stands in for UnityEngine.WaitForEndOfFrame: resumes the coroutine at the end of the frame, after LateUpdate.
namespace UnityEngine
{
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}
}
