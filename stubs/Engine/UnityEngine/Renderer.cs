// Stand-in for UnityEngine.Renderer: draws nothing; keeps enabled, sorting and its materials with Unity's rule
// that reading material/materials gives this renderer its own copies of the shared materials.
namespace UnityEngine
{
	public class Renderer : Component
	{
		private bool m_Enabled = true;
		private Material[] m_Materials = new Material[0];
		private bool m_OwnsMaterials;
		private int m_SortingOrder;
		private string m_SortingLayerName = "Default";

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		public bool isVisible { get { return m_Enabled && gameObject != null && gameObject.activeInHierarchy; } }

		public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
		public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set
			{
				m_Materials = value != null ? (Material[])value.Clone() : new Material[0];
				m_OwnsMaterials = false;
			}
		}

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set
			{
				if (m_Materials.Length == 0) m_Materials = new Material[1];
				m_Materials[0] = value;
				m_OwnsMaterials = false;
			}
		}

		/// <summary>This renderer's own copies of its materials (made on first read).</summary>
		public Material[] materials
		{
			get
			{
				MakeOwnMaterials();
				return (Material[])m_Materials.Clone();
			}
			set
			{
				m_Materials = value != null ? (Material[])value.Clone() : new Material[0];
				m_OwnsMaterials = false;
			}
		}

		/// <summary>This renderer's own copy of its first material (made on first read).</summary>
		public Material material
		{
			get
			{
				if (m_Materials.Length == 0) m_Materials = new Material[] { new Material(Shader.Find("Standard")) };
				MakeOwnMaterials();
				return m_Materials[0];
			}
			set
			{
				if (m_Materials.Length == 0) m_Materials = new Material[1];
				m_Materials[0] = value;
			}
		}

		private void MakeOwnMaterials()
		{
			if (m_OwnsMaterials) return;
			for (int i = 0; i < m_Materials.Length; i++)
			{
				if (m_Materials[i] == null) continue;
				Material copy = new Material(m_Materials[i]);
				copy.name = m_Materials[i].name + " (Instance)";
				m_Materials[i] = copy;
			}
			m_OwnsMaterials = true;
		}
	}
}
