// Stands in for UnityEngine.Networking.UploadHandlerRaw: a body of raw bytes.
namespace UnityEngine.Networking
{
	public sealed class UploadHandlerRaw : UploadHandler
	{
		public UploadHandlerRaw(byte[] data) { m_Data = data; }
	}
}
