/*
 * Scrolls the main texture offset of each material on this object's renderer at a speed set per
 * material index. The setters grow the speed and offset arrays on demand. Each frame, Update moves
 * every index that has a nonzero speed and a matching material, wrapping the offset into 0..1.
 */
using UnityEngine;

namespace Samurai.App
{
	/// <summary>
	/// Scrolls the texture offset of the materials of this object's renderer (per material index)
	/// at a loop speed in UV per second.
	/// </summary>
	[AddComponentMenu("Samurai/Actor/Tex Atlas Offset Manager")]
	public class cMbTexAtlasOffsetManager : MonoBehaviour
	{
		private Vector2[] m_Speed = new Vector2[0];
		private Vector2[] m_Offset = new Vector2[0];

		public void setLoopSpeedX(int index, float speed)
		{
			Ensure(index);
			m_Speed[index].x = speed;
		}

		public void setLoopSpeedY(int index, float speed)
		{
			Ensure(index);
			m_Speed[index].y = speed;
		}

		private void Ensure(int index)
		{
			if (index < m_Speed.Length)
			{
				return;
			}
			// Both arrays grow together, so m_Offset always matches m_Speed in length. Setting
			// index 2 on empty arrays gives length 3, with the new entries zero.
			System.Array.Resize(ref m_Speed, index + 1);
			System.Array.Resize(ref m_Offset, index + 1);
		}

		void Update()
		{
			Renderer r = GetComponent<Renderer>();
			if (r == null)
			{
				return;
			}
			Material[] materials = r.materials;
			for (int i = 0; i < m_Speed.Length && i < materials.Length; ++i)
			{
				// An index with zero speed is skipped, so its material keeps the last offset it
				// was given.
				if (m_Speed[i] == Vector2.zero || materials[i] == null)
				{
					continue;
				}
				m_Offset[i] += m_Speed[i] * Time.deltaTime;
				// Subtracting the floor wraps each component into 0..1: 1.25 becomes 0.25, and
				// -0.25 becomes 0.75.
				m_Offset[i].x -= Mathf.Floor(m_Offset[i].x);
				m_Offset[i].y -= Mathf.Floor(m_Offset[i].y);
				materials[i].mainTextureOffset = m_Offset[i];
			}
		}
	}
}
