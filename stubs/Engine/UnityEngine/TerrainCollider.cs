// Stand-in for UnityEngine.TerrainCollider (a Collider for terrain; the type is only held).
namespace UnityEngine
{
	public class TerrainCollider : Collider
	{
	}
}
