using System;
using UnityEngine;

namespace Samurai.App.ActorSettings
{
	/// <summary>
	/// A renderer of an actor or field model under a label (shown or hidden by label). Its
	/// materials are instanced on first use (GetMaterial) and destroyed by ReleaseMaterials.
	/// </summary>
	[Serializable]
	public class cRenderer
	{
		public string m_Label = string.Empty;
		public Transform m_Transform;

		private Material[] m_Materials;
		private cMbActorSettings m_Parent;

		public cRenderer()
		{
		}

		public cRenderer(Transform transform)
		{
			m_Transform = transform;
			m_Label = (transform != null) ? transform.name : string.Empty;
		}

		public string Label
		{
			get { return m_Label; }
			set { m_Label = value; }
		}

		public Transform transform
		{
			get { return m_Transform; }
		}

		/// <summary>
		/// The settings this renderer was added to.
		/// </summary>
		public cMbActorSettings Parent
		{
			get { return m_Parent; }
			set { m_Parent = value; }
		}

		public Renderer renderer
		{
			get { return (m_Transform != null) ? m_Transform.GetComponent<Renderer>() : null; }
		}

		/// <summary>
		/// The renderer's own copy of material index (null when there is none).
		/// </summary>
		public Material GetMaterial(int index)
		{
			if (m_Materials == null)
			{
				Renderer r = renderer;
				if (r == null)
				{
					return null;
				}
				m_Materials = r.materials;
			}
			if (m_Materials == null || index < 0 || index >= m_Materials.Length)
			{
				return null;
			}
			return m_Materials[index];
		}

		/// <summary>
		/// Destroys the material copies.
		/// </summary>
		public void ReleaseMaterials()
		{
			if (m_Materials == null)
			{
				return;
			}
			foreach (Material m in m_Materials)
			{
				if (m != null)
				{
					UnityEngine.Object.Destroy(m);
				}
			}
			m_Materials = null;
		}
	}
}
