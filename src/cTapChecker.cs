/*
 * Detects a tap as the frame where touches end after having started, so Update must be called once
 * per frame. Tap is true only until the next Update, and Touch stays true while any finger is
 * down.
 */
using UnityEngine;

namespace Samurai
{
	public class cTapChecker
	{

		private bool m_Tap;
		private bool m_Touch;

		public cTapChecker()
		{
		}

		// タップ判定
		public bool Tap
		{
			get
			{
				return m_Tap;
			}
		}

		// タッチ判定
		public bool Touch
		{
			get
			{
				return m_Touch;
			}
		}

		// リセット
		public void Clear()
		{
			m_Tap = false;
			m_Touch = false;
		}

		// タップ検知
		public void Update()
		{
			m_Tap = false;

			// タッチ数
			int touchCount = Input.touchCount;

			// タッチしていたがとまった場合
			if (m_Touch && touchCount == 0)
			{
				// タップ発生
				m_Touch = false;
				m_Tap = true;
			}
			else if (touchCount > 0)
			{
				// タッチ情報が発生した
				m_Touch = true;
			}
		}
	}
}
