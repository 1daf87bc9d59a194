/*
 * Stretches a chain between two joints. BindJoint stores the joints and the actors and fits the
 * chain once. LateUpdate refits it every frame, after animation has moved the joints. Each fit
 * places the object at the root joint, aims its forward axis at the tip, and sets its local Z
 * scale to the distance divided by m_BaseLength.
 */
using UnityEngine;

namespace Samurai.App.Battle
{
	/// <summary>
	/// 2体の敵をつなぐ鎖. 根元の継ぎ目に置き、先端の継ぎ目の方へ向けて長さを合わせる.
	/// </summary>
	public class cMbActorKusari : aMb
	{
		private cMbActorKusariJoint m_Root;
		private cMbActorKusariJoint m_Tip;
		private aMbActorControllerCommonBattle m_RootActor;
		private aMbActorControllerCommonBattle m_TipActor;
		private float m_BaseLength = 1.0f;

		public void BindJoint( cMbActorKusariJoint root, cMbActorKusariJoint tip, aMbActorControllerCommonBattle rootActor, aMbActorControllerCommonBattle tipActor )
		{
			m_Root = root;
			m_Tip = tip;
			m_RootActor = rootActor;
			m_TipActor = tipActor;
			resetPosition();
		}

		/// <summary>
		/// 鎖を今の両端に合わせる.
		/// </summary>
		public void resetPosition()
		{
			// Until BindJoint supplies both joints, the chain is left where it is.
			if ( m_Root == null || m_Tip == null )
			{
				return;
			}
			Vector3 from = m_Root.transform.position;
			Vector3 to = m_Tip.transform.position;
			transform.position = from;
			Vector3 dir = to - from;
			float length = dir.magnitude;
			// At shorter lengths the direction is too small to aim along, so the previous rotation
			// is kept while the Z scale drops toward zero.
			if ( length > 0.0001f )
			{
				transform.rotation = Quaternion.LookRotation( dir );
			}
			Vector3 s = transform.localScale;
			// Example: joints 3 units apart with base length 1 give a Z scale of 3; X and Y keep
			// their values.
			transform.localScale = new Vector3( s.x, s.y, length / m_BaseLength );
		}

		void LateUpdate()
		{
			resetPosition();
		}

		public aMbActorControllerCommonBattle RootActor { get { return m_RootActor; } }
		public aMbActorControllerCommonBattle TipActor { get { return m_TipActor; } }
	}
}
