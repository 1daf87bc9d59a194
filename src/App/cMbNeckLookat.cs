using UnityEngine;

namespace Samurai.App
{
	/// <summary>
	/// Turns an actor's neck bone towards a target (the main camera when none is set), after the
	/// animation has posed it, limited to m_MaxAngle degrees from the pose.
	/// </summary>
	[AddComponentMenu("Samurai/Actor/Neck Lookat")]
	public class cMbNeckLookat : MonoBehaviour
	{
		public string m_NeckBoneName = "Bip001 Neck";
		public Transform m_Target;
		public float m_MaxAngle = 45.0f;

		private Transform m_Neck;
		private bool m_EnabledLookat = true;

		public bool EnabledLookat
		{
			get { return m_EnabledLookat; }
			set { m_EnabledLookat = value; }
		}

		void LateUpdate()
		{
			if (!m_EnabledLookat)
			{
				return;
			}
			if (m_Neck == null)
			{
				GameObject neck = CSTransform.SearchObjectFromName(gameObject, m_NeckBoneName);
				if (neck == null)
				{
					return;
				}
				m_Neck = neck.transform;
			}
			Transform target = m_Target;
			if (target == null)
			{
				Camera cam = Camera.main;
				if (cam == null)
				{
					return;
				}
				target = cam.transform;
			}
			Vector3 dir = target.position - m_Neck.position;
			if (dir.sqrMagnitude <= 0.0f)
			{
				return;
			}
			Quaternion look = Quaternion.LookRotation(dir);
			m_Neck.rotation = Quaternion.RotateTowards(m_Neck.rotation, look, m_MaxAngle);
		}
	}
}
