/*
 * Counts frame time after StartSequence and reports the end after 1 second, or 2 seconds when
 * built for a boss; it moves nothing itself, so callers call Update each frame and poll IsEnd.
 */
using UnityEngine;
using Samurai.ThreeD;

namespace Samurai.App.Battle
{
	/// <summary>
	/// 戦闘開始の演出の進行 (開始デモに合わせた待ち時間). ボス戦は長い.
	/// Update を毎フレーム呼び, IsEnd で終わりを見る.
	/// </summary>
	public class cBattleDemoBattleStart
	{
		private const float Duration = 1.0f;
		private const float BossDuration = 2.0f;

		private cBattleDemo m_Demo;
		private bool m_Boss;
		private bool m_Started;
		private float m_Time;

		public cBattleDemoBattleStart( cBattleDemo demo, bool boss )
		{
			m_Demo = demo;
			m_Boss = boss;
		}

		public void StartSequence()
		{
			m_Started = true;
			m_Time = 0.0f;
		}

		public void Update()
		{
			if ( m_Started )
			{
				m_Time += Time.deltaTime;
			}
		}

		public bool IsEnd()
		{
			// Stays false before StartSequence, even though m_Time is already zero.
			return m_Started && m_Time >= ( m_Boss ? BossDuration : Duration );
		}
	}
}
