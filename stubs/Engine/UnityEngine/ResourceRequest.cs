// Stands in for UnityEngine.ResourceRequest: the result of Resources.LoadAsync (the asset, once isDone).
namespace UnityEngine
{
	public class ResourceRequest : AsyncOperation
	{
		internal Object m_Asset;

		internal ResourceRequest(Object asset)
		{
			m_Asset = asset;
			SetDone();
		}

		public Object asset { get { return m_Asset; } }
	}
}
