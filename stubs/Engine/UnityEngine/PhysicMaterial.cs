// Stand-in for UnityEngine.PhysicMaterial (friction and bounce of a Collider; no physics runs).
namespace UnityEngine
{
	public class PhysicMaterial : Object
	{
		public PhysicMaterial() { }
		public PhysicMaterial(string name) { this.name = name; }
	}
}
