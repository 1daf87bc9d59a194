/*
 * Tracks a title effect as playing for m_Length seconds after each enable, and lets the caller
 * skip it to its end. OnEnable resets the clock and the skip flag, and Update advances the clock
 * only while it is below m_Length. IsAnimation reports playing until the clock reaches the length
 * or EffectSkip is called. Destroy removes the effect objects and empties both arrays.
 */
using UnityEngine;

namespace Samurai.App.Title
{
	/// <summary>
	/// [Title] タイトル演出（EffectRoot）の制御
	/// 表示されてから m_Length 秒の間を演出中とし、タップで最後の状態まで飛ばせる。
	/// </summary>
	public class cTitleEffectController : MonoBehaviour
	{
		#region Field
		[SerializeField]
		private float			m_Length = 6.0f;					// 演出の長さ（秒）
		[SerializeField]
		private Animator[]		m_Animators = new Animator[0];		// 演出のアニメーター
		[SerializeField]
		private GameObject[]	m_Effects = new GameObject[0];		// 演出のエフェクト

		private float	m_Time;		// 演出経過時間
		private bool	m_Skip;		// スキップ済み
		#endregion

		/// <summary>
		/// 演出中か
		/// </summary>
		public bool IsAnimation()
		{
			return !m_Skip && m_Time < m_Length;
		}

		/// <summary>
		/// 演出のスキップ（アニメーションを最後の状態にする）
		/// </summary>
		public void EffectSkip()
		{
			m_Skip = true;
			m_Time = m_Length;
			foreach(Animator animator in m_Animators)
			{
				if(animator == null)
				{
					continue;
				}
				AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
				// Normalized time 1.0 jumps the current layer-0 state to its last frame.
				animator.Play(info.fullPathHash, 0, 1.0f);
			}
		}

		/// <summary>
		/// 演出の破棄
		/// </summary>
		public void Destroy()
		{
			foreach(GameObject effect in m_Effects)
			{
				if(effect != null)
				{
					Destroy(effect);
				}
			}
			m_Effects = new GameObject[0];
			m_Animators = new Animator[0];
		}

		#region MonoBehaviour
		void OnEnable()
		{
			m_Time = 0.0f;
			m_Skip = false;
		}

		void Update()
		{
			if(m_Time < m_Length)
			{
				m_Time += UnityEngine.Time.deltaTime;
			}
		}
		#endregion
	}
}
