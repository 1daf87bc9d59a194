// Stand-in for UnityEngine.Mesh (geometry; nothing is drawn, the type is only held).
namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		public Mesh() { }
	}
}
