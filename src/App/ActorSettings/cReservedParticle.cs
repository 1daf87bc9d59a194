using System;
using UnityEngine;

namespace Samurai.App.ActorSettings
{
	/// <summary>
	/// A particle an actor (or a field, or a demo) reserves under a label: the prefab, the node it
	/// comes out of and whether it is made when the actor starts. With m_AttachRotation it is put
	/// under the node and turns with it; otherwise the actor moves it to the node's position each
	/// frame.
	/// </summary>
	[Serializable]
	public class cReservedParticle
	{
		/// <summary>
		/// The layer a reserved particle is drawn on: the owner's layer (Follow) or a fixed 3D layer.
		/// </summary>
		public enum eLayerParticle
		{
			Follow = 0,
			Action3D,
			Action3D2nd,
		}

		public string m_Label = string.Empty;
		public GameObject m_ParticlePrefab;
		public Transform m_Node;
		public bool m_OnAwake;
		public bool m_AttachRotation = true;

		public cReservedParticle()
		{
		}

		/// <summary>
		/// A copy of src that comes out of node.
		/// </summary>
		public cReservedParticle(cReservedParticle src, Transform node)
		{
			m_Label = src.m_Label;
			m_ParticlePrefab = src.m_ParticlePrefab;
			m_OnAwake = src.m_OnAwake;
			m_AttachRotation = src.m_AttachRotation;
			m_Node = node;
		}

		public string Label { get { return m_Label; } set { m_Label = value; } }
		public GameObject ParticlePrefab { get { return m_ParticlePrefab; } set { m_ParticlePrefab = value; } }
		public Transform Node { get { return m_Node; } set { m_Node = value; } }
		public bool OnAwake { get { return m_OnAwake; } set { m_OnAwake = value; } }

		/// <summary>
		/// Makes the particle. transform is the node it follows (the reserved node, or owner when
		/// there is none); layerRoot gives the layer for Follow.
		/// </summary>
		public void InstantiateReservedParticle(GameObject owner, out Transform transform, out cMbParticleController controller, GameObject layerRoot, eLayerParticle layer)
		{
			transform = (m_Node != null) ? m_Node : owner.transform;

			GameObject go = (m_ParticlePrefab != null) ? (GameObject)UnityEngine.Object.Instantiate(m_ParticlePrefab) : new GameObject(m_Label);
			go.name = (m_ParticlePrefab != null) ? m_ParticlePrefab.name : m_Label;

			controller = go.GetComponent<cMbParticleController>();
			if (controller == null)
			{
				controller = go.AddComponent<cMbParticleController>();
			}
			controller.ParentAttachRotation = m_AttachRotation;

			if (m_AttachRotation)
			{
				CSTransform.SetParentAndResetTransform(go, transform.gameObject);
			}
			else
			{
				go.transform.position = transform.position;
			}

			switch (layer)
			{
			case eLayerParticle.Action3D:
				CSTransform.ChangeLayerWithChildren(go, eLayer.Action3D);
				break;
			case eLayerParticle.Action3D2nd:
				CSTransform.ChangeLayerWithChildren(go, eLayer.Action3D2nd);
				break;
			default:
				if (layerRoot != null)
				{
					CSTransform.ChangeLayerWithChildren(go, layerRoot.layer);
				}
				break;
			}
		}
	}
}
