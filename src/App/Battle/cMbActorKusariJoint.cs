/*
 * Marker on an actor that names one end of a chain by type and label. The collider list starts
 * empty and the property returns that same list object, so other code fills it in place.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Samurai.App.Battle
{
	/// <summary>
	/// 鎖 (cMbActorKusari) の端を付ける場所. 同じラベルの根元 (Root) と先端 (Tip) を鎖がつなぐ.
	/// Collider は鎖が当たる持ち主の当たり.
	/// </summary>
	public class cMbActorKusariJoint : aMb
	{
		public enum eJointType
		{
			Root,
			Tip,
		}

		public eJointType m_JointType = eJointType.Root;
		public string m_JointLabel = string.Empty;

		private List<cMbActorKusariCollider> m_Collider = new List<cMbActorKusariCollider>();

		public eJointType JointType { get { return m_JointType; } }
		public string JointLabel { get { return m_JointLabel; } }
		public List<cMbActorKusariCollider> Collider { get { return m_Collider; } }
	}
}
