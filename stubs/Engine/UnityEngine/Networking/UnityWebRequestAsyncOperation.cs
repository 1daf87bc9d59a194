// Stands in for UnityEngine.Networking.UnityWebRequestAsyncOperation: what SendWebRequest returns; a coroutine can yield it.
namespace UnityEngine.Networking
{
	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }

		public UnityWebRequest webRequest { get; private set; }

		internal override bool CheckDone() { return webRequest.isDone; }
	}
}
