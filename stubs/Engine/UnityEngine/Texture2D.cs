// Stand-in for UnityEngine.Texture2D: a sized image that keeps its pixels in memory (nothing is drawn).
namespace UnityEngine
{
	public class Texture2D : Texture
	{
		private Color32[] m_Pixels;

		private Texture2D() : this(2, 2) { }

		public Texture2D(int width, int height)
		{
			m_Width = width;
			m_Height = height;
			m_Pixels = new Color32[width * height];
		}

		public Color GetPixel(int x, int y)
		{
			if (m_Pixels == null || m_Width <= 0 || m_Height <= 0) return Color.clear;
			x = Mathf.Clamp(x, 0, m_Width - 1);
			y = Mathf.Clamp(y, 0, m_Height - 1);
			return m_Pixels[y * m_Width + x];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (m_Pixels == null || x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
			m_Pixels[y * m_Width + x] = color;
		}

		public void Apply() { }
	}
}
