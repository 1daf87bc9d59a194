using UnityEngine;

namespace Samurai.App
{
	/// <summary>
	/// An image file fetched from the web (banners), as a sprite of the image's size.
	/// </summary>
	public class cWebImage : aWebContent
	{
		private Sprite m_Sprite;

		public cWebImage(MonoBehaviour host) : base(host)
		{
		}

		public Sprite sprite
		{
			get { return m_Sprite; }
		}

		public override int Release()
		{
			int count = base.Release();
			if (count <= 0 && m_Sprite != null)
			{
				Object.Destroy(m_Sprite.texture);
				Object.Destroy(m_Sprite);
				m_Sprite = null;
			}
			return count;
		}

		protected override bool OnLoaded(WWW www)
		{
			byte[] bytes = www.bytes;
			if (bytes == null || bytes.Length == 0)
			{
				return false;
			}
			// PNG: width and height are the big-endian words at 16 and 20 of the header.
			int width = 1;
			int height = 1;
			if (bytes.Length >= 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G')
			{
				width = (bytes[16] << 24) | (bytes[17] << 16) | (bytes[18] << 8) | bytes[19];
				height = (bytes[20] << 24) | (bytes[21] << 16) | (bytes[22] << 8) | bytes[23];
			}
			Texture2D tex = new Texture2D(width, height);
			m_Sprite = Sprite.Create(tex, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
			return true;
		}
	}
}
