// Stands in for UnityEngine.YieldInstruction: the base of the engine's waits a coroutine can yield.
namespace UnityEngine
{
	public class YieldInstruction
	{
	}
}
