using UnityEngine;

namespace Samurai.App.Battle
{
	/// <summary>
	/// 鎖の当たり (球). 持ち主の継ぎ目 (cMbActorKusariJoint.Collider) に集められる.
	/// </summary>
	public class cMbActorKusariCollider : aMb
	{
		public float m_Radius = 0.5f;
	}
}
