/*
 * After each battle, NextState sets the field data's encounter to its next wave index and records
 * whether that yields an enemy party, and checkEncount returns that flag until the next call.
 */
using System;
using System.Collections;
using UnityEngine;
using Samurai.App.Battle;
using Samurai.App.Common;

namespace Samurai.App.Field
{
	/// <summary>
	/// 連戦 (ウェーブ) のクエストの進行. マップを歩かず, 戦闘のあとに次の敵を決める.
	/// NextState で残りの敵から次の遭遇を決め, checkEncount がその有無を返す.
	/// </summary>
	public class cFieldWaveMain
	{
		private cSceneControllerBattleMain	m_Battle;
		private cFieldData					m_FieldData;
		private bool						m_Encount;

		public cFieldWaveMain( cSceneControllerBattleMain battle )
		{
			m_Battle = battle;
			m_FieldData = battle.fieldData;
		}

		/// <summary>
		/// 次の遭遇を決める. 残りの敵がいなければ遭遇しない. onEnd は決めたあとに呼ぶ (null可).
		/// </summary>
		public void NextState( Action onEnd )
		{
			// Cleared first, so missing field data or no remaining wave enemies means no
			// encounter.
			m_Encount = false;
			if ( m_FieldData != null && m_FieldData.WaveEnemyCount > 0 )
			{
				m_FieldData.setEncount( m_FieldData.getWaveEnemyIndex() );
				m_Encount = m_FieldData.getEncountEnemyParty() != null;
			}
			if ( onEnd != null )
			{
				onEnd();
			}
		}

		public bool checkEncount()
		{
			return m_Encount;
		}
	}
}
