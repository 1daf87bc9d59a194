using UnityEngine;

namespace Samurai.App.Title
{
	/// <summary>
	/// [Title] 初回DLC ダウンロード中のスライドショー（アニメーションデータ）
	/// m_Slides を m_Interval 秒ごとに順に表示する。ダウンロード待ちの間は最後まで進むと
	/// m_LoopBackIndex に戻って繰り返し、SetWaitFlag(true) の後は最後のスライドまで進んで止まる。
	/// </summary>
	public class cMbFirstDLCAnimations : MonoBehaviour
	{
		#region Field
		[SerializeField]
		private GameObject[]	m_Slides = new GameObject[0];	// スライド（画像番号順）
		[SerializeField]
		private float			m_Interval = 4.0f;				// 1枚の表示時間（秒）
		[SerializeField]
		private int				m_LoopBackIndex = 0;			// ループの戻り先

		private int		m_CurrentIndex;		// 表示中のスライド番号
		private int		m_PreviousIndex;	// 一つ前に表示したスライド番号
		private float	m_Time;				// 表示経過時間
		private bool	m_WaitFlag;			// ダウンロード終了（ループ待ちの解除）
		#endregion

		#region プロパティメソッド
		/// <summary>
		/// 表示中のスライド番号
		/// </summary>
		public int CurrentIndex
		{
			get { return m_CurrentIndex; }
		}

		/// <summary>
		/// 一つ前に表示したスライドの画像番号
		/// </summary>
		public int Previous
		{
			get { return m_PreviousIndex; }
		}

		/// <summary>
		/// 表示中のスライドの画像番号
		/// </summary>
		public int Current
		{
			get { return m_CurrentIndex; }
		}

		/// <summary>
		/// 次に表示するスライドの画像番号
		/// </summary>
		public int Next
		{
			get { return GetNextIndex(m_CurrentIndex); }
		}

		/// <summary>
		/// ループの戻り先のスライド番号
		/// </summary>
		public int LoopBackIndex
		{
			get { return m_LoopBackIndex; }
		}
		#endregion

		/// <summary>
		/// ダウンロード終了の設定
		/// true でループをやめ、最後のスライドまで進む
		/// </summary>
		public void SetWaitFlag(bool flag)
		{
			m_WaitFlag = flag;
		}

		#region MonoBehaviour
		void Start()
		{
			m_CurrentIndex = 0;
			m_PreviousIndex = 0;
			m_Time = 0.0f;
			ShowSlide();
		}

		void Update()
		{
			if(m_Slides.Length <= 1)
			{
				return;
			}

			m_Time += UnityEngine.Time.deltaTime;
			if(m_Time < m_Interval)
			{
				return;
			}

			int next = GetNextIndex(m_CurrentIndex);
			if(next == m_CurrentIndex)
			{
				// 最後のスライドで停止
				return;
			}

			m_Time = 0.0f;
			m_PreviousIndex = m_CurrentIndex;
			m_CurrentIndex = next;
			ShowSlide();
		}
		#endregion

		/// <summary>
		/// index の次のスライド番号
		/// 最後のスライドでは、ダウンロード待ちならループの戻り先、そうでなければ最後のまま
		/// </summary>
		private int GetNextIndex(int index)
		{
			if(index + 1 < m_Slides.Length)
			{
				return index + 1;
			}
			if(m_WaitFlag == false && m_LoopBackIndex >= 0 && m_LoopBackIndex < m_Slides.Length)
			{
				return m_LoopBackIndex;
			}
			return index;
		}

		/// <summary>
		/// 表示中のスライドだけを有効にする
		/// </summary>
		private void ShowSlide()
		{
			for(int i = 0; i < m_Slides.Length; i++)
			{
				CSTransform.SetSafeActive(m_Slides[i], i == m_CurrentIndex);
			}
		}
	}
}
