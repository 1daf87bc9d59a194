// Stand-in for UnityEngine.LogType (the kind of a log message, with Unity's values).
namespace UnityEngine
{
	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4,
	}
}
