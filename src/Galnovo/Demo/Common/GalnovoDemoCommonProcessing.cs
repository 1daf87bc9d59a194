using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Galnovo.Demo.Common
{
	/// <summary>
	/// デモの共通処理：カットのアニメーターのステート再生と終了監視
	/// NextState でステートを再生し、そのステートが最後まで進む（または別のステートへ移る）と
	/// animation_end が立つ。Pause（アニメーションイベント）で止め、Play_v2 で再開する。
	/// </summary>
	public class GalnovoDemoCommonProcessing : Samurai.aMb
	{
		/// <summary>
		/// カットのアニメーター（カット番号順）
		/// </summary>
		public List<Animator> animatorList = new List<Animator>();

		/// <summary>
		/// 再生中のカット番号（0始まり）
		/// </summary>
		public int cutId = 0;

		/// <summary>
		/// 再生中のステートの、ステート順リスト内の位置
		/// </summary>
		public int stateOrderIndex = 0;

		/// <summary>
		/// ステート順リストの長さ
		/// </summary>
		public int stateEndIndex = 0;

		/// <summary>
		/// 再生中のステートが終わった
		/// </summary>
		public bool animation_end = false;

		/// <summary>
		/// 一時停止中
		/// </summary>
		public bool isPause = false;

		private Animator	m_Animator;		// 再生中のアニメーター
		private string		m_StateName;	// 再生中のステート名

		/// <summary>
		/// ステート番号からステート名
		/// </summary>
		public static string GetStateName(int stateId)
		{
			return stateId.ToString();
		}

		/// <summary>
		/// アニメーターの指定ステートを頭から再生する
		/// </summary>
		/// <param name="animator">カットのアニメーター</param>
		/// <param name="stateId">ステート番号</param>
		public IEnumerator NextState(Animator animator, int stateId)
		{
			animation_end = false;
			isPause = false;

			m_Animator = animator;
			m_StateName = GetStateName(stateId);

			if (m_Animator != null)
			{
				m_Animator.speed = 1.0f;
				m_Animator.Play(m_StateName, 0, 0.0f);
			}
			else
			{
				animation_end = true;
			}

			yield return null;
		}

		/// <summary>
		/// 一時停止（アニメーションイベント）
		/// </summary>
		public void Pause()
		{
			isPause = true;
			if (m_Animator != null)
			{
				m_Animator.speed = 0.0f;
			}
		}

		/// <summary>
		/// 一時停止から再開
		/// </summary>
		public void Play_v2()
		{
			isPause = false;
			if (m_Animator != null)
			{
				m_Animator.speed = 1.0f;
			}
		}

		void Update()
		{
			if (animation_end || isPause || m_Animator == null)
			{
				return;
			}

			AnimatorStateInfo info = m_Animator.GetCurrentAnimatorStateInfo(0);
			if (!info.IsName(m_StateName) || info.normalizedTime >= 1.0f)
			{
				animation_end = true;
			}
		}
	}
}
