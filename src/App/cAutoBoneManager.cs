using System.Collections.Generic;
using UnityEngine;
using Samurai.ThreeD;

namespace Samurai.App
{
	/// <summary>
	/// Swaying bones (hair, cloth) under the bone this sits on: the child bones lag behind the
	/// movement of this bone and lean with a wind source, springing back to their rest pose.
	/// Reset snaps them to the rest pose; Stop pauses the sway (e.g. during a cut-in).
	/// </summary>
	[AddComponentMenu("Samurai/3D/Auto Bone Manager")]
	public class cAutoBoneManager : aMb
	{
		/// <summary>How fast a bone returns to its rest pose.</summary>
		[SerializeField]
		private float m_Stiffness = 8.0f;
		/// <summary>How much the lag is damped each second.</summary>
		[SerializeField]
		private float m_Damping = 4.0f;
		/// <summary>Lean in degrees per unit of movement or wind.</summary>
		[SerializeField]
		private float m_Weight = 10.0f;
		/// <summary>Largest lean in degrees.</summary>
		[SerializeField]
		private float m_MaxAngle = 30.0f;

		private class cBone
		{
			public Transform	Transform;
			public Quaternion	Rest;
		}

		private List<cBone>			m_Bones = new List<cBone>();
		private Vector3				m_PrevPosition;
		private Vector3				m_Offset;
		private Vector3				m_Velocity;
		private bool				m_Stop;
		private cAutoBoneWindSource	m_WindSource;

		/// <summary>Pauses the sway, keeping the current pose.</summary>
		public bool Stop
		{
			get { return m_Stop; }
			set { m_Stop = value; }
		}

		/// <summary>Wind that leans the bones (null for none).</summary>
		public cAutoBoneWindSource WindSource
		{
			get { return m_WindSource; }
			set { m_WindSource = value; }
		}

		void Awake()
		{
			m_Bones.Clear();
			Collect( transform );
			m_PrevPosition = transform.position;
		}

		private void Collect( Transform parent )
		{
			for( int i = 0; i < parent.childCount; i++ ) {
				Transform child = parent.GetChild( i );
				cBone bone = new cBone();
				bone.Transform = child;
				bone.Rest = child.localRotation;
				m_Bones.Add( bone );
				Collect( child );
			}
		}

		/// <summary>Snaps the bones to the rest pose and forgets the movement so far.</summary>
		public void Reset()
		{
			m_Offset = Vector3.zero;
			m_Velocity = Vector3.zero;
			m_PrevPosition = transform.position;
			foreach( cBone bone in m_Bones ) {
				if( bone.Transform != null ) {
					bone.Transform.localRotation = bone.Rest;
				}
			}
		}

		void LateUpdate()
		{
			if( m_Stop ) {
				m_PrevPosition = transform.position;
				return;
			}
			float dt = Time.deltaTime;
			if( dt <= 0.0f ) {
				return;
			}
			// The bones lag against the movement of this bone and lean with the wind.
			Vector3 moved = transform.position - m_PrevPosition;
			m_PrevPosition = transform.position;
			Vector3 force = -moved / dt;
			if( m_WindSource != null ) {
				force += m_WindSource.Force;
			}
			m_Velocity += ( force - m_Offset * m_Stiffness ) * dt;
			m_Velocity -= m_Velocity * Mathf.Min( 1.0f, m_Damping * dt );
			m_Offset += m_Velocity * dt;

			Vector3 local = transform.InverseTransformDirection( m_Offset );
			float x = Mathf.Clamp( local.z * m_Weight, -m_MaxAngle, m_MaxAngle );
			float z = Mathf.Clamp( -local.x * m_Weight, -m_MaxAngle, m_MaxAngle );
			Quaternion lean = Quaternion.Euler( x, 0.0f, z );
			foreach( cBone bone in m_Bones ) {
				if( bone.Transform != null ) {
					bone.Transform.localRotation = bone.Rest * lean;
				}
			}
		}
	}
}
