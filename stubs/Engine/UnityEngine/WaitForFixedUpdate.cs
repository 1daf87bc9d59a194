// Stands in for UnityEngine.WaitForFixedUpdate: resumes the coroutine after the next FixedUpdate.
namespace UnityEngine
{
	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}
}
