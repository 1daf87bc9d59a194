/*
 * Decides single-play encounters after each step. An enemy standing on the player's cell takes
 * priority; otherwise a random-encounter roll picks an enemy from the field data. checkEncount
 * reports the result until the next step, an escape or a reload clears it.
 */
using System.Collections;
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Field
{
	/// <summary>
	/// シングルプレイのフィールド制御. 歩くたびに敵出現ゲージ (cFieldData.EnemyAppear) で
	/// ランダムエンカウントを判定する.
	/// </summary>
	public class cFieldControllerSingleplay : aFieldController
	{
		private bool m_EncountFlag;

		public cFieldControllerSingleplay( aSceneController parentScene, cFieldData fieldData )
			: base( parentScene, fieldData )
		{
		}

		protected override void onMoved()
		{
			// Cleared first so that a step with no encounter never reports the previous one.
			m_EncountFlag = false;
			// シンボルの敵に触れたら遭遇.
			for ( int i = 0; i < m_FieldData.EnemyCount; i++ ) {
				cFieldCharaInfo info = m_FieldData.getEnemyInfo( i );
				if ( info != null && info.ID >= 0 && info.X == m_Player.X && info.Y == m_Player.Y ) {
					m_FieldData.setEncount( i );
					m_Encount = m_FieldData.getEncountEnemyParty();
					m_EncountFlag = m_Encount != null;
					// Returning here means that touching an enemy skips the random roll for this
					// step.
					return;
				}
			}
			if ( m_FieldData.CheckRandomEncount() ) {
				int index = m_FieldData.GetRandomEnemyIndex();
				// A negative index means no enemy could be chosen, so the roll produces no
				// encounter.
				if ( index >= 0 ) {
					m_FieldData.setEncount( index );
					m_Encount = m_FieldData.getEncountEnemyParty();
					m_EncountFlag = m_Encount != null;
				}
			}
		}

		public override bool checkEncount()
		{
			return m_EncountFlag;
		}

		public override void escape()
		{
			base.escape();
			m_EncountFlag = false;
		}

		public override void reload( bool eraseEncountEnemy )
		{
			base.reload( eraseEncountEnemy );
			m_EncountFlag = false;
		}
	}
}
