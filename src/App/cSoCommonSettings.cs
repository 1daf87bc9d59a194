using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Samurai.App
{
	/// <summary>
	/// Shared settings asset of a screen: the particle prefabs it reserves, instantiated by name
	/// in a UI layer (InstantiateReservedParticleUI). Initialize before use, Uninitialize after.
	/// </summary>
	public class cSoCommonSettings : ScriptableObject
	{
		/// <summary>
		/// The reserved particle prefabs (looked up by their names).
		/// </summary>
		public GameObject[] m_ReservedParticles = new GameObject[0];

		private Dictionary<string, GameObject> m_Particles;

		public bool IsInitialize
		{
			get { return m_Particles != null; }
		}

		public IEnumerator Initialize()
		{
			m_Particles = new Dictionary<string, GameObject>();
			if (m_ReservedParticles != null)
			{
				foreach (GameObject prefab in m_ReservedParticles)
				{
					if (prefab != null)
					{
						m_Particles[prefab.name] = prefab;
					}
				}
			}
			yield break;
		}

		public void Uninitialize()
		{
			m_Particles = null;
		}

		/// <summary>
		/// Instantiates the reserved particle at (x, y) in the camera's layer: a screen position
		/// put on the layer's plane, or a world position when worldPosition.
		/// Null when the particle is not reserved.
		/// </summary>
		public cMbParticleController InstantiateReservedParticleUI(string name, float x, float y, Camera cam, bool worldPosition = false)
		{
			if (m_Particles == null || string.IsNullOrEmpty(name))
			{
				return null;
			}
			GameObject prefab;
			if (!m_Particles.TryGetValue(name, out prefab) || prefab == null)
			{
				return null;
			}
			GameObject go = (GameObject)Object.Instantiate(prefab);
			go.name = prefab.name;
			Vector3 pos = new Vector3(x, y, 0.0f);
			if (cam != null)
			{
				CSTransform.SetParentNoChangeLocalTransform(go, cam.transform.parent != null ? cam.transform.parent.gameObject : cam.gameObject, true);
				if (!worldPosition)
				{
					pos = cam.ScreenToWorldPoint(new Vector3(x, y, cam.nearClipPlane));
					pos.z = 0.0f;
				}
			}
			go.transform.position = pos;
			cMbParticleController particle = go.GetComponent<cMbParticleController>();
			if (particle == null)
			{
				particle = go.AddComponent<cMbParticleController>();
			}
			return particle;
		}
	}
}
