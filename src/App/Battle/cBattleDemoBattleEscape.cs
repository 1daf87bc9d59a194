/*
 * Moves the demo's field forward along world Z by ZoomDistance over Duration seconds at a steady
 * rate. StartSequence records where the field starts and resets the timer. Update then advances
 * the timer and places the field each frame. IsEnd turns true once the timer reaches Duration, and
 * Update does nothing before StartSequence or after the end.
 */
using UnityEngine;
using Samurai.ThreeD;

namespace Samurai.App.Battle
{
	/// <summary>
	/// 逃亡の演出の進行: 背景 (フィールド) を奥へ引いていく (ズーム). Update を毎フレーム呼び,
	/// IsEnd で終わりを見る.
	/// </summary>
	public class cBattleDemoBattleEscape
	{
		private const float Duration = 1.5f;
		private const float ZoomDistance = 10.0f;

		private cBattleDemo m_Demo;
		private bool m_Started;
		private float m_Time;
		private Vector3 m_FieldStart;

		public cBattleDemoBattleEscape( cBattleDemo demo )
		{
			m_Demo = demo;
		}

		/// <summary>
		/// 背景ズームを始める.
		/// </summary>
		public void StartSequence()
		{
			m_Started = true;
			m_Time = 0.0f;
			if ( m_Demo.Field != null )
			{
				m_FieldStart = m_Demo.Field.transform.position;
			}
		}

		public void Update()
		{
			if ( !m_Started || IsEnd() )
			{
				return;
			}
			m_Time += Time.deltaTime;
			if ( m_Demo.Field != null )
			{
				// Example: at 0.75 s the rate is 0.5, so the field sits 5 units forward of its
				// start. Clamping keeps the last frame at exactly 10 units even when the timer
				// overshoots.
				float rate = Mathf.Clamp01( m_Time / Duration );
				m_Demo.Field.transform.position = m_FieldStart + Vector3.forward * ( ZoomDistance * rate );
			}
		}

		public bool IsEnd()
		{
			return m_Started && m_Time >= Duration;
		}
	}
}
