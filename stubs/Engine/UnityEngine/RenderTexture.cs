// Stand-in for UnityEngine.RenderTexture: a render target with a size and format; nothing is rendered into it.
namespace UnityEngine
{
	public class RenderTexture : Texture
	{
		private int m_Depth;
		private RenderTextureFormat m_Format;
		private bool m_Created;

		private RenderTexture() : this(256, 256, 24) { }

		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			m_Width = width;
			m_Height = height;
			m_Depth = depth;
			m_Format = format;
		}

		public int depth { get { return m_Depth; } set { m_Depth = value; } }
		public RenderTextureFormat format { get { return m_Format; } set { m_Format = value; } }

		public static RenderTexture active { get; set; }

		/// <summary>
		/// Only sets a flag and reports success; Unity allocates the texture on the GPU.
		/// </summary>
		public bool Create() { m_Created = true; return true; }
		public bool IsCreated() { return m_Created; }
		public void Release() { m_Created = false; }
	}
}
